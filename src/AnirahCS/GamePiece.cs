/// <summary>
/// An empty sealed class with no members, fields or behaviour.
/// </summary>
public sealed class GamePiece
{
}
