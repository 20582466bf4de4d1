using UnityScript.Lang;


[System.Serializable]//it's not visible in editor or in WWW access if it's not serializable
public class CBASTeamUpgrade {
	public int upgradeID;//-1 for none
}

[System.Serializable]//it's not visible in editor or in WWW access if it's not serializable
public class CBASTeam {
	//now we are setting default values, it's more clean for empty and guest players
	//if (value == -1) then it means that it's not known
	
	public string tagColors;
	public string name;
	public string createDateTime;
	public Array players;//of CBASTeamPlayer's
	public Array teamUpgrades;//of CBASTeamUpgrade's
	
	/// <summary>
	/// Holds the Shellsort gap sequence; it is filled on every sort call, so it needs no setup
	/// beyond its 16 slots.
	/// </summary>
	private int[] incs;
	
	public CBASTeam() {
		incs = new int[16];
		players = new Array();
		teamUpgrades = new Array();
	}
	public virtual bool HasUpgrade(int upgradeID) {
		for (var i = 0; i < teamUpgrades.length; i++) {
			if ((teamUpgrades[i] as CBASTeamUpgrade).upgradeID == upgradeID) return true;
		}
		return false;
	}
	public virtual string GetPlayerOwnerString() {
		for (var i = 0; i < players.length; i++) {
			if ((players[i] as CBASTeamPlayer).rank == TeamPlayerRank.Owner) return (players[i] as CBASTeamPlayer).nickColors;
		}
		return string.Empty;
	}
	public virtual void SortPlayers() {
		// With an empty roster r is -1, so the sort loops never run.
		ShellsortPlayerArray(players, 0, players.length - 1);//using special sort method otherwise Unity crashes for this recursive function
		CBASTeamPlayer playerO = null;
		var j = 0;
		j = 0;
		// Owners are moved to the front one by one. Stepping i back up rechecks the slot that
		// shifted in, and j counts owners already placed so the scan stops at them. Slot 0 is
		// never tested, because an owner there is already in place.
		for(var i = players.length - 1; i > 0; i--) {//moving owners to the beginning
			if ((players[i] as CBASTeamPlayer).rank == TeamPlayerRank.Owner) {
				playerO = players[i] as CBASTeamPlayer;
				for(var k = i; k >= 1; k--) {
					players[k] = players[k - 1];					
				}
				players[0] = playerO;
				if (i > j) i++; else break;
				j++;
			}
		}
		j = 0;
		// Invitations are moved to the end in the same way. j counts the ones already parked at
		// the tail so they are not moved again.
		for(var i = 0; i < players.length; i++) {//moving new invitations to the end
			if ((players[i] as CBASTeamPlayer).status == TeamPlayerStatus.Invitation) {
				playerO = players[i] as CBASTeamPlayer;
				for(var k = i; k < players.length - 1; k++) {
					players[k] = players[k + 1];					
				}
				players[players.length - 1] = playerO;
				if (i < (players.length - 1 - j)) i--; else break;
				j++;
			}
		}
	}
	/// <summary>
	/// Sorts a[l..r] in place by nick, ignoring case and color markup, using descending gaps that
	/// end at 1. Gaps larger than the range make the inner loop skip, so small rosters only pay for
	/// the last few gaps.
	/// </summary>
	public virtual void ShellsortPlayerArray(Array a, int l, int r) {
		var N = 0;
		var h = 0;
		var i = 0;
		var j = 0;
		CBASTeamPlayer playerO = null;
		incs[0] = 1391376;
		incs[1] = 463792;
		incs[2] = 198768;
		incs[3] = 86961;
		incs[4] = 33936;
		incs[5] = 13776;
		incs[6] = 4592;
		incs[7] = 1968;
		incs[8] = 861;
		incs[9] = 336;
		incs[10] = 112;
		incs[11] = 48;
		incs[12] = 21;
		incs[13] = 7;
		incs[14] = 3;
		incs[15] = 1;
		h = 0;
		for (; h < 16; h++) {
			N = incs[h];
			i = l + N;
			for (; i <= r; i++) {
				playerO = a[i] as CBASTeamPlayer;
				j = i;
				// The condition j >= N assumes l is 0. For another l it could reach below the
				// range.
				for (; j >= N && string.Compare(StaticVariables.ColorsToHTML((a[j - N] as CBASTeamPlayer).nickColors, true), StaticVariables.ColorsToHTML(playerO.nickColors, true), true) > 0; j -= N) {
					a[j] = a[j - N];
				}
				a[j] = playerO;
			}
		}
	}
}

[System.Serializable]//it's not visible in editor or in WWW access if it's not serializable
public class CBASTeamPlayer {
	//now we are setting default values, it's more clean for empty and guest players
	//if (value == -1) then it means that it's not known
	
	public string nickColors;
	public TeamPlayerRank rank;
	public TeamPlayerStatus status;
	public string joinDateTime;
	
	public virtual string RankString() {
		if (rank == TeamPlayerRank.Player) return "Player";
		else {
			if (rank == TeamPlayerRank.Owner) return "Owner"; else return string.Empty;
		}
	}
	public virtual string StatusString() {
		if (status == TeamPlayerStatus.Active) return "Active";
		else {
			if (status == TeamPlayerStatus.Invitation) return "Invited"; else return string.Empty;
		}
	}
}
