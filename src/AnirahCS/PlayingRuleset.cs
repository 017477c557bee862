/*
 * Rulesets with numeric values 0 to 3.
 */
namespace CyneRix.Anirah
{
    public enum PlayingRuleset
    {
        Standard = 0,
        DiceMode = 1,
        ExtremeMode = 2,
        ExtremeDiceMode = 3,
    }
}
