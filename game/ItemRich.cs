/// <summary>
/// Reports its kind: isType is true only for ItemType.RICH.
/// </summary>
public class ItemRich : Item {
  public override bool isType(ItemType type) {
    return type == ItemType.RICH;
  }
}
