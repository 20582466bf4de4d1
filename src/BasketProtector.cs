/*
 * Keeps the players of one team from climbing over a basket guard and pushes the other players
 * upward while they touch it. The height limit is maxPosition, and isRed picks which team's ascent
 * is capped. While two bodies stay in contact, Unity calls OnCollisionStay every physics step. The
 * method finds the player whose hero object is the colliding object and then changes only that
 * body's vertical velocity. Nothing is done during replay playback or when no GameManager exists.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class BasketProtector : MonoBehaviour
{
    public bool isRed;
    public float maxPosition;
    public virtual void OnCollisionStay(Collision collision)
    {
        if (GameManager.instance)
        {
            if (!ReplayManager.instance || !ReplayManager.instance.isPlaying)
            {
                int i;
                // The loop goes on after a match, so every existing player whose object is the
                // colliding object gets the same treatment.
                for (i = 0; i < GameManager.instance.players.Length; i++)
                {
                    if (GameManager.instance.players[i].exist)
                    {
                        if (GameManager.instance.players[i].@object == collision.gameObject)
                        {
                            // Players of the side this guard belongs to take the capping branch.
                            // Players of the other team, and spectators or teamless players, take
                            // the else branch.
                            if ((isRed && GameManager.instance.players[i].team == Team.Red) || (!isRed && GameManager.instance.players[i].team == Team.Blue))
                            {
                                // The cap applies only at or above maxPosition, and only while the
                                // player is rising. Zeroing the upward speed stops further climb
                                // but keeps horizontal motion.
                                if (GameManager.instance.players[i].@object.transform.position.y >= maxPosition)
                                {
                                    if (GameManager.instance.players[i].@object.GetComponent<Rigidbody>().velocity.y > 0)
                                    {
                                        float tmp = 0;
                                        Vector3 velocity = GameManager.instance.players[i].@object.GetComponent<Rigidbody>().velocity;
                                        velocity.y = tmp;
                                        GameManager.instance.players[i].@object.GetComponent<Rigidbody>().velocity = velocity;
                                    }
                                }
                            }
                            else
                            {
                                // Below the limit, a player rising faster than 1 unit/s is set to
                                // exactly 5 upward. For example, a vertical speed of 3 becomes 5,
                                // while 0.5 is left as it is.
                                if (GameManager.instance.players[i].@object.transform.position.y < maxPosition)
                                {
                                    if (GameManager.instance.players[i].@object.GetComponent<Rigidbody>().velocity.y > 1)
                                    {
                                        float tmp = 5;
                                        Vector3 velocity = GameManager.instance.players[i].@object.GetComponent<Rigidbody>().velocity;
                                        velocity.y = tmp;
                                        GameManager.instance.players[i].@object.GetComponent<Rigidbody>().velocity = velocity;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    public virtual void Main()
    {
    }
    public BasketProtector() : 
        base()
    {
    }
}
