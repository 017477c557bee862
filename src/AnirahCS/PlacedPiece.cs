/// <summary>
/// Pairs a game piece with the integer position where it is placed.
/// </summary>
public struct PlacedPiece
{
    public GamePiece Piece;
    public int Position;
}
