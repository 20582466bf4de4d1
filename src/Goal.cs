/*
 * Goal trigger that turns a ball entering or resting in this goal into a score, for the opposing
 * team or, in one-goal mode, for the ball owner. Scoring runs only when this instance is not a
 * network client, no replay is playing, the stadium is in normal play and gameStatus is Play;
 * AddScore is started as a coroutine on this component. Volleyball stadiums add a first-touch
 * rule: while volleyBallCounter is 0, a contact only increments it and calls ChangeFloorHot
 * instead of scoring. OnTriggerEnter handles the moment of contact, and OnTriggerStay catches a
 * ball that stays inside for more than 0.2 s of accumulated fixed steps. Start caches the
 * renderers that GrassManager later feeds with shader values.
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
public class Goal : MonoBehaviour
{
    public GameObject goalMetalObject;
    public GameObject[] goalNetObjects;
    /// <summary>
    /// Copied into GameManager.isGoalMini in Start when a GameManager exists.
    /// </summary>
    public bool isMini;
    /// <summary>
    /// First-touch counter for volleyball stadiums: only a value of 0 triggers ChangeFloorHot, and
    /// while it is nonzero, contacts go on to the scoring rules.
    /// </summary>
    [NonSerialized]
    public int volleyBallCounter;
    [NonSerialized]
    public Renderer goalMetalRenderer;
    /// <summary>
    /// Parallel to goalNetObjects and filled in Start; GrassManager.Update writes shadow, position
    /// and vibration data into the first four entries.
    /// </summary>
    [NonSerialized]
    public Renderer[] goalNetRenderers;
    /// <summary>
    /// Seconds of fixed steps accumulated by OnTriggerStay; reset to 0 on each volleyball ball
    /// entry and after each stay score.
    /// </summary>
    private double volleyballStayTimer;


    public virtual void Start ()
    {
        if (GameManager.instance)
            if (isMini) GameManager.instance.isGoalMini = true; else GameManager.instance.isGoalMini = false;

            if (goalMetalObject)
                goalMetalRenderer = goalMetalObject.GetComponent<Renderer>();

            // Sized to match goalNetObjects so that entry i holds the Renderer of net object i, or
            // null where that object has none.
            goalNetRenderers = new Renderer[goalNetObjects.Length];

            for (int i2 = 0; i2 < goalNetObjects.Length; i2++)
            {
                goalNetRenderers[i2] = goalNetObjects[i2].GetComponent<Renderer>();
            }
    }

    public virtual void OnTriggerEnter (Collider other)
    {
        // During replays nothing scores, so replayed collisions cannot change the score.
        if (ReplayManager.instance.isPlaying) return;

        // Looks for the ball that entered; every path through a matching ball ends in a break, so
        // at most one ball is handled per entry.
        for (int i2 = 0; i2 < GameManager.instance.currentBallsCount; i2++)
            if (GameManager.instance
                && !Network.isClient
                && other.gameObject == GameManager.instance.ballObjects[i2].ballObject
                && GameManager.instance.realStadiumState == RealStadiumState.NormalPlay
                )
            {
                // Nothing happens while isAfterGame or isAfterGoal is set or gameStatus is not
                // Play.
                if (Network.isClient ||
                    GameManager.instance.isAfterGame || GameManager.instance.isAfterGoal
                    || GameManager.instance.gameStatus != GameStatus.Play
                    )
                    break;

                    if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Volleyball"
                    || StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Volleyball Night"
                    )
                    {
                        // Each ball entry restarts the stay timer, so OnTriggerStay measures
                        // contact time from the latest entry.
                        volleyballStayTimer = 0;
                        if (volleyBallCounter == 0)
                        {
                            ++volleyBallCounter;
                            // Passes true when this is the red goal, together with the new counter
                            // value (1 after the first touch); the break means this touch scores
                            // nothing.
                            GameManager.instance.ChangeFloorHot(gameObject == GameManager.instance.goalRed, volleyBallCounter);
                            break;
                        }
                    }

                // In one-goal mode the point goes to oneGoalBallOwner whichever goal this is; an
                // owner other than Red or Blue scores nothing.
                if (GameManager.instance.isOneGoal)
                {
                    if (GameManager.instance.oneGoalBallOwner == Team.Red)
                    {
                        if (!Network.isClient) StartCoroutine(GameManager.instance.AddScore(Team.Red));
                    }
                    else if (GameManager.instance.oneGoalBallOwner == Team.Blue)
                    {
                        if (!Network.isClient) StartCoroutine(GameManager.instance.AddScore(Team.Blue));
                    }
                }
                else if (gameObject == GameManager.instance.goalRed)
                {
                    // Otherwise a ball in the red goal gives Blue the point and a ball in the blue
                    // goal gives Red the point; a goal matching neither object scores nothing.
                    if (!Network.isClient) StartCoroutine(GameManager.instance.AddScore(Team.Blue));
                }
                else if (gameObject == GameManager.instance.goalBlue)
                {
                    if (!Network.isClient) StartCoroutine(GameManager.instance.AddScore(Team.Red));
                }
                break;
            }
    }

    public virtual void OnTriggerStay (Collider other)
    {
        if (ReplayManager.instance.isPlaying) return;

        if (GameManager.instance
            && GameManager.instance.currentStadiumIndex >= 0) // not in menu
            if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Volleyball"
                || StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Volleyball Night"
                )
                {
                    // Every collider staying inside advances the timer, because the ball test
                    // comes after; with a 0.03 s step the seventh call reaches 0.21 and passes the
                    // 0.2 test below, while the sixth, at 0.18, does not.
                    volleyballStayTimer += PredictionManager.instance.normalFixedDeltaTime;

                    // Only ball slot 0 is checked here, unlike OnTriggerEnter, which loops over
                    // all current balls.
                    if (!Network.isClient
                        && other.gameObject == GameManager.instance.ballObjects[0].ballObject
                        && volleyballStayTimer > 0.2f
                        )
                        {
                            if (Network.isClient ||
                                GameManager.instance.isAfterGame || GameManager.instance.isAfterGoal
                                || GameManager.instance.gameStatus != GameStatus.Play
                                )
                                return;

                                if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Volleyball"
                                    || StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Volleyball Night"
                                    )
                                    {
					                    // Same first-touch rule as on entry: a resting ball found
					                    // while the counter is 0 warms the floor instead of
					                    // scoring.
					                    if (volleyBallCounter == 0)
                                        {
                                            ++volleyBallCounter;
                                            GameManager.instance.ChangeFloorHot(gameObject == GameManager.instance.goalRed, volleyBallCounter);
                                            return;
                                        }
                                    }

                            // Same scoring rules as on entry. The stay timer is cleared first, so
                            // a resting ball needs another 0.2 s of contact before it scores again.
                            volleyballStayTimer = 0;
                            if (GameManager.instance.isOneGoal)
                            {
                                if (GameManager.instance.oneGoalBallOwner == Team.Red)
                                {
                                    if (!Network.isClient) StartCoroutine(GameManager.instance.AddScore(Team.Red));
                                }
                                else if (GameManager.instance.oneGoalBallOwner == Team.Blue)
                                {
                                    if (!Network.isClient) StartCoroutine(GameManager.instance.AddScore(Team.Blue));
                                }
                            }
                            else if (gameObject == GameManager.instance.goalRed)
                            {
                                if (!Network.isClient) StartCoroutine(GameManager.instance.AddScore(Team.Blue));
                            }
                            else if (gameObject == GameManager.instance.goalBlue)
                            {
                                if (!Network.isClient) StartCoroutine(GameManager.instance.AddScore(Team.Red));
                            }
                        }
                }
    }
} // class Goal
