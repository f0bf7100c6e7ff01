/// <summary>
/// Kinds of catalog item; LoadingHub parses an item's "type" string into one.
/// </summary>
public enum ItemType
{
    SIMPLE,
    RICH,
    PLAYER,
}
