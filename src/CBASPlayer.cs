using UnityScript.Lang;


[System.Serializable]//it's not visible in editor or in WWW access if it's not serializable
public class CBASPlayer {
	//now we are setting default values, it's more clean for empty and guest players
	//if (value == -1) then it means that it's not known
	
	public LoginStatus loginStatus;
	
	public string login;
	public string passwordSha1;//length = 40
	public string passwordTmp = string.Empty;
	public string email;
	public string nickColors;
	public Rank rank;
	public string regDateTime;
	public string currentTagColors;
	public int proLevel;//0-3
	public BASPlayerStatus status;//Offline/Online
	public string banDescription;//if (PlayerStatus != PlayerStatus.Banned) then empty
	public double banEndDateTime;//if (PlayerStatus != PlayerStatus.Banned) then 0

	public double proExpDateTime;//if (ProLevel == 0) then 0
	public int rankPoints;
	public int rankGames;
	public int lastRankPoints;

	public int keyCount;
	public int boxCount;//if (KeyCount <= 0 && BoxCount <= 0) then free box is available
	public double freeBoxDateTime;
	
	public float authTimer;//player is able to be logged in without waitign this amount of time
	public int authTimerLevel;//each time after wrong pass/login this counter is incremented

	public Array teamsBelong;//of CBASTeam's
	public Array teamsOwned; //of CBASTeam's
	public Array teamInvitations;//of CBASTeam's
	
	//SHOP
	public bool[] items;
	public int currentShotEffectID;
	public int currentCelebrationID;
	public int currentVisualID;
	public int currentShirtNumber;
	public int currentBadgeID;
	public int currentEmotionID;
	
	//GAME PLACEMENT
	public FieldPosition fieldPosition;//on the field -> goalie/forward or null/long etc.
	
	//TOURNAMENT
	public string loginSha1;
	public bool shirtGrass;//data to determine the looks of the player
	public bool shirtNet;
	
	public int nextItem;

