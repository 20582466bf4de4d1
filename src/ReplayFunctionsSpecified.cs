/// <summary>
/// Replay function ids given as the byte CReplayFunc takes: P, a player's emotion (ReplayFuncID.StartEmotion).
/// </summary>
public static class ReplayFunctionsSpecified
{
	public const byte P = (byte)ReplayFuncID.StartEmotion;
}
