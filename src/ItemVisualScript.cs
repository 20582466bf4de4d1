/*
 * Drives an effect visual that follows a hero: playerIndex -1 ties it to ShopManager's preview
 * hero, and zero or more to that entry of GameManager.players. StartVisual activates its objects
 * and restarts its particles, and StopVisual turns them off. Update and LateUpdate copy the hero
 * model's pose onto it through SyncPosition. For the preview hero, while the game is paused
 * outside a replay or a non-spectating client predicts, Update moves the hero itself with Move and
 * MoveForward, keeping the pose in lastPosition and lastRotation between frames. During replays,
 * player visuals' particles are stepped to match replay speed.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class ItemVisualScript : MonoBehaviour
{
	/// <summary>
	/// Set active by StartVisual and inactive by StopVisual; Awake empties this and both effect
	/// arrays on a dedicated server, so every loop over them then does nothing.
	/// </summary>
	public GameObject[] objects;
	public ParticleSystem[] particleSystemEffects;
	public ParticleEmitter[] particleEmitterEffects;
	/// <summary>
	/// Only consulted for the preview visual (playerIndex -1), to make its Rotator keep turning
	/// while paused.
	/// </summary>
	public GameObject rotatorObject;
	/// <summary>
	/// -1 selects the shop's preview hero, and 0 or more is an index into GameManager.players; the
	/// constructor's -999 matches neither, so SyncPosition returns early until StartVisual sets a
	/// real index.
	/// </summary>
	[NonSerialized]
	/** @type {int} **/
	public int playerIndex;
	
	public ItemVisualScript() {
		playerIndex = -999;
	}
	
	public virtual void Awake ()
	{
		// On a dedicated server the visual is stripped: Destroy only takes effect after the
		// current frame, so childCount stays the same and the index loop reaches every child.
		if ((GlobalManager.instance.isDedicated))
		{
			{
				var i = 0;
				while (i < this.transform.childCount)
				{
					MonoBehaviour.Destroy(this.transform.GetChild(i).gameObject);
					i++;
				}
			}
			particleSystemEffects = new ParticleSystem[0];
			particleEmitterEffects = new ParticleEmitter[0];
			objects = new GameObject[0];
		}
	}
	
	public virtual void StartVisual (int playerIndex_)
	{
		this.playerIndex = playerIndex_;
		this.velocity = Vector3.zero;
		// Syncing before the objects are activated puts them on the hero at once instead of where
		// this visual was last left.
		SyncPosition();
		{
			var i = 0;
			while (i < this.objects.Length)
			{
				this.objects[i].SetActive(true);
				i++;
			}
		}
		// Lets the preview visual keep rotating while the game is paused.
		if (((this.playerIndex == -(1)) && this.rotatorObject))
		{
			/** @type {Rotator} **/
			var rotator = (this.rotatorObject.GetComponent(typeof(Rotator)) as Rotator);
			if (rotator)
			{
				rotator.rotateOnPause = true;
			}
		}
		{
			var i = 0;
			while (i < this.particleSystemEffects.Length)
			{
				// Clear drops particles left from an earlier use before playback restarts.
				this.particleSystemEffects[i].Clear();
				this.particleSystemEffects[i].Play();
				this.particleSystemEffects[i].enableEmission = true;
				i++;
			}
		}
		{
			var i = 0;
			while (i < this.particleEmitterEffects.Length)
			{
				this.particleEmitterEffects[i].ClearParticles();
				this.particleEmitterEffects[i].emit = true;
				i++;
			}
		}
		// Both branches lift the preview hero by 0.02 units; the first applies on a predicting,
		// non-spectating client whatever playerIndex is, the second only to the preview visual
		// while paused outside a replay.
		if ((Network.isClient && GameManager.instance && (GameManager.instance.localPlayerIndex >= 0) && (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec) && PredictionManager.instance.usePrediction))
		{
			/** @type {float} **/
			float previewHeroPosition_Y_;
			previewHeroPosition_Y_ = ShopManager.instance.previewHeroObject.transform.position.y + 0.02f;
			/** @type {Vector3} **/
			Vector3 _previewHeroPosition_;
			_previewHeroPosition_ = ShopManager.instance.previewHeroObject.transform.position;
			_previewHeroPosition_.y = previewHeroPosition_Y_;
			ShopManager.instance.previewHeroObject.transform.position = _previewHeroPosition_;
		}
		else if ((GameManager.instance && (this.playerIndex == -(1)) && GameManager.instance.isPaused && (!ReplayManager.instance.isPlaying)))
		{
			/** @type {float} **/
			float previewHeroPosition_Y_;
			previewHeroPosition_Y_ = ShopManager.instance.previewHeroObject.transform.position.y + 0.02f;
			/** @type {Vector3} **/
			Vector3 _previewHeroPosition_;
			_previewHeroPosition_ = ShopManager.instance.previewHeroObject.transform.position;
			_previewHeroPosition_.y = previewHeroPosition_Y_;
			ShopManager.instance.previewHeroObject.transform.position = _previewHeroPosition_;
		}
		// Seeds Move's state from the preview hero; Move starts each call by restoring
		// lastPosition and lastRotation, so these must hold the hero's real pose before the first
		// Update.
		if ((!GlobalManager.instance.isDedicated))
		{
			this.velocity = ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity;
			this.lastPosition = ShopManager.instance.previewHeroObject.transform.position;
			this.lastRotation = ShopManager.instance.previewHeroObject.transform.rotation;
		}
		// Under prediction the particles are not left to run on their own: systems are paused and
		// emitters disabled, and FixedUpdate advances them by hand.
		if ((Network.isClient && GameManager.instance && (GameManager.instance.localPlayerIndex >= 0) && (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec) && PredictionManager.instance.usePrediction))
		{
			{
				var i = 0;
				while (i < this.particleSystemEffects.Length)
				{
					this.particleSystemEffects[i].Pause();
					i++;
				}
			}
			{
				var i = 0;
				while (i < this.particleEmitterEffects.Length)
				{
					this.particleEmitterEffects[i].enabled = false;
					i++;
				}
			}
		}
	}
	
	public virtual void StopVisual ()
	{
		{
			var i = 0;
			while (i < this.objects.Length)
			{
				this.objects[i].SetActive(false);
				i++;
			}
		}
		{
			var i = 0;
			while (i < this.particleSystemEffects.Length)
			{
				this.particleSystemEffects[i].Stop();
				this.particleSystemEffects[i].enableEmission = false;
				i++;
			}
		}
		{
			var i = 0;
			while (i < this.particleEmitterEffects.Length)
			{
				this.particleEmitterEffects[i].emit = false;
				i++;
			}
		}
	}
	
	public virtual void FixedUpdate ()
	{
		// Runs only when no PredictionManager exists or it allows non-simulated fixed updates.
		if ((!PredictionManager.instance || PredictionManager.instance.executeNonSimulatedFixedUpdate))
		{
			if ((Network.isClient && GameManager.instance && (GameManager.instance.localPlayerIndex >= 0) && (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec) && PredictionManager.instance.usePrediction))
			{
				/** @type {float} **/
				float delta;
				// The preview uses StaticVariables.delta, player visuals the unscaled-or-pause
				// delta.
				if ((this.playerIndex == -(1)))
				{
					delta = StaticVariables.delta;
				}
				else
				{
					delta = StaticVariables.UnscaledDeltaTimeOrPause();
				}
				{
					var i = 0;
					while (i < this.particleSystemEffects.Length)
					{
						// Pause, Simulate without restart, then Pause again: the system and its
						// children advance only by this delta and stay frozen between fixed steps.
						this.particleSystemEffects[i].Pause();
						this.particleSystemEffects[i].Simulate(delta, true, false);
						this.particleSystemEffects[i].Pause();
						i = (i + 1);
					}
				}
				{
					var i = 0;
					while (i < this.particleEmitterEffects.Length)
					{
						// Emitters are enabled just for the Simulate call and disabled again, the
						// state StartVisual left them in.
						this.particleEmitterEffects[i].enabled = true;
						this.particleEmitterEffects[i].Simulate(delta);
						this.particleEmitterEffects[i].enabled = false;
						i = (i + 1);
					}
				}
			}
		}
	}
	
	public virtual void Update ()
	{
		var i = 0;
		if ((Network.isClient && GameManager.instance && (GameManager.instance.localPlayerIndex >= 0) && (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec) && PredictionManager.instance.usePrediction))
		{
			if ((this.playerIndex == -(1)))
			{
				// velocitySync is a one-shot flag: the value from ShopManager is taken once and
				// the flag cleared, so later frames keep integrating this visual's own velocity.
				if (ShopManager.instance.velocitySync)
				{
					this.velocity = ShopManager.instance.velocityToSync;
					ShopManager.instance.velocitySync = false;
				}
				// Only the preview visual moves the preview hero; Move sub-steps
				// StaticVariables.delta by the normal fixed time step.
				Move(StaticVariables.delta, PredictionManager.instance.normalFixedDeltaTime);
			}
		}
		else if ((GameManager.instance && (this.playerIndex == -(1)) && GameManager.instance.isPaused && (!ReplayManager.instance.isPlaying)))
		{
			if (ShopManager.instance.velocitySync)
			{
				// While paused, the velocity is taken from the preview hero's rigidbody instead of
				// velocityToSync.
				this.velocity = ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity;
				ShopManager.instance.velocitySync = false;
			}
			Move(StaticVariables.delta, PredictionManager.instance.normalFixedDeltaTime);
			// Particles are stepped by StaticVariables.delta here; only systems already playing
			// are touched, and Play after Simulate keeps them running.
			for (i = 0; (i < this.particleSystemEffects.Length); i++)
			{
				if (this.particleSystemEffects[i].isPlaying)
				{
					this.particleSystemEffects[i].Simulate(StaticVariables.delta, true, false);
					this.particleSystemEffects[i].Play();
				}
			}
			for (i = 0; (i < this.particleEmitterEffects.Length); i++)
			{
				this.particleEmitterEffects[i].Simulate(StaticVariables.delta);
			}
		}
		// Replay speed matching for player visuals: these Simulate calls are an offset on top of
		// the systems' own step. Paused steps back by delta; speed 0.5 steps back by 0.5 times
		// delta, leaving half a step; speed 2 adds one more delta; speed exactly 1 adds nothing.
		if ((this.playerIndex != -(1)))
		{
			if (ReplayManager.instance.isPlaying)
			{
				if ((ReplayManager.instance.isPaused || GameManager.instance.isPaused))
				{
					for (i = 0; (i < this.particleSystemEffects.Length); i++)
					{
						if (this.particleSystemEffects[i].isPlaying)
						{
							this.particleSystemEffects[i].Simulate(-(StaticVariables.delta), true, false);
							this.particleSystemEffects[i].Play();
						}
					}
					for (i = 0; (i < this.particleEmitterEffects.Length); i++)
					{
						this.particleEmitterEffects[i].Simulate(-(StaticVariables.delta));
					}
				}
				else if ((ReplayManager.instance.playingSpeed < 1.0f))
				{
					for (i = 0; (i < this.particleSystemEffects.Length); i++)
					{
						if (this.particleSystemEffects[i].isPlaying)
						{
							this.particleSystemEffects[i].Simulate((-(StaticVariables.delta) * (1.0f - ReplayManager.instance.playingSpeed)), true, false);
							this.particleSystemEffects[i].Play();
						}
					}
					for (i = 0; (i < this.particleEmitterEffects.Length); i++)
					{
						this.particleEmitterEffects[i].Simulate((-(StaticVariables.delta) * (1.0f - ReplayManager.instance.playingSpeed)));
					}
				}
				else if ((ReplayManager.instance.playingSpeed > 1.0f))
				{
					for (i = 0; (i < this.particleSystemEffects.Length); i++)
					{
						if (this.particleSystemEffects[i].isPlaying)
						{
							this.particleSystemEffects[i].Simulate((StaticVariables.delta * (ReplayManager.instance.playingSpeed - 1.0f)), true, false);
							this.particleSystemEffects[i].Play();
						}
					}
					for (i = 0; (i < this.particleEmitterEffects.Length); i++)
					{
						this.particleEmitterEffects[i].Simulate((StaticVariables.delta * (ReplayManager.instance.playingSpeed - 1.0f)));
					}
				}
			}
		}
		// The preview hero keeps only vertical velocity; x and z are zeroed every frame.
		if ((this.playerIndex == -(1)))
		{
			{var _obj = ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity;
				_obj.x = 0;ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity = _obj;}
			{var _obj = ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity;
				_obj.z = 0;ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().velocity = _obj;}
		}
		// Synced here and again in LateUpdate, so the visual also follows movement made later in
		// the frame.
		SyncPosition();
	}
	
	public virtual void LateUpdate ()
	{
		SyncPosition();
	}
	
	/// <summary>
	/// A player index out of range, or a player that does not exist, has no object or is a
	/// spectator, returns with the transform unchanged; the preview (-1) skips these checks.
	/// </summary>
	public virtual void SyncPosition ()
	{
		if ((!(this.playerIndex == -(1))))
		{
			if (!((this.playerIndex >= 0) && (this.playerIndex < GameManager.instance.players.Length)))
			{
				return;
			}
		}
		if ((!(this.playerIndex == -(1))))
		{
			if (!(GameManager.instance.players[this.playerIndex].exist && GameManager.instance.players[this.playerIndex].@object && (GameManager.instance.players[this.playerIndex].team != Team.Spec)))
			{
				return;
			}
		}
		if ((!(this.playerIndex == -(1))))
		{
			if (!GameManager.instance.players[this.playerIndex].@object)
			{
				return;
			}
		}
		/** @type {GameObject} **/
		GameObject playerObject = null;
		if ((this.playerIndex == -(1)))
		{
			playerObject = ShopManager.instance.previewHeroObject;
		}
		else
		{
			playerObject = GameManager.instance.players[this.playerIndex].@object;
		}
		/** @type {GameObject} **/
		var heroModelObject = (playerObject.GetComponent(typeof(Hero)) as Hero).heroModelObject;
		/** @type {GameObject} **/
		var heroModelObjectEmptyObject = (playerObject.GetComponent(typeof(Hero)) as Hero).heroModelObjectEmptyObject;
		// Position and rotation follow the empty object, while scale comes from the model with y
		// and z swapped: a model scale of (1, 2, 3) gives (1, 3, 2).
		if (heroModelObjectEmptyObject)
		{
			this.transform.position = heroModelObjectEmptyObject.transform.position;
			this.transform.rotation = heroModelObjectEmptyObject.transform.rotation;
			{var _obj = this.transform.localScale;
				_obj.x = heroModelObject.transform.localScale.x;this.transform.localScale = _obj;}
			{var _obj = this.transform.localScale;
				_obj.y = heroModelObject.transform.localScale.z;this.transform.localScale = _obj;}
			{var _obj = this.transform.localScale;
				_obj.z = heroModelObject.transform.localScale.y;this.transform.localScale = _obj;}
		}
		if (GameManager.instance)
		{
			// In racing modes player visuals are parked at y -9000; the preview is not moved.
			if ((GameManager.instance.isRacing || GameManager.instance.isRacingBall))
			{
				if ((this.playerIndex >= 0))
				{
					{var _obj = this.transform.position;
						_obj.y = -9000;this.transform.position = _obj;}
				}
			}
		}
	}
	/** @type {Vector3} **/
	[NonSerialized]
	public Vector3 velocity;
	/** @type {Vector3} **/
	[NonSerialized]
	public Vector3 lastPosition;
	/** @type {Quaternion} **/
	[NonSerialized]
	public Quaternion lastRotation;
	
	/// <summary>
	/// Advances the preview hero over delta seconds in steps of at most timeStep, the last one
	/// shortened: delta 0.05 with timeStep 0.02 gives 0.02, 0.02, 0.01. timeStep must be positive
	/// for the loop to end; a delta of zero or less takes no step but still re-saves the pose.
	/// </summary>
	public virtual void Move (float delta, float timeStep)
	{
		/** @type {float} **/
		var time = 0.0f;
		/** @type {float} **/
		float newTimeStep;
		/** @type {float} **/
		var drag = 0.0f;
		// Restores the pose left by the previous call, so changes made to the preview hero in
		// between are discarded.
		ShopManager.instance.previewHeroObject.transform.position = this.lastPosition;
		ShopManager.instance.previewHeroObject.transform.rotation = this.lastRotation;
		while ((time < delta))
		{
			newTimeStep = timeStep;
			if (!((delta - time) >= timeStep))
			{
				newTimeStep = (delta - time);
			}
			// drag is 0, so this leaves velocity unchanged; gravity then adds Physics.gravity.y
			// times the step to y, e.g. -9.81 times 0.02 is -0.1962.
			this.velocity = (this.velocity - (this.velocity * drag * newTimeStep));
			{var _obj = this.velocity;
				_obj.y = this.velocity.y + (Physics.gravity.y * newTimeStep);this.velocity = _obj;}
			// The distance uses the actual step length, so a shorter last step moves less.
			MoveForward(this.velocity.normalized, (this.velocity.magnitude * newTimeStep));
			time = (time + newTimeStep);
		}
		// Saved for the next call's restore.
		this.lastPosition = ShopManager.instance.previewHeroObject.transform.position;
		this.lastRotation = ShopManager.instance.previewHeroObject.transform.rotation;
		return;
	}
	
	/// <summary>
	/// Moves the preview hero by distance along direction, stopping at an obstacle. It backs off by
	/// unit first and sweeps distance plus unit, so a collider already touching is still found.
	/// With no hit it moves distance and then unit more, a net move of distance. On a hit it stops
	/// 0.001 short of it from the backed-off point: a hit at 0.05 gives a net move of -0.01 + 0.049
	/// = 0.039.
	/// </summary>
	public virtual void MoveForward (Vector3 direction, float distance)
	{
		RaycastHit[] hitArray = null;
		/** @type {float} **/
		var unit = 0.01f;
		/** @type {boolean} **/
		var foundTarget = false;
		Vector3 accumulateNormal = Vector3.zero;
		/** @type {float} **/
		float minDistance = 0.0f;
		/** @type {float} **/
		var bounceBack = 0.0f;
		ShopManager.instance.previewHeroObject.transform.position = (ShopManager.instance.previewHeroObject.transform.position - (direction * unit));
		hitArray = ShopManager.instance.previewHeroObject.GetComponent<Rigidbody>().SweepTestAll(direction, (distance + unit));
		// Normals of all hits are summed; minDistance ends as the distance of the last element of
		// hitArray.
		for (/** @type {int} **/ var i = 0; (i < hitArray.Length); i++)
		{
			accumulateNormal += hitArray[i].normal;
			minDistance = hitArray[i].distance;
			foundTarget = true;
		}
		if (foundTarget)
		{
			ShopManager.instance.previewHeroObject.transform.position = (ShopManager.instance.previewHeroObject.transform.position + (direction * (minDistance - 0.001f)));
			// Velocity is reflected about the summed normal, then scaled by bounceBack, which is
			// 0, so it ends as zero.
			this.velocity = Vector3.Reflect(this.velocity, accumulateNormal.normalized);
			this.velocity *= bounceBack;
		}
		else
		{
			ShopManager.instance.previewHeroObject.transform.position = (ShopManager.instance.previewHeroObject.transform.position + (direction * distance));
			ShopManager.instance.previewHeroObject.transform.position = (ShopManager.instance.previewHeroObject.transform.position + (direction * unit));
		}
	}
}
