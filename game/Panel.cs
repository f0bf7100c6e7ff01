/// <summary>
/// A plain tweened panel; its callers only show or hide its object.
/// </summary>
public class Panel : UITweenable
{
}
