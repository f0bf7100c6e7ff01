/// <summary>
/// Reports its kind: isType is true only for ItemType.PLAYER.
/// </summary>
public class ItemPlayer : Item {
  public override bool isType(ItemType type) {
    return type == ItemType.PLAYER;
  }
}
