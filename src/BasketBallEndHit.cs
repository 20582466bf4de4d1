/*
 * Marks the ball as ended when the first ball's trigger meets this trigger, when running as server
 * or offline and outside replays.
 */
using UnityEngine;

[System.Serializable]
public class BasketBallEndHit : MonoBehaviour
{
	public bool isFloor;
	
	public BasketBallEndHit()
	{
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		Detect(other);
	}
	
	public virtual void OnTriggerStay (Collider other)
	{
		Detect(other);
	}
	
	public virtual void OnTriggerExit (Collider other)
	{
		Detect(other);
	}
	
	/// <summary>
	/// Enter, stay and exit all route here, and only ballObjects[0] is checked. isBallEnded is
	/// raised only from 0 to 1, so any other value is kept. A floor trigger also sets isFloorLast.
	/// </summary>
	public virtual void Detect (Collider other)
	{
		if (GameManager.instance && !Network.isClient)
			if ((ReplayManager.instance == null) || !ReplayManager.instance.isPlaying)
				if (other.gameObject == (GameManager.instance.ballObjects[0].ballObject.GetComponent("Ball") as Ball).ballTrigger && !Network.isClient)
				{
					if (GameManager.instance.isBallEnded == 0) GameManager.instance.isBallEnded = 1;
					if (isFloor) GameManager.instance.isFloorLast = true;
				}
	}
}
