/*
 * Score record holding the score, lines, player name and difficulty level.
 */
using CyneRix.Anirah;

public struct ScoreEntry
{
    public int Score;
    public int Lines;
    public string PlayerName;
    public Difficulty Level;
}
