using UnityEngine;

[System.Serializable]
public class RaceLine : MonoBehaviour
{
   /// <summary>
   /// Compared with the player's stored raceLine, which takes this value on every touch by that
   /// player.
   /// </summary>
   public int lineNumber;
   /// <summary>
   /// Checkpoint index of this line; a normal crossing counts only if it is exactly one more than
   /// the player's current raceObjectNumber.
   /// </summary>
   public int raceObjectNumber;
   public bool finishLine=false;
   /// <summary>
   /// On a finish line, the goal is granted only once the player's raceObjectNumber is at least
   /// this value.
   /// </summary>
   public int lastNormalLineNumberBeforeFinish;
   
   public RaceLine()
   {
   }
   
   public virtual void OnTriggerEnter(Collider other)
   {
      // Clients and replay playback return here, so race progress changes only on the non-client
      // side during live play.
      if (!Network.isClient && !ReplayManager.instance.isPlaying)
      {
         if (GameManager.instance.gameStatus == GameStatus.Play)
         {
            if (!GameManager.instance.isAfterGame)
            {
               CPlayer[] players;
               players = GameManager.instance.players;
               for (int i = 0; i < System.Linq.Enumerable.Count(System.Linq.Enumerable.Cast<object>(players)); i++)
               {
                  if (players[i] != null && players[i].exist && players[i].@object)
                  {
                     // An afterFinishTimer of -1 marks a player still racing; any other value,
                     // such as the 0 set on finishing below, ignores all later lines.
                     if (players[i].team == Team.Red || players[i].team == Team.Blue)
                        if (players[i].afterFinishTimer == -1.0f && other.gameObject)
                        {
                           HeroSimpleCollider heroSimpleCollider;
                           heroSimpleCollider = other.gameObject.GetComponent("HeroSimpleCollider") as HeroSimpleCollider;
                           if (heroSimpleCollider)
                           {
                              GameObject heroObject;
                              heroObject = heroSimpleCollider.heroObject;
                              // Reference comparison ties the collider's hero object to one
                              // player; the break at the end stops at the first match.
                              if (System.Object.ReferenceEquals(players[i].@object, heroObject))
                              {
                                 if (lineNumber == 1)
                                 {
                                    if (players[i].raceLine == 3)
                                    {
                                       GameManager.instance.lastTouchPlayerBlueName = players[i].nick;
                                       GameManager.instance.lastTouchPlayerRedName = players[i].nick;
                                       // The touch bookkeeping runs on every 3-then-1 crossing,
                                       // even when neither branch below sets doGoal.
                                       StatsManager.instance.AddBallTouchPlayerIndex(i, true);
                                       bool doGoal;
                                       doGoal = false;
                                       // Example: with lastNormalLineNumberBeforeFinish 9, a
                                       // player at 9 scores and takes this line's number; a player
                                       // at 7 falls through to the next check.
                                       if ((finishLine) && (players[i].raceObjectNumber >= this.lastNormalLineNumberBeforeFinish))
                                       {
                                          //player goal!
                                          players[i].raceObjectNumber = raceObjectNumber;
                                          StartCoroutine(StatsManager.instance.AddGoal(players[i].team, 1));
                                          doGoal = true;
                                       }
                                       else if (raceObjectNumber == players[i].raceObjectNumber + 1)
                                       {
                                          // Example: a player at 4 crossing a line numbered 5
                                          // advances to 5; a line numbered 6 changes nothing, so
                                          // checkpoints cannot be skipped.
                                          players[i].raceObjectNumber = raceObjectNumber;
                                          doGoal = true;
                                       }
                                       if (doGoal)
                                       {
                                          CStatPlayer foundStatPlayer;
                                          foundStatPlayer = null;
                                          // Looks for the playing stat entry whose playerIndex is
                                          // i and stops at the first one found.
                                          for (int j = 0;j < StatsManager.instance.statPlayers.length;j++)
                                          {
                                             foundStatPlayer = StatsManager.instance.statPlayers[j] as CStatPlayer;
                                             if (foundStatPlayer.isPlaying)
                                             {
                                                if (foundStatPlayer.playerIndex == i)
                                                {
                                                   // The sum is computed as int and cast back to
                                                   // ushort.
                                                   foundStatPlayer.assists = (ushort)(foundStatPlayer.assists + 1);
                                                   foundStatPlayer.possessionTime = StatsManager.instance.time;
                                                   // goals is not changed here; once it reaches
                                                   // scoreLimit the finish time is saved, StatsManager
                                                   // ends the entry, and afterFinishTimer leaves -1,
                                                   // which blocks further crossings.
                                                   if (foundStatPlayer.goals >= GameManager.instance.scoreLimit)
                                                   {
                                                      foundStatPlayer.time = StatsManager.instance.time;
                                                      StatsManager.instance.StatPlayerEnd(foundStatPlayer.playerIndex);
                                                      players[i].afterFinishTimer = 0;
                                                   }
                                                   break;
                                                }
                                             }
                                          }
                                       }
                                    }
                                 }
                                 // Stored even when nothing was counted, so the next touch is
                                 // judged against the latest line reached.
                                 players[i].raceLine = lineNumber;
                                 break;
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
}
