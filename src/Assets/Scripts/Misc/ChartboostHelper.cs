/// <summary>
/// Two static flags shared through the class itself, both starting false.
/// </summary>
public class ChartboostHelper
{
	public static bool showLevelAd = false;
	public static bool mainMenuAdShown = false;
}
