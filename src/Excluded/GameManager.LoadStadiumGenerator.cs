/*
 * Stores a stadium index and the GameManager it works on. Each call to GetEnumerator builds a new
 * LoadStadiumEnumerator with these same two values. The enumerator also carries a flag, a
 * StadiumType and a GameObject as its own working state. Several enumerations can therefore run
 * side by side, and each keeps its own progress apart from the others.
 */
using UnityEngine;
using System.Collections;

// Not built: a second copy of GameManager.ChangeStadium (GameManager.VotesAndStadium.cs), left without its MoveNext.
public partial class GameManager : MonoBehaviour
{
    [System.Serializable]
    internal sealed partial class LoadStadiumGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal int index;
        
        internal GameManager self;
        
        public LoadStadiumGenerator(int index, GameManager self_)
        {
            this.index = index;
            this.self = self_;
        }
        
        /// <summary>
        /// Each enumeration gets its own enumerator, so separate runs do not share the flag,
        /// stadium type or stadium object.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
        {
            return new LoadStadiumEnumerator(index, self);
        }
        
        [System.Serializable]
        internal sealed partial class LoadStadiumEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal bool flag;
            
            internal StadiumType stadiumType;
            
            internal GameObject stadiumObject;
            
            internal int index;
            
            internal GameManager self;
            
            public LoadStadiumEnumerator(int index, GameManager self_)
            {
                this.index = index;
                this.self = self_;
            }
        }
    }
}
