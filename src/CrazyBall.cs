/*
 * Scales this object from 1 to 5 times its size, based on how far the first ball is from the red
 * goal.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CrazyBall : MonoBehaviour
{
	private float maxBallSize = 5;
	private float minBallSize = 1;
	
	public virtual void FixedUpdate()
	{
		Vector3 goalPosition;
		float ballSize;
		if (GameManager.instance.ballObjects[0].ballObject)
		{
			goalPosition = GameManager.instance.goalRed.transform.position;
			// Both points are folded into positive coordinates, so mirrored positions count the
			// same.
			goalPosition.x = Mathf.Abs(goalPosition.x);
			goalPosition.y = Mathf.Abs(goalPosition.y);
			goalPosition.z = Mathf.Abs(goalPosition.z);
			Vector3 BallPosition = GameManager.instance.ballObjects[0].ballObject.transform.position;
			BallPosition.x = Mathf.Abs(BallPosition.x);
			BallPosition.y = Mathf.Abs(BallPosition.y);
			BallPosition.z = Mathf.Abs(BallPosition.z);
			// Distance divided by the goal's distance from the origin, times 5. A ball at the
			// origin gives exactly 5, and a ball at the goal gives 0, which is raised to 1.
			ballSize = Vector3.Distance(goalPosition, BallPosition) / goalPosition.magnitude * maxBallSize;

			if(!((ballSize <= maxBallSize)))
			{
				ballSize = maxBallSize;
			}
			if(!(ballSize >= minBallSize))
			{
				ballSize = minBallSize;
			}
				
			this.transform.localScale = new Vector3(ballSize, ballSize, ballSize);
		}
	}
}
