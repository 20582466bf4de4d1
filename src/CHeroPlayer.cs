/// <summary>
/// Plain data holder with no methods, keeping one hero's input, velocity, jump, boost and kick
/// state in public fields; the Serializable attribute lets Unity and .NET serializers store these
/// fields.
/// </summary>
[System.Serializable]
public class CHeroPlayer {
	public UnityEngine.Vector3 position;
	public int inputHorizontal;
	public int inputVertical;
	public float rotationY;
	public ButtonState inputJump;
	public bool inputBoost;

	public UnityEngine.Vector3 velocity;
	public float speedHorizontal;
	public float speedVertical;
	public bool canJump;
	public bool canIncreaseJump;
	public float jumpStartY;
	public float boostTimer;
	public float switchKickTimer;
	public float kickPowerHoldTimer;
	public float kickPowerHoldPower;
	public float kickPowerHoldCurvePower;

	/// <summary>
	/// As a short, msec only holds values from -32768 to 32767.
	/// </summary>
	public short msec;
	public short minusFrames;
	public bool resetMinusFrames;
}
