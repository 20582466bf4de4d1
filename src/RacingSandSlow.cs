/*
 * Slows Red or Blue racers while they touch this object, outside replay playback. Each collision
 * callback finds the player whose object is the colliding GameObject and divides its Rigidbody
 * velocity by a factor built from PredictionManager's normalFixedDeltaTime.
 */
using UnityEngine;

[System.Serializable]
public class RacingSandSlow : MonoBehaviour
{
   public RacingSandSlow()
   {
   }
   
   public virtual void OnCollisionEnter(Collision collisionInfo)
   {
      if (!ReplayManager.instance || !ReplayManager.instance.isPlaying)
      {
         if (GameManager.instance)
         {
            for (int i = 0; i < System.Linq.Enumerable.Count(System.Linq.Enumerable.Cast<object>(GameManager.instance.players)); i++)
            {
               if (GameManager.instance.players[i].exist && GameManager.instance.players[i].@object)
               {
                  if (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue)
                     if (!System.Object.ReferenceEquals(collisionInfo.gameObject, null) && System.Object.ReferenceEquals(collisionInfo.gameObject, GameManager.instance.players[i].@object))
                     {
                        Rigidbody playerRigidbody;
                        playerRigidbody = GameManager.instance.players[i].@object.GetComponent<Rigidbody>();
                        if (playerRigidbody)
                        {
                           // With normalFixedDeltaTime at 0.02 the divisor is 1.206, cutting speed
                           // by about 17 percent per call.
                           playerRigidbody.velocity = playerRigidbody.velocity / (60.3f * PredictionManager.instance.normalFixedDeltaTime);
                        }
                     }
               }
            }
         }
      }
   }
   
   public virtual void OnCollisionStay(Collision collisionInfo)
   {
      // Stay repeats the slowdown on every physics step of contact, so it compounds: two steps at
      // 1.206 leave about 69 percent of the speed.
      OnCollisionEnter(collisionInfo);
   }
   
   public virtual void Main()
   {
   }
}
