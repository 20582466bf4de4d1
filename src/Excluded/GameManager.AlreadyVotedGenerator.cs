/*
 * Coroutine state machine that waits one end of frame and then posts "You have already voted." to
 * the GameManager's chat, without sending it anywhere. GetEnumerator gives each run its own
 * enumerator bound to the same GameManager. Its MoveNext moves from the starting state to state 2
 * by yielding WaitForEndOfFrame. The next call prints the message and ends in state 1.
 */
using UnityEngine;
using System.Collections;

// Not built: a second copy of GameManager.AlreadyVotedHelper (GameManager.VotesAndStadium.cs).
public partial class GameManager : MonoBehaviour
{
    [System.Serializable]
    internal sealed class AlreadyVotedGenerator : Boo.Lang.GenericGenerator<WaitForEndOfFrame>
    {
        internal GameManager self;
        
        public AlreadyVotedGenerator(GameManager self_)
        {
            this.self = self_;
        }
        
        public override System.Collections.Generic.IEnumerator<WaitForEndOfFrame> GetEnumerator()
        {
            return new AlreadyVotedEnumerator(self);
        }
        
        [System.Serializable]
        internal sealed class AlreadyVotedEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForEndOfFrame>, System.Collections.IEnumerator
        {
            internal GameManager self;
            
            public AlreadyVotedEnumerator(GameManager self_)
            {
                this.self = self_;
            }
            
            /// <summary>
            /// Any state other than 1 or 2, including a fresh enumerator's, yields the frame wait
            /// and returns true. State 2 prints and returns false. State 1 always returns false, so
            /// running it again posts nothing more.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        self.AddToChat("You have already voted.", string.Empty, false, false, false);
                        YieldDefault(1);
                        return false;
                }
                return Yield(2, new WaitForEndOfFrame());
            }
        }
    }
}
