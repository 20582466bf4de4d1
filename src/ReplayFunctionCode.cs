/// <summary>
/// The replay function ids of the match events (ReplayFuncID numbers): the scorer of a goal, the
/// scores, the clock and the pause.
/// </summary>
public static class ReplayFunctionCode
{
	public const ReplayFuncID Goal = ReplayFuncID.SetScorerName;
	public const ReplayFuncID Scores = ReplayFuncID.SyncScores;
	public const ReplayFuncID Time = ReplayFuncID.SyncTime;
	public const ReplayFuncID Pause = ReplayFuncID.SetPause;
}
