/// <summary>
/// Reports its kind: isType is true only for ItemType.SIMPLE.
/// </summary>
public class ItemSimple : Item {
  public override bool isType(ItemType type) {
    return type == ItemType.SIMPLE;
  }
}
