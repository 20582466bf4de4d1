using UnityEngine;

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// Takes a line typed in chat. A plain line goes to the server ("/t " sends it to the own team
	/// only); a line starting with "/" is a command: the admin commands are sent to the server's
	/// Request* handlers, which check the rights, and the rest open the menu's dialogs that no button opens.
	/// </summary>
	public virtual void ParseChatService(string text)
	{
		if (text == null || text.Trim() == string.Empty)
			return;

		if (!text.StartsWith("/"))
		{
			SendChatLine(text, false);
			return;
		}

		// "/command rest of the line"; the rest keeps its spaces (a password or a ball string).
		string command = text.Trim();
		string rest = string.Empty;
		int space = command.IndexOf(' ');
		if (space >= 0)
		{
			rest = command.Substring(space + 1).Trim();
			command = command.Substring(0, space);
		}
		command = command.ToLowerInvariant();

		int index = -1;
		int number = 0;
		switch (command)
		{
			case "/help":
				AddToChat("^4Commands:", string.Empty, false, false, false);
				AddToChat("^4/t MESSAGE^0 - message to your team", string.Empty, false, false, false);
				AddToChat("^4/kick PLAYER^0, ^4/ban PLAYER^0, ^4/unbanall^0 - admin", string.Empty, false, false, false);
				AddToChat("^4/admin PASSWORD^0 - get admin rights on a dedicated server", string.Empty, false, false, false);
				AddToChat("^4/adminrights PLAYER 1|0^0 - give or take admin rights", string.Empty, false, false, false);
				AddToChat("^4/dadminpass PASSWORD|none^0, ^4/droompass PASSWORD|none^0 - dedicated server passwords", string.Empty, false, false, false);
				AddToChat("^4/editball BALL^0 - set the edited ball", string.Empty, false, false, false);
				AddToChat("^4/autojoin [COUNT]^0 - players auto-joining each team", string.Empty, false, false, false);
				AddToChat("^4/sendrate^0, ^4/top^0, ^4/keys^0 - open those windows", string.Empty, false, false, false);
				AddToChat("^0PLAYER is a player's number or nick.", string.Empty, false, false, false);
				break;
			case "/t":
				if (rest != string.Empty)
					SendChatLine(rest, true);
				break;
			case "/kick":
				if (FindChatCommandPlayer(rest, out index))
					NetworkManager.instance.networkView1.RPC("RequestKickAt", RPCMode.Server, index);
				break;
			case "/ban":
				if (FindChatCommandPlayer(rest, out index))
					NetworkManager.instance.networkView1.RPC("RequestBanAt", RPCMode.Server, index);
				break;
			case "/unbanall":
				NetworkManager.instance.networkView1.RPC("RequestUnbanall", RPCMode.Server);
				break;
			case "/admin":
				NetworkManager.instance.networkView1.RPC("RequestAdmin", RPCMode.Server, rest);
				break;
			case "/dadminpass":
				NetworkManager.instance.networkView1.RPC("RequestDAdminPass", RPCMode.Server, rest);
				break;
			case "/droompass":
				NetworkManager.instance.networkView1.RPC("RequestDRoomPass", RPCMode.Server, rest);
				break;
			case "/adminrights":
				// The last word is 1 or 0; the words before it name the player.
				int last = rest.LastIndexOf(' ');
				if (last < 0 || !int.TryParse(rest.Substring(last + 1), out number))
					AddToChat("^0Usage: /adminrights PLAYER 1|0", string.Empty, false, false, false);
				else if (FindChatCommandPlayer(rest.Substring(0, last).Trim(), out index))
					NetworkManager.instance.networkView1.RPC("RequestChangeAdminRightsAt", RPCMode.Server, index, number != 0);
				break;
			case "/editball":
				NetworkManager.instance.networkView1.RPC("RequestChangeEditBallInfo", RPCMode.Server, rest);
				break;
			case "/autojoin":
				if (rest == string.Empty)
				{
					menuGameComponent.autoJoin = true;
					menuGameComponent.InitAutoJoin();
				}
				else if (int.TryParse(rest, out number) && number >= 0)
					NetworkManager.instance.networkView1.RPC("RequestSetAutoJoinCount", RPCMode.Server, number);
				else
					AddToChat("^0Usage: /autojoin COUNT", string.Empty, false, false, false);
				break;
			case "/sendrate":
				menuGameComponent.sendRateOptions = true;
				menuGameComponent.InitSendRateOptions();
				break;
			case "/top":
				menuGameComponent.showTopRanks = true;
				break;
			case "/keys":
				menuGameComponent.help = true;
				break;
			default:
				AddToChat("^0Unknown command " + command + ", type /help.", string.Empty, false, false, false);
				break;
		}
	}

	/// <summary>
	/// Sends a chat line to the server, which passes it on to everyone (or to the sender's team).
	/// Without a network the line is only shown here.
	/// </summary>
	public virtual void SendChatLine(string message, bool teamOnly)
	{
		if (Network.isServer)
			NetworkManager.instance.AddToChatAtServer2(message, teamOnly, Network.player);
		else if (Network.isClient)
			NetworkManager.instance.networkView1.RPC("AddToChatAtServer", RPCMode.Server, message, teamOnly, Network.player);
		else
			AddToChat(message, localPlayer != null ? localPlayer.nick : string.Empty, teamOnly, false, true);
	}

	/// <summary>
	/// A command's player: the slot number, or the nick without its colours (whole or its unique
	/// beginning, case ignored).
	/// </summary>
	public virtual bool FindChatCommandPlayer(string str, out int index)
	{
		index = -1;
		if (int.TryParse(str, out index))
		{
			if (index >= 0 && index < players.Length && players[index].exist)
				return true;
		}
		else if (str != string.Empty)
		{
			str = str.ToLowerInvariant();
			int found = 0;
			for (int i = 0; i < players.Length; i++)
			{
				if (!players[i].exist)
					continue;
				string nick = StaticVariables.ColorsToHTML(players[i].nick, true).ToLowerInvariant();
				if (nick == str)
				{
					index = i;
					return true;
				}
				if (nick.StartsWith(str))
				{
					index = i;
					found++;
				}
			}
			if (found == 1)
				return true;
		}
		index = -1;
		AddToChat("^0No such player: " + str, string.Empty, false, false, false);
		return false;
	}
}
