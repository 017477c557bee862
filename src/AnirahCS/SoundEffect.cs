/*
 * Lists seven sound effects, numbered 0 to 6 from RollPip to Coin.
 */
namespace CyneRix.Anirah
{
    public enum SoundEffect
    {
        RollPip,
        Fence,
        BunkerFence,
        FenceByMyself,
        BunkerFenceByMyself,
        Won,
        Coin,
    }
}
