/// <summary>
/// What StatsManager.showStats shows: 0 nothing, 1 the end of game stats, 2 the stats key menu.
/// </summary>
public static class StatsMenu
{
	public const int None = 0;
	public const int EndGame = 1;
	public const int KeyMenu = 2;
}
