/// <summary>
/// A screen or popup that ScreenManager shows, hides and sends the back key to.
/// </summary>
public interface IScreen
{
	void Show();
	void Hide();
	void Back();
}
