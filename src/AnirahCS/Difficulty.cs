/*
 * Difficulty levels with explicit numeric values 1, 3 and 5.
 */
namespace CyneRix.Anirah
{
    public enum Difficulty
    {
        Easy = 1,
        Medium = 3,
        Hard = 5,
    }
}
