// Not compiled: the generator StartGameGenerator (was src/ee.5.cs, now Menu.RankedSearch.cs), a second copy of Menu.StartGame (Menu.Events.cs) that names a parameter ShowGameLoadingScreen lacks; Menu.StartGame is the one built.
using System; using System.Collections; using System.Collections.Generic; using UnityEngine;
public partial class Menu : MonoBehaviour
{
    /// <summary>
    /// Coroutine that switches to the gameplay scene, or shows the loading screen while that level
    /// is still streaming.
    /// </summary>
    [Serializable]
    internal sealed class StartGameGenerator : Boo.Lang.GenericGenerator<object>
    {
        internal Menu self;

        public StartGameGenerator(Menu self_)
        {
            self = self_;
        }

        public override IEnumerator<object> GetEnumerator()
        {
            ShopManager.instance.DeactivateAllPreviewEffects();
            if (Application.CanStreamedLevelBeLoaded(1))
            {
                StaticVariables.nick = StaticVariables.ValidateNick(StaticVariables.nick, isNickname: true);
                // Network messages are paused before the scene loads, so RPCs are not delivered to
                // objects that are about to be destroyed.
                Network.isMessageQueueRunning = false;
                if (Application.isWebPlayer)
                {
                    Cursor.visible = false;
                }
                self.menuState = MenuState.LevelLoading;
                // Yields one frame so the LevelLoading menu state is drawn before the asynchronous
                // load begins.
                yield return null;
                self.@async = Application.LoadLevelAsync("GamePlay");
            }
            else
            {
                self.ShowGameLoadingScreen(onlineScreen: false);
            }
        }
    }
}
