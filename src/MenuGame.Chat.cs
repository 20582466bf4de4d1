using UnityEngine;

public partial class MenuGame : MonoBehaviour
{
	/// <summary>
	/// Shows a chat line: in the menu's chat area (scrolled to the bottom) and on the HUD, and records it in a running replay. A line from a player of a muted
	/// team (or with everyone muted) is dropped; lines without a name are the game's own.
	/// </summary>
	public virtual void AddToChat(string msg, string name, bool teamOnly, bool clearInput, bool saveToReplay)
	{
		if (name != string.Empty && !ReplayManager.instance.isPlaying)
		{
			int index = GameManager.instance.FindPlayerByNick(name);
			if (index >= 0 && index != GameManager.instance.localPlayerIndex)
			{
				Team team = GameManager.instance.players[index].team;
				if (GameManager.instance.muteAll || (team == Team.Red && GameManager.instance.muteRed) || (team == Team.Blue && GameManager.instance.muteBlue) || (team == Team.Spec && GameManager.instance.muteSpec))
					return;
			}
		}

		if (saveToReplay && ReplayManager.instance.isRecording)
		{
			CReplayFunc func = new CReplayFunc((byte)ReplayFuncID.AddToChat);
			func.@params.Add(msg);
			func.@params.Add(name);
			func.@params.Add(teamOnly);
			ReplayManager.instance.AddReplayFunc(func);
		}

		// "(TEAM) nick: message", the nick keeping its colours and ^0 returning to white.
		string line = (teamOnly ? "^4(TEAM) ^0" : string.Empty) + (name != string.Empty ? name + "^0: " : string.Empty) + msg;

		if (sb == null)
			sb = new System.Text.StringBuilder();
		sb.Length = 0;
		sb.Append(chatTextArea);
		if (sb.Length > 0)
			sb.Append('\n');
		sb.Append(StaticVariables.ColorsToHTML(line, false, true));
		chatTextArea = sb.ToString();

		// The scroll view clamps an infinite offset to its bottom, so the new line is in view.
		chatScroll = new Vector2(0, Mathf.Infinity);

		GameManager.instance.AddGameChatLine(line);

		if (clearInput)
			chatInput = string.Empty;
	}
}
