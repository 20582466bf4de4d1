/// <summary>
/// The replay function ids of the RPCs replayed as they were sent (ReplayFuncID numbers): a new
/// game and AP, a player added to the list.
/// </summary>
public static class ReplayRPC
{
	public const ReplayFuncID StartNewGame = ReplayFuncID.StartNewGame;
	public const ReplayFuncID AP = ReplayFuncID.AddPlayerToList;
}
