/*
 * Draws two modal dialogs with immediate-mode GUI, so each is drawn only while it is called from
 * an OnGUI pass. Both darken the whole screen and lay out a centered panel. In the leave dialog,
 * Leave restores normal timing and pause state, marks the game as leaving and disconnects, then
 * goes to the server list or the replay's web page, while Cancel clears leaveConfirmation. The
 * link dialog shows roomLink in a focused text field and copies it from that field's editor state;
 * Close clears linkCopy.
 */
using UnityEngine;

public partial class MenuGame : MonoBehaviour
{
    public virtual void LeaveConfirmation()
    {

        // Reaches 20 pixels past every screen edge so the backdrop covers the whole view.
        GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
        // Starting 200 px left of center with width 400 centers the box horizontally; vertically
        // it spans 80 px above to 80 px below center, and the layout area is inset 10 px inside
        // it.
        GUI.Box(new Rect(Screen.width * 0.5f - 190 - 10, Screen.height * 0.5f - 70 - 10, 400, 160), string.Empty);
        GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 190, Screen.height * 0.5f - 70, 380, 140));

        if (GlobalManager.instance.isTutorial)
            GUILayout.Label("Leave Tutorial", "LabelTitle");
        else
            GUILayout.Label(ReplayManager.instance.isPlaying ? "Close Replay" : "Leave Room", "LabelTitle");
        GUILayout.Space(10);

        GUILayout.BeginHorizontal();
        GUILayout.Label("Are you sure you want to leave?");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(20);

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Leave", GUILayout.Width(150), GUILayout.Height(30)))
        {
            // Sent before firstRun is cleared below, so the stat records the flag's value from
            // before leaving; the tutorial timer is truncated to a whole number.
            if (GlobalManager.instance.isTutorial)
                StaticVariables.SendStats(new string[] { "action", "firstRun", "phase", "time" }, new string[] { "tutorialExit", !GlobalManager.instance.firstRun ? "false" : "true", GameManager.instance.tutorialPhase.ToString(), UnityScript.Lang.UnityBuiltins.parseInt(GameManager.instance.tutorialTimer).ToString() });
                
            GlobalManager.instance.firstRun = false;

            if (GameManager.instance.isRanking && GameManager.instance.gameplayTimer < 180)
                GlobalManager.instance.timeSinceTheLastRankGame = 0; //Discounts the time before the 180 seconds

            // Time scale is global and persists across scene loads, so a slowed or paused game is
            // put back to normal speed.
            if (Time.timeScale < 1)
                Time.timeScale = 1;

            GameManager.instance.isPaused = false;

            ReplayManager.instance.isPaused = false;
            ReplayManager.instance.playingSpeed = 1;

            GameManager.instance.leave = true;
            Network.Disconnect(200);

            if (ReplayManager.instance.isPlaying)
            {
                if (ReplayManager.instance.loadedFromWeb)
                    StaticVariables.OpenURLTop(StaticVariables.domain);
                else
                {
                    Application.ExternalCall("SetReplayBytes", "");
                    ReplayManager.instance.isPlaying = false;
                    Application.LoadLevel("MenuServerList");
                }
            }
            else
                if (!Network.isServer && !Network.isClient)
                    Application.LoadLevel("MenuServerList");
        }
        if (GUILayout.Button("Cancel", "ButtonBlue", GUILayout.Height(30)))
            leaveConfirmation = false;
        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }
    public virtual void LinkCopy()
    {

        GUI.Box(new Rect(-20, -20, Screen.width + 40, Screen.height + 40), string.Empty, "BoxBlack");
        GUI.Box(new Rect(Screen.width * 0.5f - 190 - 10, Screen.height * 0.5f - 70 - 10, 400, 200), string.Empty);
        GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 190, Screen.height * 0.5f - 70, 380, 180));

        GUILayout.Label("Room Link", "LabelTitle");
        GUILayout.Space(10);

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label("This url will connect others directly into this room.");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(10);

        GUILayout.BeginHorizontal();
        GUILayout.Label("URL:");
        GUILayout.FlexibleSpace();
        GUI.SetNextControlName("roomLink");
        GUILayout.TextField(roomLink, GUILayout.Width(330));
        // Focus is set again on every pass so the copy button below finds this field as the
        // keyboard control.
        GUI.FocusControl("roomLink");
        GUILayout.EndHorizontal();

        GUILayout.Space(20);

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Close", GUILayout.Height(30)))
            linkCopy = false;
        if (GUILayout.Button("Copy to clipboard", GUILayout.Height(30)))
        {
            // Gets the editor state of the focused control, the room link field; setting
            // selectIndex to 0 and then selecting to the end selects its whole text before
            // copying.
            TextEditor te = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
            te.selectIndex = 0;
            te.SelectTextEnd();
            te.Copy();
        }
        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }
}
