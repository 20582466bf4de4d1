/// <summary>
/// The replay function ids GameManager records its player-list changes with (ReplayFuncID numbers).
/// </summary>
public static class FunctionType
{
	public const ReplayFuncID RemovePlayerFromListAt = ReplayFuncID.RemovePlayerFromList;
	public const ReplayFuncID ChangeNickAt = ReplayFuncID.ChangePlayerNick;
	public const ReplayFuncID ChangeTeamAt = ReplayFuncID.ChangePlayerTeam;
	public const ReplayFuncID ChangeCurrentItemsIDAt = ReplayFuncID.ChangeCurrentItemsIDAt;
}
