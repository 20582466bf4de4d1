/*
 * Serializable bundle of match settings: team size, stadium index, time and score limits, and an
 * overtime flag.
 */
using UnityEngine;

[System.Serializable]
public class TeamRankingParams {
	public int teamPlayersCount;
	public int stadiumIndex;
	public int timeLimit;
	public int scoreLimit;
	public bool useOvertime;
}
