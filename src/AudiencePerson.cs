/*
 * Animates one crowd member from the match state and feeds the crowd sound level to AudioManager.
 * Each LateUpdate, when useAnimation is set, it reads GameManager flags, the ball position and the
 * closest player to choose a target state. It queues that state through ChangeState with a random
 * delay so neighbours do not move in sync. It then cross-fades to a clip from the current state's
 * name list every few seconds. Delayed changes wait in nextState until delayTimer reaches
 * currentDelay. Setting timer to 9999 forces an immediate clip change with a random start.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class AudiencePerson : MonoBehaviour
{
	public virtual void Awake()
	{
		this.ChangeState(AudienceStates.SeatNormal, 0f);
		this.anim = ((Component)this).gameObject.GetComponent<Animation>();
	}

	public virtual void LateUpdate()
	{
		if (!(this.cheeringTimer < 0f))
		{
			// cheeringTimer is idle while negative; once reset to 0 by a cheer it counts up,
			// faster or slower with replay playback speed.
			this.cheeringTimer += StaticVariables.UnscaledDeltaTimeOrPause() * (!ReplayManager.instance.isPlaying ? 1f : ReplayManager.instance.playingSpeed);
		}
		if (this.useAnimation)
		{
			if (GameManager.instance!=null && GameManager.instance.ballObjects[0].ballObject!=null
					&& GameManager.instance.goalRed!=null && GameManager.instance.goalBlue!=null && AudioManager.instance!=null)
			{
				int number;
				// The first personsTeamCount people get 0 and the rest get 1, which is then cast
				// to Team.
				if (this.index<AudienceManager.instance.personsTeamCount) number = 0; else number = 1;
				var audienceTeam = (Team)number;

				var redTeamIndexes    = AudienceManager.instance.playerIndexesRedDistance;
				var blueTeamIndexes   = AudienceManager.instance.playerIndexesBlueDistance;
				// Takes the other team's player indexes: a red crowd reacts to blue players and a
				// blue crowd to red players.
				var gamTeamTeamIndexes = (audienceTeam == Team.Red) ? blueTeamIndexes : redTeamIndexes;

				if (GameManager.instance.gameStatus == GameStatus.Play)
				{
					if (GameManager.instance.isAfterGoal)
					{
						if (this.currentState!=AudienceStates.StandEuphoria && this.nextState!=AudienceStates.StandEuphoria)
							this.ChangeState(AudienceStates.StandEuphoria, UnityEngine.Random.Range(0.3f, 1.3f));
						
						AudioManager.instance.crowdSoundStatus = CrowdSoundStatus.Excited; this.cheeringTimer = 0f;
					}
					else if (GameManager.instance.isAtCenter)
					{
						if (this.currentState!=AudienceStates.SeatNormal && this.nextState!=AudienceStates.SeatNormal)
						{
							this.ChangeState(AudienceStates.SeatNormal, UnityEngine.Random.Range(1.0f, 2.0f));
							
							AudioManager.instance.crowdSoundStatus = CrowdSoundStatus.Normal;
						}
					}
					
					bool isNormalPlay = true;
					if (GameManager.instance.isAfterGoal) isNormalPlay = false;
					if (GameManager.instance.isAfterGame) isNormalPlay = false;
					if (GameManager.instance.isAtCenter) isNormalPlay = false;
					// In real-football mode, any stadium state other than GoalKick, Out, Corner or
					// NormalPlay stops crowd reactions.
					if (GameManager.instance.isRealFootball==true)
						if (GameManager.instance.realStadiumState!=RealStadiumState.GoalKick &&
						    GameManager.instance.realStadiumState!=RealStadiumState.Out &&
						    GameManager.instance.realStadiumState!=RealStadiumState.Corner &&
						    GameManager.instance.realStadiumState!=RealStadiumState.NormalPlay) isNormalPlay = false;

					if (isNormalPlay)
					{
						bool triggerCondition = false;
						// Negative entries are skipped, so an empty slot never matches
						// closestIndex.
						if (gamTeamTeamIndexes[0]>=0) if (GameManager.instance.closestIndex==gamTeamTeamIndexes[0]) triggerCondition = true;
						if (gamTeamTeamIndexes[1]>=0) if (GameManager.instance.closestIndex==gamTeamTeamIndexes[1]) triggerCondition = true;
						if (gamTeamTeamIndexes[2]>=0) if (GameManager.instance.closestIndex==gamTeamTeamIndexes[2]) triggerCondition = true;
						if (gamTeamTeamIndexes[3]>=0) if (GameManager.instance.closestIndex==gamTeamTeamIndexes[3]) triggerCondition = true;
						
						// The goal z is multiplied by 0, so this compares ball z to 0: a red crowd
						// reacts when ball z > 0, a blue crowd when ball z < 0.
						if (triggerCondition && (!(GameManager.instance.ballObjects[0].ballObject.transform.position.z <= GameManager.instance.goalBlue.transform.position.z*0f) && audienceTeam==Team.Red
						|| !(GameManager.instance.ballObjects[0].ballObject.transform.position.z >= GameManager.instance.goalRed.transform.position.z*0f) && audienceTeam==Team.Blue))
						{
							// Only a ball slower than 4 (scaled by replay speed) starts a new
							// cheer; a fast ball keeps an existing cheer going.
							if (!(GameManager.instance.ballSpeed >= 4.0f * (!ReplayManager.instance.isPlaying ? 1f : ReplayManager.instance.playingSpeed)))
							{
								if (this.currentState!=AudienceStates.StandEuphoria && this.nextState!=AudienceStates.StandEuphoria)
									this.ChangeState(AudienceStates.StandEuphoria, UnityEngine.Random.Range(0f, 1.0f));
								
								AudioManager.instance.crowdSoundStatus = CrowdSoundStatus.Excited;
							}
							
							if (this.currentState==AudienceStates.StandEuphoria || this.nextState==AudienceStates.StandEuphoria)
								AudioManager.instance.crowdSoundStatus = CrowdSoundStatus.Excited;

							this.cheeringTimer = 0f;
						}
						else
						{
							// A standing person sits again only after cheeringTime (3 s) passes
							// with no trigger, since each trigger resets cheeringTimer to 0.
							if (this.currentState!=AudienceStates.SeatNormal && this.nextState!=AudienceStates.SeatNormal)
							if (!(this.cheeringTimer < this.cheeringTime))
							{
								this.ChangeState(AudienceStates.SeatNormal, UnityEngine.Random.Range(0.0f, 1.0f));
								
								AudioManager.instance.crowdSoundStatus = CrowdSoundStatus.Normal; this.cheeringTimer=-1f;
							}
						}
					}
				}
				else
				{
					// Outside Play, everyone sits down and the cheer timer is turned off.
					if (this.currentState!=AudienceStates.SeatNormal && this.nextState!=AudienceStates.SeatNormal)
					{
						this.ChangeState(AudienceStates.SeatNormal, UnityEngine.Random.Range(1.0f, 2.0f));
						
						AudioManager.instance.crowdSoundStatus = CrowdSoundStatus.Normal; this.cheeringTimer=-1f;
					}
				}
			}

			this.timer += StaticVariables.UnscaledDeltaTimeOrPause();
			var  current = this.currentState;
			if (current==AudienceStates.SeatNormal) this.currentNames = this.seatNormalNames; else
			if (current==AudienceStates.SeatSilence) this.currentNames = this.seatSilenceNames; else
			if (current==AudienceStates.StandNormal) this.currentNames = this.standNormalNames; else
			if (current==AudienceStates.StandEuphoria) this.currentNames = this.standEuphoriaNames; else
			if (current==AudienceStates.SeatToStand) this.currentNames = this.seatToStandNames; else
			if (current==AudienceStates.StandToSeat) this.currentNames = this.standToSeatNames;

			if (!(this.timer <= 5f))
			{
				// A fresh state starts at a random place in the name list; after that the list is
				// cycled in order.
				if (!(this.timer < 9999f)) this.nameCounter = UnityEngine.Random.Range(0, this.currentNames.Length);
				this.nameCounter++; if (this.nameCounter>=this.currentNames.Length) this.nameCounter = 0;
				string name = this.currentNames[this.nameCounter];
				
				float speed  = 0.5f;
				float speed2 = 0.8f;
				// The clip speed is divided by timeScale so spectators keep a steady real-time
				// pace in slow motion; at timeScale 0 they freeze. Trailer recording keeps the
				// plain 0.8.
				float transition = speed2;

				if (GameManager.instance && GameManager.instance.recordingTrailer)
				{
				}
				else
				if (!(Time.timeScale <= 0f))transition = speed2 / Time.timeScale;
				else transition=0;
				
				if (this.currentState==AudienceStates.SeatToStand || this.currentState==AudienceStates.StandToSeat)
				{
					// A transition clip queues nextState for half its length times 0.8; for
					// example a 2 s clip gives a 0.8 s cross-fade and a 0.8 s delay before the
					// target state applies.
					speed  = this.anim[name].length * 0.5f * speed2;
					this.ChangeState(this.nextState, speed);
				}
				
				this.anim[name].speed = transition;
				
				if (!(Time.timeScale <= 0f)) this.anim.CrossFade(name, speed * Time.timeScale);
				else this.anim.CrossFade(name, speed);
				
				// Starting new non-transition clips at a random normalized time of 0–0.7 keeps
				// neighbours out of step.
				if (!(this.timer < 9999f) && this.currentState!=AudienceStates.SeatToStand && this.currentState!=AudienceStates.StandToSeat) this.anim[name].normalizedTime = UnityEngine.Random.Range(0f, 0.7f);
				
				this.timer = UnityEngine.Random.Range(0f, 2.0f);
			}

			// A delayTimer of -1 means nothing is queued; -1 is below any currentDelay of 0 or
			// more, so nothing is applied.
			if (!(this.delayTimer < 0f)) this.delayTimer += StaticVariables.UnscaledDeltaTimeOrPause();
			if (!(this.delayTimer < this.currentDelay))
			{
				this.ChangeState(this.nextState, 0f);
				this.delayTimer = -1f;
			}
		}
		else
		{
			// Without animation the Animation component is switched off entirely.
			if ((bool)anim) this.anim.enabled = false;
		}
	}

	/// <summary>
	/// Takes a delay above 0 to queue the state. Otherwise it switches now, but seated-to-standing
	/// and standing-to-seated switches first enter the matching transition state and keep the real
	/// target in nextState.
	/// </summary>
	public virtual void ChangeState(AudienceStates state, float delay)
	{
		if (!(delay <= 0f))
		{
			this.currentDelay = delay;
			this.delayTimer = 0f;
			this.nextState = state;
		}
		else
		{
			if (this.currentState==AudienceStates.SeatNormal || this.currentState==AudienceStates.SeatSilence)
				if (state==AudienceStates.StandNormal || state==AudienceStates.StandEuphoria)
				{
					// The recursive call clears nextState, so the target must be stored after it
					// returns.
					this.ChangeState(AudienceStates.SeatToStand, 0f); this.nextState=state;
					
					return;
				}

			if (this.currentState==AudienceStates.StandNormal || this.currentState==AudienceStates.StandEuphoria)
				if (state==AudienceStates.SeatNormal || state==AudienceStates.SeatSilence)
				{
					this.ChangeState(AudienceStates.StandToSeat, 0f); this.nextState=state;
					
					return;
				}
			
			this.delayTimer = -1f;
			this.currentDelay = 0.0f;
			this.currentState = state;
			this.nextState = AudienceStates.Null;
			// 9999 makes the next LateUpdate pick a clip for the new state at once.
			this.timer = 9999f;
		}
	}

	public MeshRenderer meshRenderer;

	public SkinnedMeshRenderer skinnedMeshRenderer;

	public bool useAnimation;

	public MeshRenderer chairRenderer;

	[NonSerialized]
	public int index;

	/// <summary>
	/// seat_idle appears four times so idling comes up more often as the list is cycled.
	/// </summary>
	private string[] seatNormalNames= new string[] {"seat_applause", "seat_idle", "seat_celebration", "seat_applause2", "seat_idle", "seat_celebration2", "seat_idle", "seat_celebration3", "seat_idle"};

	private string[] seatSilenceNames= new string[] {"seat_idle"};

	private string[] standNormalNames= new string[] {"applause", "celebration", "applause2", "celebration2", "idle", "celebration3"};

	private string[] standEuphoriaNames= new string[] {"celebration", "applause", "celebration2", "applause2", "celebration3"};

	private string[] seatToStandNames= new string[] {"seat_to_stand2"};

	private string[] standToSeatNames= new string[] {"stand_to_seat"};

	private string[] currentNames;

	private float timer= 99999f;

	private int nameCounter;

	private UnityEngine.Animation anim;

	private AudienceStates currentState= AudienceStates.SeatNormal;

	private AudienceStates nextState= AudienceStates.Null;

	private float currentDelay;

	private float delayTimer= -1f;

	private float cheeringTimer= -1f;

	private float cheeringTime= 3f;
}
