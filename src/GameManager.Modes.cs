using UnityEngine;
using System;
using System.Collections;

// GameManager's game modes: volleyball's touch counts, real soccer and handball set pieces,
// the spectator camera's followed player and the team shirts from the web.
public partial class GameManager : MonoBehaviour {

	// Real soccer and handball set pieces: how long the call shows before the ball is placed, how
	// far the other team is kept from the ball, and how long the ball waits to be played.
	const float realStadiumWaitingTime = 1.5f;
	const float realStadiumShieldRadius = 4f;
	const float realStadiumSetPieceTime = 10f;
	// A ranked room starts this long after its two teams of three are made.
	const float rankedStartDelay = 5f;
	float rankedStartTimer;

	/// <summary>
	/// Volleyball: the count of touches on one side of the floor (red or blue half).
	/// </summary>
	public virtual void ChangeFloorHot(bool red, int count)
	{
		GameObject floor = red ? goalRed : goalBlue;
		if (!floor)
			return;
		Goal goal = floor.GetComponent<Goal>();
		if (!goal)
			return;
		// Touches reset the count every frame they last: only a change is sent and recorded.
		bool changed = goal.volleyBallCounter != count;
		goal.volleyBallCounter = count;
		// A touched half shows in its team's colour until the count is cleared.
		Renderer floorRenderer = floor.GetComponent<Renderer>();
		if (floorRenderer)
			floorRenderer.material.color = count > 0 ? (red ? teamRedShirtColor1 : teamBlueShirtColor1) : Color.white;
		if (!changed)
			return;
		if (Network.isServer)
			NetworkManager.instance.networkView2.RPC("ChangeFloorHot", RPCMode.Others, red ? 1 : 0, count);
		if (ReplayManager.instance.isRecording)
		{
			CReplayFunc rf = new CReplayFunc((byte)ReplayFuncID.ChangeFloorHot);
			rf.@params.Add(red);
			rf.@params.Add(count);
			ReplayManager.instance.AddReplayFunc(rf);
		}
	}

	/// <summary>
	/// Real soccer and handball: a set piece (corner, goal kick, out, free kick) for a team.
	/// </summary>
	public virtual void ChangeRealStadiumState(RealStadiumState newState, bool red)
	{
		realStadiumState = newState;
		realStadiumStateRed = red;
		realStatetimer = 0;
		// The set piece itself: the ball is put on its spot, at rest (the authority only; the
		// others get the ball from the stream).
		if ((newState == RealStadiumState.GoalKick || newState == RealStadiumState.Out || newState == RealStadiumState.Corner) && !Network.isClient && !ReplayManager.instance.isPlaying)
		{
			ballObjects[0].ballObject.transform.position = realStadiumStateBallPosition;
			ballObjects[0].ballObject.transform.rotation = Quaternion.identity;
			ballObjects[0].ballObjectRigidbody.velocity = Vector3.zero;
			ballObjects[0].ballObjectRigidbody.angularVelocity = Vector3.zero;
			prevBallPosition = realStadiumStateBallPosition;
			NetworkManager.instance.SetAllBufferedStatesForBall(realStadiumStateBallPosition, Quaternion.identity, 0);
			if (Network.isServer)
				NetworkManager.instance.networkView2.RPC("U", RPCMode.Others, 3, realStadiumStateBallPosition, 0.5f);
			StartCoroutine(AudioManager.instance.PlaySound(AudioManager.instance.soundWhistle, realStadiumStateBallPosition, 0.5f));
		}
		if (Network.isServer)
			NetworkManager.instance.networkView2.RPC("A1", RPCMode.Others, (int)newState, red);
		if (ReplayManager.instance.isRecording)
		{
			CReplayFunc rf = new CReplayFunc((byte)ReplayFuncID.ChangeRealStadiumState);
			rf.@params.Add(Convert.ToByte(newState));
			rf.@params.Add(red);
			ReplayManager.instance.AddReplayFunc(rf);
		}
	}

