/// <summary>
/// A tweened panel whose parameterless expand shows it with the timed fade, never instantly.
/// </summary>
public class UISpringPanel : UITweenable
{
	public void expand ()
	{
		expand (false);
	}
}
