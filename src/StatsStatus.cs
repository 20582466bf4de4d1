/// <summary>
/// StatsManager.status: 0 no game yet, 1 the game ended (its stats frozen), 2 a game in progress.
/// </summary>
public static class StatsStatus
{
	public const int None = 0;
	public const int GameEnded = 1;
	public const int GameInProgress = 2;
}