	public CBASPlayer() {
		loginStatus = LoginStatus.Guest;
		login = string.Empty;
		passwordSha1 = string.Empty;//length = 40
		passwordTmp = string.Empty;
		email = string.Empty;
		nickColors = string.Empty;
		rank = Rank.User;
		regDateTime = string.Empty;
		currentTagColors = string.Empty;
		banDescription = string.Empty;//if (PlayerStatus != PlayerStatus.Banned) then empty
		rankPoints = -1;
		rankGames = -1;
		currentShotEffectID = -1;
		currentCelebrationID = -1;
		currentVisualID = -1;
		currentShirtNumber = -1;
		currentBadgeID = -1;
		currentEmotionID = -1;
		fieldPosition = FieldPosition.NULL;
		loginSha1 = string.Empty;
		nextItem = -1;
		teamsBelong = new Array();
		teamsOwned = new Array();
		teamInvitations = new Array();
		items = new bool[ShopManager.instance.items.Length];
	}
	/// <summary>
	/// Returns null for an unknown arrayName and an empty array for an out-of-range team index, so
	/// callers must handle both. With emptyAtTheBeginning the result is one longer, e.g. 3 teams
	/// give 4 entries with emptyString at slot 0.
	/// </summary>
	public virtual string[] ArrayToStringArray(string arrayName, int arrayIndex, bool emptyAtTheBeginning, string emptyString, bool removeColors) {
		Array arr = null;
		if (arrayName == "teamsBelong") {
			arr = teamsBelong;
		} else {
			if (arrayName == "teamsOwned") {
				arr = teamsOwned;
			} else {
				if (arrayName == "teamInvitations") {
					arr = teamInvitations;
				} else {
					if (arrayName == "playersBelong") {
						if (arrayIndex >= 0 && arrayIndex < teamsBelong.length) arr = (teamsBelong[arrayIndex] as CBASTeam).players; else return new string[0];
					} else {
						if (arrayName == "playersOwned") {
							if (arrayIndex >= 0 && arrayIndex < teamsOwned.length) arr = (teamsOwned[arrayIndex] as CBASTeam).players; else return new string[0];
						} else {
							if (arrayName == "teamInvitationsPlayers") {
								if (arrayIndex >= 0 && arrayIndex < teamInvitations.length) arr = (teamInvitations[arrayIndex] as CBASTeam).players; else return new string[0];
							} else {
							 return null;	
							}
						}
					}
				}
			}
		}
		var firstOne = 0;
		if (emptyAtTheBeginning) firstOne = 1; else firstOne = 0;
		string[] array = new string[arr.length + firstOne];
		if (emptyAtTheBeginning) array[0] = emptyString;
		// Index j is shifted by firstOne, so source element j - firstOne lands at j and slot 0 is
		// left for the empty entry.
		for (var j = 0 + firstOne; j < array.Length; j++ ) {
			if (arrayName == "teamsBelong" || arrayName == "teamsOwned" || arrayName == "teamInvitations")
				array[j] = StaticVariables.ColorsToHTML((arr[j - firstOne] as CBASTeam).tagColors, removeColors, false, true);
			else if (arrayName == "playersBelong" || arrayName == "playersOwned" || arrayName == "teamInvitationsPlayers")
				array[j] = StaticVariables.ColorsToHTML((arr[j - firstOne]as CBASTeamPlayer).nickColors, removeColors, false, true);
			
		}
		return array;
	}
	public virtual int FindIndexInStringArray(string str, string[] strArray) {
		for(int i = 0; i < strArray.Length; i++) {
			// Matching ignores case and color markup, so a tag typed without colors still finds
			// its colored entry.
			if (StaticVariables.ColorsToHTML(strArray[i].ToLower(), true) == StaticVariables.ColorsToHTML(str.ToLower(), true)) return i;
		}
		// Callers get -1 rather than an exception when nothing matches, including for an empty
		// strArray.
		return -1;//not found
	}
	/// <summary>
	/// Team modes compare str with each team's tag, and Nick mode compares it with every player's
	/// nick; a match is either removed or overwritten with str, keeping its new colors.
	/// </summary>
	public virtual void ChangeInTeamArrays(string str, ChangeMode changeMode, bool removeIt) {
		//beacause final arrays are formed by two nested loops, it's more convenient to use this array in the inner loop
		Array arr = null;//of CBASTeam's
		for (var i = 0; i < 2; i++) {
			if (i == 0) arr = teamsBelong;
			else {
				if (i == 1) arr = teamsOwned; else break;
			}
			// In TagInv mode both passes read teamInvitations, so the second pass finds nothing
			// left after a removal, or rewrites the same entries again.
			if (changeMode == ChangeMode.TagInv) arr = teamInvitations;
			for(var j = 0; j < arr.length; j++) {
				if (changeMode == ChangeMode.Tag || changeMode == ChangeMode.TeamName || changeMode == ChangeMode.TagInv) {
					if (StaticVariables.ColorsToHTML((arr[j] as CBASTeam).tagColors.ToLower(), true) == StaticVariables.ColorsToHTML(str.ToLower(), true)) {
						//tag change case and found - means NickChange or TeamNameChange
						if (removeIt) {
							arr.RemoveAt(j);
							// Stepping j back after RemoveAt keeps the element that slid into slot
							// j from being skipped.
							j--;
						} else {
							if (changeMode == ChangeMode.Tag) (arr[j] as CBASTeam).tagColors = str; 
							else if (changeMode == ChangeMode.TeamName) (arr[j] as CBASTeam).name = str;
						}
						// A matched team needs no nick checks in the same pass.
						continue;
					}
				} else if (changeMode == ChangeMode.Nick) {
					for(var k = 0; k < (arr[j] as CBASTeam).players.length; k++) {
						if (StaticVariables.ColorsToHTML((((arr[j] as CBASTeam).players[k]) as CBASTeamPlayer).nickColors.ToLower(), true) == StaticVariables.ColorsToHTML(str.ToLower(), true)) {
							if (removeIt) {
								(arr[j] as CBASTeam).players.RemoveAt(k);
								// Same step-back after removal so the next player is not skipped.
								k--;
							} else {
								(((arr[j] as CBASTeam).players[k]) as CBASTeamPlayer).nickColors = str;
							}
						}
					}
				}
			}
		}
	}
	public virtual void AddPlayerToArrays(string nickColors, string tagColors) {
		Array arr = null;
		// Only owned teams can receive new invitations, so this loop runs a single pass over
		// teamsOwned.
		for (var i = 0; i < 1; i++) {
			arr = teamsOwned;
			for (var j = 0; j < arr.length; j++) {
				if (StaticVariables.ColorsToHTML((arr[j] as CBASTeam).tagColors.ToLower(), true) == StaticVariables.ColorsToHTML(tagColors.ToLower(), true)) {
					var cbasTeamPlayer = new CBASTeamPlayer();
					cbasTeamPlayer.nickColors = nickColors;
					cbasTeamPlayer.rank = TeamPlayerRank.Player;//it's always player, only create can be owner
					cbasTeamPlayer.status = TeamPlayerStatus.Invitation;
					cbasTeamPlayer.joinDateTime = "Today";
					(arr[j] as CBASTeam).players.Add(cbasTeamPlayer);
					(arr[j] as CBASTeam).SortPlayers();
					// Only the first team whose tag matches gets the invite.
					break;
				}
			}
		}
	}
	public virtual void TeamInvsToBelong(string tagColors) {
		for(var i = 0; i < teamInvitations.length; i++) {
			if (StaticVariables.ColorsToHTML((teamInvitations[i] as CBASTeam).tagColors.ToLower(), true) == StaticVariables.ColorsToHTML(tagColors.ToLower(), true)) {
				// The team object itself moves from invitations to teamsBelong, so edits to its
				// players show in both views until it is removed below.
				teamsBelong.Add(teamInvitations[i]);
				for(var j = 0; j < (teamInvitations[i] as CBASTeam).players.length; j++) {
					// This player's own entry is found by nick, ignoring case and colors, and set
					// to Active.
					if (StaticVariables.ColorsToHTML((((teamInvitations[i] as CBASTeam).players[j]) as CBASTeamPlayer).nickColors.ToLower(), true) == StaticVariables.ColorsToHTML(nickColors.ToLower(), true)) {
						(((teamInvitations[i] as CBASTeam).players[j]) as CBASTeamPlayer).status = TeamPlayerStatus.Active;
					}
				}
				teamInvitations.RemoveAt(i);
				// Stepping back after RemoveAt means later matching invitations are still checked.
				i--;
			}
		}
	}
}
