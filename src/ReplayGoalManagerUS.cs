/*
 * Holds what one replay sample stores: a fixed-size array of player poses, of which only the first
 * playingPlayersCount entries are filled, plus a pose for each ball slot.
 */
using UnityEngine;

[System.Serializable]
public class CReplayFrameState {
	public CReplayHeroPlayer[] players;
	public Vector3[] ballPosition;
	public Quaternion[] ballRotation;
	public int playingPlayersCount;

	public CReplayFrameState (int maxPlayersCount) {
		this.players = new CReplayHeroPlayer[maxPlayersCount];
		for(int i = 0; i < this.players.Length; i++) this.players[i] = new CReplayHeroPlayer();
		playingPlayersCount = 0;
		this.ballPosition = new Vector3[StaticVariables.ballObjectsMax];
		this.ballRotation = new Quaternion[StaticVariables.ballObjectsMax];
	}

	/// <summary>
	/// Copies field by field into existing objects, so the destination's arrays are reused. Player
	/// slots follow the destination's length and balls follow this frame's length, so both frames
	/// should be built with the same sizes.
	/// </summary>
	public virtual void CopyTo (CReplayFrameState anotherFrameState) {
		for(int i = 0; i < anotherFrameState.players.Length; i++)
		{
			anotherFrameState.players[i].position = this.players[i].position;
			anotherFrameState.players[i].rotationY = this.players[i].rotationY;
			anotherFrameState.players[i].index = this.players[i].index;
			anotherFrameState.players[i].team = this.players[i].team;
		}
		
		for(int i = 0; i < ballPosition.Length; i++) anotherFrameState.ballPosition[i] = ballPosition[i];
		for(int i = 0; i < ballRotation.Length; i++) anotherFrameState.ballRotation[i] = ballRotation[i];
		anotherFrameState.playingPlayersCount = this.playingPlayersCount;
	}
}

[System.Serializable]
public class CReplayHeroPlayer
{
	public Vector3 position;
	public float rotationY;
	/// <summary>
	/// Position of the player in GameManager.players at recording time, used to put the pose back
	/// on the same player.
	/// </summary>
	public int index;
	public Team team;
}

[System.Serializable]
public class CGoalInfo {
	public float time;
	public bool isTeamRed;
}

[System.Serializable]
public class CMarkerInfo {
	public float time;
}

[System.Serializable]
public class CReplayFunc {
	public byte id;
	public UnityScript.Lang.Array @params;
	
	public CReplayFunc(byte id) {
		this.id = id;
		@params = new UnityScript.Lang.Array();
	}
}
