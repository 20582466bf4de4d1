/// <summary>
/// The clip numbers of the sound RPC "U" (NetworkManager.UHelper picks the clip by this number).
/// </summary>
public static class AudioSoundCode
{
	public const int SoundMetalHit = 0;
	public const int SoundBallKick = 1;
	public const int SoundFenceHit = 2;
	public const int SoundWhistle = 3;
	public const int SoundJingleBells = 9;
	public const int SoundWhistleGoal = 14;
	public const int SoundWhistleGameEnd = 15;
}
