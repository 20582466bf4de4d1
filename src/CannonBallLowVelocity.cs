/*
 * Relaunches the first ball in GameManager.ballObjects from a random spot on each physics step
 * where runCannon is set or the ball has come to rest away from its last launch point. It acts
 * only when not a network client and not replaying.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CannonBallLowVelocity : MonoBehaviour
{
	/// <summary>
	/// This is the last launch point, used to tell whether the ball has moved since it was placed.
	/// </summary>
	[System.NonSerialized]
	public Vector3 startBallPosition;

	public virtual new void FixedUpdate ()
	{
		if (!UnityEngine.Network.isClient && !ReplayManager.instance.isPlaying && (bool) GameManager.instance.ballObjects[0].ballObject && (bool) GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>())
		{
			float speed = GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity.magnitude;
			float angularSpeed = GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().angularVelocity.magnitude;
			// && binds tighter than ||, so this fires on runCannon alone, or when the ball is over
			// 0.5 from its launch point with speed at most 4 and spin at most 3.5.
			if (GameManager.instance.runCannon || !(Vector3.Distance(startBallPosition, GameManager.instance.ballObjects[0].ballObject.transform.position) <= 0.5f) && !(speed > 4f) && !(angularSpeed > 3.5f))
			{
				// Both height bounds are 0.3, so y is fixed, and z stays within -9 to -3.
				startBallPosition = new Vector3(
					Random.Range((float)-10, (float)10), 
					Random.Range(0.3f, 0.3f), 
					Random.Range((float)-9, (float)-3));
				GameManager.instance.ballObjects[0].ballObject.transform.position = startBallPosition;
				GameManager.instance.ballObjects[0].ballObject.transform.rotation = Quaternion.identity;
				GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
				GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				GameManager.instance.runCannon = false;
				// The int overload excludes 2, giving -1, 0 or 1 as the curve sign.
				float curveDirection = Random.Range(-1, 2);
				float curvePower = curveDirection * StaticVariables.kickCurvePowerMax;
				float kickPower = Random.Range(StaticVariables.kickPowerMax * 1f, StaticVariables.kickPowerMax);
				// Aim height drops for balls further back: at z = -6 it is 6..9 minus 3, so 3..6.
				Vector3 direction = new Vector3(
					Random.Range(-1.5f, 1.5f) - curveDirection * 6f, 
					Random.Range((float)6, (float)9) - -startBallPosition.z * 0.5f, 
					(float)-16) - GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().position;
				GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().AddForceAtPosition(
					direction.normalized * kickPower, 
					GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().position, 
					ForceMode.Impulse);
				(GameManager.instance.ballObjects[0].ballObject.GetComponent("Ball") as Ball).curveVelocity = Vector3.up * curvePower;
				GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().angularVelocity = GameManager.instance.ballObjects[0].ballObject.GetComponent<Rigidbody>().angularVelocity + Vector3.up * -curvePower * 5;
			}
		}
	}

	public virtual new void Main ()
	{
	}
}
