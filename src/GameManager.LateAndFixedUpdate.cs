/*
 * Runs per-frame ball bookkeeping and per-physics-step ball steering for several game modes,
 * chosen by the mode flags. LateUpdate first advances the service logic for basketball, hockey and
 * handball, then compares the ball's position with the one stored last frame. That comparison ends
 * the racing-ball kickoff state and keeps ballSpeed current. FixedUpdate handles royale ball
 * steering at a constant horizontal speed, hands off to the real-stadium and zones updates, and
 * holds the hockey ball at a fixed height.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;
using UnityEngine;

public partial class GameManager : MonoBehaviour
{

	public virtual void LateUpdate()
	{
		if ((this.isBasketball || this.isHockey) || this.isHandball)
		{
			this.BasketballServiceUpdate();
			this.BasketballServiceFixedUpdate(true);
		}
		if (this.ballObjects[0].ballObject)
		{
			// This reads prevBallPosition before it is overwritten below, so the first frame the
			// ball leaves the centre is detected; moving the update above this check would hide
			// that movement.
			if ((this.isRacingBall && this.isAtCenter) && this.prevBallPosition != this.ballObjects[0].ballObject.transform.position)
			{
				this.isAtCenter = false;
				if (this.blocker)
				{
					this.blocker.SetActiveRecursively(false);
				}
				this.SyncScores();
				this.SyncTime();
				this.scorerIndex = -1;
			}
			if ((this.prevBallPosition != this.ballObjects[0].ballObject.transform.position || this.isAtCenter) || ((this.isRealFootball || this.isHandball) && ((this.realStadiumState == RealStadiumState.GoalKick || this.realStadiumState == RealStadiumState.Out) || this.realStadiumState == RealStadiumState.Corner)))
			{
				// A zero delta gives speed 0 instead of dividing by zero. Otherwise, for example,
				// 0.5 units moved over 0.02 s gives 25 units per second.
				if (StaticVariables.UnscaledDeltaTimeOrPause() > 0)
				{
					this.ballSpeed = Vector3.Distance(this.ballObjects[0].ballObject.transform.position, this.prevBallPosition) / StaticVariables.UnscaledDeltaTimeOrPause();
				}
				else
				{
					this.ballSpeed = 0f;
				}
				this.prevBallPosition = this.ballObjects[0].ballObject.transform.position;
			}
		}
	}

	public virtual void FixedUpdate()
	{
		if (this.isRoyale)
		{
			this.ReverseShield(Vector3.zero, this.currentRoyaleRadius, Team.Red);
			this.ReverseShield(Vector3.zero, this.currentRoyaleRadius, Team.Blue);
			// Only a non-client that is not playing a replay redirects the ball. Clients and
			// replays still get the speed normalisation below.
			if (!Network.isClient && !ReplayManager.instance.isPlaying)
			{
				if (Vector2.Distance(Vector2.zero, new Vector2(this.ballObjects[0].ballObjectTransform.position.x, this.ballObjects[0].ballObjectTransform.position.z)) > this.currentRoyaleRadius)
				{
					if (this.royaleBallChangeTimer > 0.5f)
					{
						this.royaleBallChangeTimer = 0f;
						// The random index counts only players that exist and are on Red or Blue.
						// For example, if randomIndex is 2, the third such player becomes the
						// target.
						int randomIndex = UnityEngine.Random.Range(0, this.alive);

						int aliveCounter = 0;

						int targetPlayerIndex = -1;

						for (int i = 0; i < Extensions.get_length(this.players); i++)
						{
							if (this.players[i].exist && ((this.players[i].team == Team.Red) || (this.players[i].team == Team.Blue)))
							{
								if (aliveCounter == randomIndex)
								{
									targetPlayerIndex = i;
									break;
								}
								else
								{
									aliveCounter++;
								}
							}
						}
						if (targetPlayerIndex >= 0)
						{
							this.royaleBallVelocity.x = this.players[targetPlayerIndex].cacheTransform.position.x - this.ballObjects[0].ballObjectTransform.position.x;
							this.royaleBallVelocity[1] = 0f;
							this.royaleBallVelocity.z = this.players[targetPlayerIndex].cacheTransform.position.z - this.ballObjects[0].ballObjectTransform.position.z;
						}
						else
						{
							this.royaleBallVelocity.x = 0f - this.ballObjects[0].ballObjectTransform.position.x;
							this.royaleBallVelocity[1] = 0f;
							this.royaleBallVelocity.z = 0f - this.ballObjects[0].ballObjectTransform.position.z;
						}
					}
					this.ballObjects[0].ballObjectRigidbody.velocity = new Vector3(this.royaleBallVelocity.x, this.ballObjects[0].ballObjectRigidbody.velocity.y, this.ballObjects[0].ballObjectRigidbody.velocity.z);
					this.ballObjects[0].ballObjectRigidbody.velocity = new Vector3(this.ballObjects[0].ballObjectRigidbody.velocity.x, this.ballObjects[0].ballObjectRigidbody.velocity.y, this.royaleBallVelocity.z);
				}
			}
			Vector2 vector = new Vector2(this.ballObjects[0].ballObjectRigidbody.velocity.x, this.ballObjects[0].ballObjectRigidbody.velocity.z);
			// The horizontal speed is forced to 7 while keeping its direction: an offset of (3,4)
			// becomes (4.2,5.6). A zero velocity stays zero, because normalising a zero vector
			// gives zero.
			vector = vector.normalized * 7f;
			if (this.fastMode)
			{
				vector *= StaticVariables.defFastTurbo;
			}
			this.ballObjects[0].ballObjectRigidbody.velocity = new Vector3(vector.x, this.ballObjects[0].ballObjectRigidbody.velocity.y, this.ballObjects[0].ballObjectRigidbody.velocity.z);
			this.ballObjects[0].ballObjectRigidbody.velocity = new Vector3(this.ballObjects[0].ballObjectRigidbody.velocity.x, this.ballObjects[0].ballObjectRigidbody.velocity.y, vector.y);
		}
		if (this.isRealFootball || this.isHandball)
		{
			this.RealStadiumFixedUpdate();
		}
		if (this.isZones)
		{
			this.ZonesStadiumFixedUpdate();
		}
		if (this.isHockey)
		{
			if (this.ballObjects[0].ballObjectRigidbody.position[1] != 0.09300384f)
			{
				this.ballObjects[0].ballObjectRigidbody.position = new Vector3(this.ballObjects[0].ballObjectRigidbody.position.x, 0.09300384f, this.ballObjects[0].ballObjectRigidbody.position.z);
			}
		}
	}

}
