/*
 * Dart-board target: a current ball entering it records this target's dartsScore in GameManager
 * and starts AddScore for the team opposite the target's colour, unless this instance is a network
 * client. Start marks the stadium's goal as not mini.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

[Serializable]
public class GoalTargetDarts : MonoBehaviour
{
    public bool redTarget;
    public int dartsScore;

    public virtual void Start ()
    {
        if (GameManager.instance) GameManager.instance.isGoalMini = false;
    }

    public virtual void OnTriggerEnter (Collider other)
    {
        for (int i2 = 0; i2 < GameManager.instance.currentBallsCount; i2++)
            if (!Network.isClient
                && GameManager.instance
                && other.gameObject == GameManager.instance.ballObjects[i2].ballObject)
            {
                // Set before AddScore is started, so GameManager.dartsScore already holds this
                // target's value when the coroutine begins.
                GameManager.instance.dartsScore = dartsScore;

                // A red target scores for Blue and any other target scores for Red.
                if (redTarget)
                {
                    if (!Network.isClient) StartCoroutine(GameManager.instance.AddScore(Team.Blue));
                }
                else
                {
                    if (!Network.isClient) StartCoroutine(GameManager.instance.AddScore(Team.Red));
                }
            }
    }
} // class GoalTargetDarts
