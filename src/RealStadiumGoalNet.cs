/*
 * Hides a goal net and swaps its goal frame to a see-through material when the camera looks from
 * behind that goal at a nearby tracked player, and restores both otherwise. Update first handles
 * GameManager's stadiumJustChanged flag. On non-dedicated instances it then takes the local
 * player's position, or in spectator or replay mode the followed player's. goalRed picks which
 * goal's position and metal object are used, with the two branches mirrored in z. The transparent
 * field remembers the last applied look, so renderer and material change only when the result
 * flips.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class RealStadiumGoalNet : MonoBehaviour
{
   public bool goalRed;
   /// <summary>
   /// When false, only the net's own renderer is toggled.
   /// </summary>
   public bool doGoalMetal=true;
   /// <summary>
   /// -1 forces the next evaluation to apply either look, since it passes both the &lt;= 0 and the
   /// != 0 checks.
   /// </summary>
   private int transparent=-1; // -1 unknown, 0 opaque, 1 transparent
   private Renderer cacheRenderer;
   
   public RealStadiumGoalNet()
   {
   }
   
   public virtual void Awake()
   {
      cacheRenderer = this.GetComponent<Renderer>();
   }
   
   public virtual System.Collections.IEnumerator Helper()
   {
      // Clears the flag after 0.1 s; until then every Update resets transparent and starts another
      // Helper.
      yield return new WaitForSeconds(0.1f);
      GameManager.instance.stadiumJustChanged = false;
   }
   public virtual void Update()
   {
      if (GameManager.instance.stadiumJustChanged)
      {
         transparent = -1;
         StartCoroutine(Helper());
      }
      // Dedicated instances stop after the flag handling, so they still clear it but never touch
      // renderers.
      if (GlobalManager.instance.isDedicated)
         return;
      if ((bool)GameManager.instance && GameManager.instance.localPlayer != null)
      {
         UnityEngine.Vector3 followPlayerPos;
         // Remains the zero vector when a spectator or replay viewer follows no existing player.
         followPlayerPos = new UnityEngine.Vector3();
         if (!((GameManager.instance.localPlayer.team == Team.Spec) || ReplayManager.instance.isPlaying))
            followPlayerPos = GameManager.instance.localPlayer.@object.transform.position;
         else
            if ((GameManager.instance.localPlayer.team == Team.Spec || ReplayManager.instance.isPlaying))
            if (GameManager.instance.followPlayer || GameManager.instance.isAutoLook == 6)
               if (GameManager.instance.followNumber >= 0)
                  if (GameManager.instance.players[GameManager.instance.followNumber].exist && GameManager.instance.players[GameManager.instance.followNumber].@object)
                     followPlayerPos = GameManager.instance.players[GameManager.instance.followNumber].@object.transform.position;
         if (goalRed)
         {
            // Mirrors the position choice above; when neither a racer nor a valid followed player
            // applies, the net is forced opaque.
            if ((!((GameManager.instance.localPlayer.team == Team.Spec) || ReplayManager.instance.isPlaying)) || (((GameManager.instance.localPlayer.team == Team.Spec) || ReplayManager.instance.isPlaying) && ((GameManager.instance.followPlayer || GameManager.instance.isAutoLook == 6) && (GameManager.instance.followNumber >= 0))))
            {
               // Example with the red goal at z -20: camera at z -25 and player at x 1, y 0.5, z
               // -19 gives see-through; a player at z -23, y 1.4 or above, or x 3.5 or more apart
               // restores it.
               if ((bool)UnityEngine.Camera.main
                  && !(UnityEngine.Camera.main.transform.position.z >= GameManager.instance.goalRed.transform.position.z)
                  && !(followPlayerPos.z <= GameManager.instance.goalRed.transform.position.z - 2.5f)
                  && !(followPlayerPos.y >= 1.4f)
                  && !(UnityEngine.Mathf.Abs(followPlayerPos.x) >= 3.5f))
               {
                  // Applied once per change; later frames with the same result skip the renderer
                  // and material writes.
                  if (transparent <= 0)
                  {
                     cacheRenderer.enabled = false;
                     if ((bool)GameManager.instance.goalMetalRed && doGoalMetal)
                        GameManager.instance.goalMetalRed.GetComponent<Renderer>().sharedMaterial = GameManager.instance.goalMetalTransparentMaterial;
                     transparent = 1;
                  }
               }
               else if (transparent != 0)
               {
                  cacheRenderer.enabled = true;
                  if ((bool)GameManager.instance.goalMetalRed && doGoalMetal)
                     GameManager.instance.goalMetalRed.GetComponent<Renderer>().sharedMaterial = GameManager.instance.goalMetalMaterial;
                  transparent = 0;
               }
            }
            else
            {
               if (transparent != 0)
               {
                  cacheRenderer.enabled = true;
                  if ((bool)GameManager.instance.goalMetalRed && doGoalMetal)
                     GameManager.instance.goalMetalRed.GetComponent<Renderer>().sharedMaterial = GameManager.instance.goalMetalMaterial;
                  transparent = 0;
               }
            }
         }
         else
         {
            if ((!((GameManager.instance.localPlayer.team == Team.Spec) || ReplayManager.instance.isPlaying)) || (((GameManager.instance.localPlayer.team == Team.Spec) || ReplayManager.instance.isPlaying) && ((GameManager.instance.followPlayer || GameManager.instance.isAutoLook == 6) && (GameManager.instance.followNumber >= 0))))
            {
               // Blue mirror: camera z beyond the goal's z, player z below goal z plus 2.5, with
               // the same y and x limits.
               if ((bool)UnityEngine.Camera.main
                  && !(UnityEngine.Camera.main.transform.position.z <= GameManager.instance.goalBlue.transform.position.z)
                  && !(followPlayerPos.z >= GameManager.instance.goalBlue.transform.position.z + 2.5f)
                  && !(followPlayerPos.y >= 1.4f)
                  && !(UnityEngine.Mathf.Abs(followPlayerPos.x) >= 3.5f))
               {
                  if (transparent <= 0)
                  {
                     cacheRenderer.enabled = false;
                     if ((bool)GameManager.instance.goalMetalBlue && doGoalMetal)
                        GameManager.instance.goalMetalBlue.GetComponent<Renderer>().sharedMaterial = GameManager.instance.goalMetalTransparentMaterial;
                     transparent = 1;
                  }
               }
               else if (transparent != 0)
               {
                  cacheRenderer.enabled = true;
                  if ((bool)GameManager.instance.goalMetalBlue && doGoalMetal)
                     GameManager.instance.goalMetalBlue.GetComponent<Renderer>().sharedMaterial = GameManager.instance.goalMetalMaterial;
                  transparent = 0;
               }
            }
            else
            {
               // Shows the net for spectators or replay viewers who follow nobody.
               if (transparent != 0)
               {
                  cacheRenderer.enabled = true;
                  if ((bool)GameManager.instance.goalMetalBlue && doGoalMetal)
                     GameManager.instance.goalMetalBlue.GetComponent<Renderer>().sharedMaterial = GameManager.instance.goalMetalMaterial;
                  transparent = 0;
               }
            }
         }
      }
   }
   
   public virtual void Main()
   {
   }
}
