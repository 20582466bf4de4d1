/*
 * Turns the ball crossing a touchline in the real-stadium mode into an out restart. Under the same
 * guards as the end lines, it sets OutWaiting with the opposite of lastTouchRed and copies the
 * ball position. It then clamps that position into the field, moves it onto the chosen sideline
 * and zeroes realStatetimer.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class RealStadiumOut : MonoBehaviour
{
	/// <summary>
	/// When true, the restart spot uses negative x; otherwise positive x.
	/// </summary>
	public bool isLeft;
	
	public RealStadiumOut()
	{
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if ((bool)GameManager.instance && !Network.isClient && !ReplayManager.instance.isPlaying && System.Object.ReferenceEquals(other.gameObject, GameManager.instance.ballObjects[0].ballObject) && GameManager.instance.realStadiumState == RealStadiumState.NormalPlay && !GameManager.instance.isAfterGame && !GameManager.instance.isAfterGoal && GameManager.instance.gameStatus == GameStatus.Play)
		{
			GameManager.instance.ChangeRealStadiumState(RealStadiumState.OutWaiting, (!GameManager.instance.lastTouchRed));
			GameManager.instance.realStadiumStateBallPosition = other.transform.position;
			// Example: z -23 becomes -21.2 and z 10 is kept; the sign is reduced to plus or minus
			// 1 and then scaled by 21.2.
			if (!(UnityEngine.Mathf.Abs(GameManager.instance.realStadiumStateBallPosition.z) <= 21.2f))
			{
				if (!(GameManager.instance.realStadiumStateBallPosition.z >= 0))
					GameManager.instance.realStadiumStateBallPosition.z = -1;
				else
					GameManager.instance.realStadiumStateBallPosition.z = 1;
				GameManager.instance.realStadiumStateBallPosition.z = GameManager.instance.realStadiumStateBallPosition.z * 21.2f;
			}
			// Crazy Ball spots sit slightly inward, 17 against 17.7.
			if (isLeft)
				if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Crazy Ball")
					GameManager.instance.realStadiumStateBallPosition.x = -17;
				else
					GameManager.instance.realStadiumStateBallPosition.x = -17.7f;
			else if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Crazy Ball")
					GameManager.instance.realStadiumStateBallPosition.x = 17;
				else
					GameManager.instance.realStadiumStateBallPosition.x = 17.7f;
			if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Crazy Ball")
				GameManager.instance.realStadiumStateBallPosition.y = 0.8f;
			else
				GameManager.instance.realStadiumStateBallPosition.y = 0.3f;
			GameManager.instance.realStatetimer = 0;
		}
	}
	
	public virtual void OnTriggerStay(Collider other)
	{
		// Re-runs the entry logic each physics step; the NormalPlay guard decides whether it acts
		// again.
		OnTriggerEnter(other);
	}
	
	public virtual void Main()
	{
	}
}
