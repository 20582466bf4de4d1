using UnityEngine;
using System;
using System.Collections;

// GameManager's bots: the "AI" request that AddBot sends to the server (or, in a game with no
// server, straight to this handler) adds a bot to the player list.
public partial class GameManager : MonoBehaviour {

	/// <summary>
	/// AddBot's request: a client's goes to the server on networkView1, where the clients' requests
	/// go (the server takes nothing from them on networkView2's group 2); the server's own (or an
	/// offline bot game's, with no server at all) goes straight to this game's handler.
	/// </summary>
	public virtual void SendAddBot(string nick, Team team, FieldPosition fieldPosition, int shirtNumber, string tagColors, Rank rank, LoginStatus loginStatus,
		int currentVisualID, int currentShirtNumber, int currentBadgeID, int proLevel, int rankPoints, int rankGames, string countryCode, bool isAdmin,
		BASPlayerStatus status, bool shirtGrass, bool shirtNet, int botDifficulty, int shotEffectID, int celebrationID, int botNumber)
	{
		if (!Network.isClient)
			AI(nick, (int)team, (int)fieldPosition, shirtNumber, tagColors, (int)rank, (int)loginStatus, currentVisualID, currentShirtNumber, currentBadgeID, proLevel,
				rankPoints, rankGames, countryCode, isAdmin, (int)status, shirtGrass, shirtNet, botDifficulty, shotEffectID, celebrationID, botNumber, new NetworkMessageInfo());
		else
			NetworkManager.instance.networkView1.RPC("AI", RPCMode.Server, nick, team, fieldPosition, shirtNumber,
				tagColors, rank, loginStatus, currentVisualID, currentShirtNumber, currentBadgeID, proLevel, rankPoints, rankGames, countryCode, isAdmin,
				status, shirtGrass, shirtNet, botDifficulty, shotEffectID, celebrationID, botNumber);
	}

	/// <summary>
	/// Adds a bot (Rank.Bot, no connection of its own) with its registered profile, its field position,
	/// shirt number, shot effect and celebration; HeroBot then drives it. Only the server (or an
	/// offline game) adds bots, and a remote request (NetworkManager's RPC "AI") counts only from an admin.
	/// </summary>
	public virtual void AI(string nick, int team, int fieldPosition, int shirtNumber, string tagColors, int rank, int loginStatus,
		int currentVisualID, int currentShirtNumber, int currentBadgeID, int proLevel, int rankPoints, int rankGames, string countryCode, bool isAdmin,
		int status, bool shirtGrass, bool shirtNet, int botDifficulty, int shotEffectID, int celebrationID, int botNumber, NetworkMessageInfo info)
	{
		if (Network.isClient || ReplayManager.instance.isPlaying)
			return;
		if (Network.isServer && info.sender != Network.player)
		{
			int senderIndex = FindPlayerIndex(info.sender);
			if (senderIndex < 0 || !players[senderIndex].isAdmin)
				return;
		}
		// The game's bot level follows the difficulty the bot was asked with.
		if (botDifficulty >= (int)BotLevel.Beginner && botDifficulty <= (int)BotLevel.Pro)
			GlobalManager.instance.botLevel = (BotLevel)botDifficulty;
		// A bot is added with the default NetworkPlayer, so it is tied to no connection (and never
		// taken for the local player: offline that one is -1).
		int playerIndex = AddPlayerToList((Team)team, nick, tagColors, countryCode, Rank.Bot, (LoginStatus)loginStatus, false, currentVisualID, shirtNumber,
			currentBadgeID, proLevel, rankPoints, rankGames, (FieldPosition)fieldPosition, (BASPlayerStatus)status, shirtGrass, shirtNet, default(NetworkPlayer));
		if (playerIndex < 0)
			return;
		// A bot owns every item, so its shot effect, celebration and shirt number all show.
		for (int i = 0; i < players[playerIndex].basPlayer.items.Length; i++)
			players[playerIndex].basPlayer.items[i] = true;
		ChangeCurrentItemsIDAt(playerIndex, shotEffectID, celebrationID, currentVisualID, shirtNumber, currentBadgeID, false);
		if (Network.isServer)
		{
			CPlayer bot = players[playerIndex];
			NetworkManager.instance.networkView2.RPC("A", RPCMode.Others, playerIndex, (int)bot.team, bot.basPlayer.nickColors, bot.basPlayer.currentTagColors, bot.countryCode,
				(int)bot.basPlayer.rank, (int)bot.basPlayer.loginStatus, bot.isAdmin, bot.basPlayer.currentVisualID, bot.basPlayer.currentShirtNumber, bot.basPlayer.currentBadgeID,
				bot.basPlayer.proLevel, bot.basPlayer.rankPoints, bot.basPlayer.rankGames, (int)bot.basPlayer.fieldPosition, (int)bot.basPlayer.status,
				bot.basPlayer.shirtGrass, bot.basPlayer.shirtNet, default(NetworkPlayer));
		}
	}

	/// <summary>
	/// The players closest to the first ball: of all, of each team and of each team without its
	/// keepers, with each team's distance (HeroBot decides by them; the audience and the missed-shot
	/// sound read them). lastClosestTeam keeps the team of the last player who was closest.
	/// </summary>
	public virtual void ClosestService()
	{
		closestIndex = FindPlayerClosestToBall();
		closestIndexRed = FindPlayerClosestToBall(Team.Red);
		closestIndexBlue = FindPlayerClosestToBall(Team.Blue);
		closestNonGKIndexRed = FindPlayerClosestToBall(Team.Red, FieldPosition.GK);
		closestNonGKIndexBlue = FindPlayerClosestToBall(Team.Blue, FieldPosition.GK);
		closestRedBallDistance = closestIndexRed < 0 ? 999999f : Vector3.Distance(ballObjects[0].ballObjectTransform.position, players[closestIndexRed].cacheTransform.position);
		closestBlueBallDistance = closestIndexBlue < 0 ? 999999f : Vector3.Distance(ballObjects[0].ballObjectTransform.position, players[closestIndexBlue].cacheTransform.position);
		if (closestIndex >= 0)
			lastClosestTeam = players[closestIndex].team;
	}
}
