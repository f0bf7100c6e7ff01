/// <summary>
/// The menu's four states: hidden, hub, content and player.
/// </summary>
public enum MenuState
{
	HIDE,
	HUB,
	CONTENT,
	PLAYER
}
