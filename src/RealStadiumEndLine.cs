/*
 * Turns the ball crossing an end line into a corner or goal kick in the real-stadium mode. On the
 * non-client side outside replay, when the first ball enters during normal play, it asks
 * GameManager for the new state. It then writes a restart spot into realStadiumStateBallPosition
 * and zeroes realStatetimer.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class RealStadiumEndLine : MonoBehaviour
{
	/// <summary>
	/// When true, restart spots use negative z; otherwise positive z.
	/// </summary>
	public bool isRed;
	
	public RealStadiumEndLine()
	{
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if ((bool)GameManager.instance && !Network.isClient && !ReplayManager.instance.isPlaying && System.Object.ReferenceEquals(other.gameObject, GameManager.instance.ballObjects[0].ballObject) && GameManager.instance.realStadiumState == RealStadiumState.NormalPlay && !GameManager.instance.isAfterGame && !GameManager.instance.isAfterGoal && GameManager.instance.gameStatus == GameStatus.Play)
		{
			// Example: isRed true and red touched last gives a corner, blue touching last gives a
			// goal kick; both pass the opposite of lastTouchRed.
			if (isRed == GameManager.instance.lastTouchRed)
				GameManager.instance.ChangeRealStadiumState(RealStadiumState.CornerWaiting, (!GameManager.instance.lastTouchRed));
			else
				GameManager.instance.ChangeRealStadiumState(RealStadiumState.GoalKickWaiting, (!GameManager.instance.lastTouchRed));
			GameManager.instance.realStadiumStateBallPosition = other.transform.position;
			// Reads the state just requested, so this relies on ChangeRealStadiumState having
			// stored it.
			if (GameManager.instance.realStadiumState == RealStadiumState.CornerWaiting)
			{
				// A ball at exactly x 0 takes the negative side; Crazy Ball corner spots sit
				// slightly inward, 17 against 17.7 and 22.1 against 22.8.
				if (!(other.transform.position.x > 0))
					if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Crazy Ball")
						GameManager.instance.realStadiumStateBallPosition.x = -17;
					else
						GameManager.instance.realStadiumStateBallPosition.x = -17.7f;
				else if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Crazy Ball")
						GameManager.instance.realStadiumStateBallPosition.x = 17;
					else
						GameManager.instance.realStadiumStateBallPosition.x = 17.7f;
				if (isRed)
					if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Crazy Ball")
						GameManager.instance.realStadiumStateBallPosition.z = -22.1f;
					else
						GameManager.instance.realStadiumStateBallPosition.z = -22.8f;
				else if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Crazy Ball")
						GameManager.instance.realStadiumStateBallPosition.z = 22.1f;
					else
						GameManager.instance.realStadiumStateBallPosition.z = 22.8f;
			}
			else
			{
				// Goal kick spot: x is plus or minus 5.5 by the ball's side, z plus or minus 19.5
				// by isRed.
				if (!(other.transform.position.x > 0))
					GameManager.instance.realStadiumStateBallPosition.x = -5.5f;
				else
					GameManager.instance.realStadiumStateBallPosition.x = 5.5f;
				if (isRed)
					GameManager.instance.realStadiumStateBallPosition.z = -19.5f;
				else
					GameManager.instance.realStadiumStateBallPosition.z = 19.5f;
			}
			if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Crazy Ball")
				GameManager.instance.realStadiumStateBallPosition.y = 0.8f;
			else
				GameManager.instance.realStadiumStateBallPosition.y = 0.3f;
			GameManager.instance.realStatetimer = 0;
		}
	}
	
	public virtual void OnTriggerStay(Collider other)
	{
		// Re-runs the entry logic each physics step, but it acts only while realStadiumState is
		// still NormalPlay.
		OnTriggerEnter(other);
	}
	
	public virtual void Main()
	{
	}
}
