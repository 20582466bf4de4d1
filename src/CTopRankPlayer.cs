/*
 * Serializable leaderboard entry for a ranked player; SetFlag stores the country code and loads a
 * flag texture from Resources for it.
 */
using UnityEngine;

[System.Serializable]
public class CTopRankPlayer
{
	public string nick;

	public int rankPoints;

	public int rankGames;

	public string countryCode;

	public Texture flagTexture;

	public virtual void SetFlag(string countryCode)
	{
		this.countryCode = countryCode;
		// A two-space code loads Flags/empty; any other code is used directly as the resource name
		// under Flags.
		if (countryCode == "  ")
		{
			flagTexture = (Texture)Resources.Load("Flags/empty", typeof(Texture));
		}
		else
		{
			flagTexture = (Texture)Resources.Load("Flags/" + countryCode, typeof(Texture));
		}
	}
}
