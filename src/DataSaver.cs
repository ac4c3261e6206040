/// <summary>
/// Settings shared across scenes for one run.
/// </summary>
public static class DataSaver
{
	public static bool muted;
	public static bool skipIntro;
}
