/*
 * Describes a game mode as a ruleset plus its score list, and maps the ruleset to a translated
 * caption through GameSettings. Any ruleset value outside the four known ones is shown as "n.a.".
 */
using System.Collections.Generic;
using CyneRix.Anirah;

public sealed class GameMode
{
    public PlayingRuleset Ruleset;
    public List<ScoreEntry> Scores;

    public string GetDisplayName()
    {
        switch (Ruleset)
        {
            case PlayingRuleset.Standard:
                return GameSettings.GetCaption(CaptionKey.RuleStandard);
            case PlayingRuleset.DiceMode:
                return GameSettings.GetCaption(CaptionKey.RuleDice);
            case PlayingRuleset.ExtremeMode:
                return GameSettings.GetCaption(CaptionKey.RuleExtreme);
            case PlayingRuleset.ExtremeDiceMode:
                return GameSettings.GetCaption(CaptionKey.RuleExtremeDice);

            default:
                return ("n.a.");
        }
    }
}
