/// <summary>
/// The spectator camera modes of GameManager.isAutoLook (0 flying .. 6 closest). PressToChange is
/// the mode that follows a player chosen by itself (the closest to the ball), so that player's
/// name tag is hidden as when following.
/// </summary>
public static class AutoLook
{
	public const int Flying = 0;
	public const int AutoLookOnly = 1;
	public const int LookAndMove = 2;
	public const int TV = 3;
	public const int TopDown = 4;
	public const int Action = 5;
	public const int PressToChange = 6;
}