	/// <summary>
	/// Called from FixedUpdate: holds the ball at a set piece and returns to normal play.
	/// </summary>
	public virtual void RealStadiumFixedUpdate()
	{
		if (Network.isClient || ReplayManager.instance.isPlaying || realStadiumState == RealStadiumState.NormalPlay)
			return;
		// A goal or the end of the game ends any set piece.
		if (isAfterGoal || isAfterGame || gameStatus != GameStatus.Play)
		{
			ChangeRealStadiumState(RealStadiumState.NormalPlay, realStadiumStateRed);
			return;
		}
		realStatetimer += PredictionManager.instance.normalFixedDeltaTime;
		if (realStadiumState == RealStadiumState.OutWaiting || realStadiumState == RealStadiumState.CornerWaiting || realStadiumState == RealStadiumState.GoalKickWaiting)
		{
			// The call stays on screen for a while, then the ball goes to its spot (the next state).
			if (realStatetimer >= realStadiumWaitingTime)
				ChangeRealStadiumState((RealStadiumState)((int)realStadiumState + 1), realStadiumStateRed);
			return;
		}
		// Goal kick, out or corner: the other team keeps its distance until the ball is played
		// (a touch returns to normal play, StatsManager), or play goes on by itself after a while.
		Shield(realStadiumStateBallPosition, realStadiumShieldRadius, realStadiumStateRed ? Team.Blue : Team.Red);
		if (realStatetimer >= realStadiumSetPieceTime)
			ChangeRealStadiumState(RealStadiumState.NormalPlay, realStadiumStateRed);
	}

	/// <summary>
	/// The spectator camera follows the next existing red or blue player (-1 when none).
	/// </summary>
	public virtual void FollowNext()
	{
		FollowStep(1);
	}

	/// <summary>
	/// The spectator camera follows the previous existing red or blue player (-1 when none).
	/// </summary>
	public virtual void FollowPrev()
	{
		FollowStep(-1);
	}

	/// <summary>
	/// Moves followNumber by step over the players list, wrapping, to the next existing red or blue
	/// player; -1 when there is none.
	/// </summary>
	void FollowStep(int step)
	{
		int start = followNumber >= 0 && followNumber < players.Length ? followNumber : (step > 0 ? -1 : 0);
		for (int i = 1; i <= players.Length; i++)
		{
			int index = ((start + step * i) % players.Length + players.Length) % players.Length;
			if (players[index].exist && (players[index].team == Team.Red || players[index].team == Team.Blue))
			{
				followNumber = index;
				return;
			}
		}
		followNumber = -1;
	}

	/// <summary>
	/// Downloads a team's shirts and colours and sets them on the red or blue team (the generator LoadTeamShirtsGenerator).
	/// </summary>
	public virtual IEnumerator LoadTeamShirtsFromWebAndSetThem(bool red, string teamShirtsCode, int forceShirtsSet)
	{
		return new LoadTeamShirtsGenerator(red, teamShirtsCode, forceShirtsSet, this).GetEnumerator();
	}

	/// <summary>
	/// The ranked room on a dedicated server (called from its service each frame): the team counts
	/// the ranked rules read, the two teams of three made from the first six players who have
	/// joined (BASManager.MMCreateTeams, by rank points), then the start. The ranking password
	/// the room opens its games with is the setting RANK_PASS.
	/// </summary>
	public virtual void RankedService()
	{
		redPlayersCount = CountPlayers(Team.Red);
		bluePlayersCount = CountPlayers(Team.Blue);
		if (!GlobalManager.instance.isDedicated || !isRanking)
			return;
		if (GlobalManager.instance.dedicatedRankPass == string.Empty)
			GlobalManager.instance.dedicatedRankPass = Environment.GetEnvironmentVariable("RANK_PASS") ?? string.Empty;
		if (gameStatus != GameStatus.Warmup || isAfterGame || currentVoteType != VoteType.None)
		{
			rankedStartTimer = 0f;
			return;
		}
		int joined = 0;
		for (int i = 0; i < players.Length; i++)
			if (players[i].exist && (players[i].team == Team.Red || players[i].team == Team.Blue || players[i].team == Team.Spec))
				joined++;
		if (!BASManager.instance.teamsCreated && joined >= 6)
		{
			BASManager.instance.MMCreateTeams();
			redPlayersCount = CountPlayers(Team.Red);
			bluePlayersCount = CountPlayers(Team.Blue);
		}
		// Ranking games are 3v3 only.
		if (redPlayersCount != 3 || bluePlayersCount != 3)
		{
			rankedStartTimer = 0f;
			return;
		}
		rankedStartTimer += delta;
		if (rankedStartTimer >= rankedStartDelay)
		{
			rankedStartTimer = 0f;
			StartAndSend(GameStatus.Countdown);
		}
	}
}
