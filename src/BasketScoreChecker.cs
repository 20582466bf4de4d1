/*
 * Detects a basketball score from the order in which the ball enters numbered trigger volumes on a
 * basket. The sequence position is kept in GameManager.ballCheckerNumber, and the static lastColor
 * records which side's checker set it. Both values are shared by every checker in the scene. A
 * score is given when the ball reaches checker 3 directly after checker 2 on the same side, as
 * long as the floor was not the last thing touched. The value is 3 or 2 points, depending on how
 * far the last ball-touching hero stood from a circle centre. Only the non-client side does this,
 * and only in Play status, outside after-game and outside replay playback.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class BasketScoreChecker : MonoBehaviour
{
    public virtual void OnTriggerEnter(Collider other)
    {
        if (!Network.isClient)
        {
            if ((ReplayManager.instance == null) || !ReplayManager.instance.isPlaying)
            {
                if (GameManager.instance.gameStatus == GameStatus.Play)
                {
                    if (!GameManager.instance.isAfterGame)
                    {
                        if (GameManager.instance.ballObjects[0].ballObject)
                        {
                            // Only the first entry of ballObjects is checked, so other balls never
                            // advance the sequence or score.
                            if (other.gameObject == GameManager.instance.ballObjects[0].ballObject)
                            {
                                // The score test has to run before ballCheckerNumber is updated
                                // below. Otherwise, entering checker 3 would first set the number
                                // to 3, and the test for 2 would never pass.
                                if ((GameManager.instance.ballCheckerNumber == 2) && (checkerNumber == 3) && (lastColor == isRed) && (!GameManager.instance.isFloorLast))
                                {
                                    // The distance is measured on the XZ plane from the hero's
                                    // last recorded position to (this checker's x, zCircleCenter).
                                    // For example, a hero at x 3, z 10 and a centre at x 0, z 14
                                    // give a distance of 5. With circleRadius 4, that scores 3
                                    // points.
                                    float distance = Vector2.Distance(new Vector2(GameManager.instance.lastBallHeroPosition.x, GameManager.instance.lastBallHeroPosition.z), new Vector2(transform.position.x, zCircleCenter));
                                    if (distance >= circleRadius)
                                    {
                                        GameManager.instance.dartsScore = 3;
                                    }
                                    else
                                    {
                                        GameManager.instance.dartsScore = 2;
                                    }
                                    if (!Network.isClient)
                                    {
                                        // Entering the blue-side checker (isRed false) scores for
                                        // Red, and the red-side checker scores for Blue.
                                        if (!isRed)
                                        {
                                            StartCoroutine(GameManager.instance.AddScore(Team.Red));
                                        }
                                        else
                                        {
                                            StartCoroutine(GameManager.instance.AddScore(Team.Blue));
                                        }
                                        // isBallEnded is raised from 0 to 1 only, so a value that
                                        // is already non-zero is left unchanged.
                                        if (GameManager.instance.isBallEnded == 0)
                                        {
                                            GameManager.instance.isBallEnded = 1;
                                        }
                                    }
                                }
                                // Checkers 1 and 3 always record themselves, while any other
                                // checker records itself only when the previous number was set
                                // just before it. For example, 1 then 2 reaches 2, but 0 then 2
                                // stays at 0. A later entry into 3 then scores nothing.
                                if ((checkerNumber == 1) || (checkerNumber == 3) || (GameManager.instance.ballCheckerNumber == (checkerNumber - 1)))
                                {
                                    GameManager.instance.ballCheckerNumber = checkerNumber;
                                    lastColor = isRed;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    static BasketScoreChecker() {}
    public int checkerNumber;
    public bool isRed;
    public float zCircleCenter;
    public float circleRadius;
    /// <summary>
    /// This field is static, so both baskets share one value. It holds the side of the checker that
    /// last advanced the sequence.
    /// </summary>
    [global::System.NonSerialized]
    public static bool lastColor;
    public virtual void Main()
    {
    }
    public BasketScoreChecker() : 
        base()
    {
    }
}
