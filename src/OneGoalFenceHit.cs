/*
 * Flips one-goal ball ownership to the other team when the first ball's trigger collider leaves
 * this fence. It acts only off-client with no replay playing, in one-goal mode, and while not at
 * centre.
 */
using System;
using UnityEngine;

[Serializable]
public class OneGoalFenceHit : MonoBehaviour
{
    public OneGoalFenceHit()
    {
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (GameManager.instance && !Network.isClient)
            if (!ReplayManager.instance || !ReplayManager.instance.isPlaying)
                if (other.gameObject == (GameManager.instance.ballObjects[0].ballObject.GetComponent("Ball") as Ball).
                        ballTrigger &&
                    GameManager.instance.isOneGoal && !GameManager.instance.isAtCenter)
                    if (GameManager.instance.oneGoalBallOwner == Team.Blue)
                        GameManager.instance.ChangeOneGoalBallOwner(Team.Red);
                    else
                        GameManager.instance.ChangeOneGoalBallOwner(Team.Blue);
    }

    public virtual void Main()
    {
    }
}
