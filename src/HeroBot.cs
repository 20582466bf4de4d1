/*
 * Drives one bot-ranked player in offline play by writing movement, jump and kick inputs and a yaw
 * angle into its HeroController. FixedUpdate pushes the ball's position into a 120-slot history,
 * newest first. Update reads a delayed ball position from that history, using a reflex delay set
 * by bot level and field position. It then derives distances and team-relative goal data from
 * GameManager and hands control to GKUpdate or DFATUpdate. Those steer through MoveBallToPosition
 * and LookAtPoint, and shoot through Kick, which either kicks at once or stores a held kick in the
 * controller.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class HeroBot : MonoBehaviour
{
	public HeroController heroControllerScript;

	private bool isBot;

	private FieldPosition botFieldPosition;

	private int playerIndex;

	private Vector3 ballPosition;

	private Vector3 botPosition;

	private float ballDistance;

	private float ballDistanceXZ;

	private float currentTargetDistance;

	private float targetDistance1;

	private float targetDistance2;

	private BotLevel botLevel;

	private float turnSpeed;

	private float reflexTime;

	private Vector3 targetPoint1;

	private Vector3 targetPoint2;

	private Vector3 currentTargetPoint;

	private CBallTimePosition[] ballTimePositions;

	private float kick1Timer;

	private float kick2Timer;

	private Vector3 ownGoalPosition;

	private Vector3 enemyGoalPosition;

	private float ownGoalToBallDistance;

	private float enemyGoalToBallDistance;

	private float ballVelocityMagnitude;

	private float ownClosestIndex;

	private float enemyClosestIndex;

	private float ownClosestNonGKIndex;

	private float enemyClosestNonGKIndex;

	private float ownPlayerClosestBallDistance;

	private float enemyPlayerClosestBallDistance;

	private float helpTimer1;

	private Vector3 helpPosition1;

	private Team ownTeam;

	private Team enemyTeam;

	private int randomPlayerNumber;

	private bool ourTeamHasBall;

	private float kickCurvePowerMax;

	private float enemyGoalAddX;

	public HeroBot()
	{
		this.botFieldPosition = FieldPosition.NULL;
		this.playerIndex = -1;
		this.botLevel = BotLevel.Pro;
		// The curve cap is the sum of the two shared curve constants; TargetToCurvePower and the
		// vertical kicks in MoveBallToPosition clamp to or use this value.
		this.kickCurvePowerMax = StaticVariables.kickCurvePowerMax + StaticVariables.kickCurvePowerBottomEdge;
	}

	public virtual void Start()
	{
		// Unity also calls OnEnable by itself before Start, so on first activation this setup runs
		// twice and the history array is reallocated the second time.
		this.OnEnable();
	}

	public virtual void OnEnable()
	{
		this.isBot = false;
		// Bot setup happens only when neither a network server nor a client is running; otherwise
		// isBot stays false and Update and FixedUpdate do nothing.
		if (!Network.isServer && !Network.isClient)
		{
			this.playerIndex = GameManager.instance.FindPlayerIndex(((UnityEngine.Component)this).gameObject);
			// A negative index means the object was not found among GameManager's players, so the
			// object is not treated as a bot.
			if (this.playerIndex >= 0 && GameManager.instance.players[this.playerIndex].basPlayer.rank == Rank.Bot)
			{
				this.isBot = true;
				this.botFieldPosition = GameManager.instance.players[this.playerIndex].basPlayer.fieldPosition;
			}
			if (isBot)
			{
				// The history holds 120 physics steps of ball positions; GetBallTimePosition falls
				// back to the oldest slot when the reflex delay reaches further back than that.
				this.ballTimePositions = new CBallTimePosition[120];
				var i = 0;
				while (i < ballTimePositions.Length)
				{
					this.ballTimePositions[i] = new CBallTimePosition();
					i++;
				}
			}
		}
	}

	public virtual void Update()
	{
		if (isBot)
		{
			this.botLevel = GlobalManager.instance.botLevel;
			if (GameManager.instance.players[this.playerIndex].team == Team.Red)
			{
				// Red bots always play at Pro, whatever the global level says.
				this.botLevel = BotLevel.Pro;
			}
			this.botFieldPosition = GameManager.instance.players[this.playerIndex].basPlayer.fieldPosition;
			// These timers use unscaled time, so kick and help cadence ignores Time.timeScale; the
			// role methods reset them to 0 after acting.
			this.kick1Timer += UnityEngine.Time.unscaledDeltaTime;
			this.kick2Timer += UnityEngine.Time.unscaledDeltaTime;
			this.helpTimer1 += UnityEngine.Time.unscaledDeltaTime;
			// Inputs return to neutral every frame, so any input a role method does not set this
			// frame stays off.
			this.heroControllerScript.inputVertical = 0;
			this.heroControllerScript.inputHorizontal = 0;
			this.heroControllerScript.inputJump = ButtonState.Up;
			this.heroControllerScript.inputBoost = false;
			// Lower levels turn slower and react to an older ball position; for example, a Normal
			// outfield bot sees where the ball was 0.7 s ago and turns at 240°/s, while a Pro
			// keeper sees the newest sample.
			if (this.botLevel == BotLevel.Beginner)
			{
				this.turnSpeed = 180f;
				this.reflexTime = 1.1f;
				if (this.botFieldPosition == FieldPosition.GK)
				{
					this.turnSpeed = 360f;
					this.reflexTime = 0.4f;
				}
			}
			else
			{
				if (this.botLevel == BotLevel.Normal)
				{
					this.turnSpeed = 240f;
					this.reflexTime = 0.7f;
					if (this.botFieldPosition == FieldPosition.GK)
					{
						this.turnSpeed = 360f;
						this.reflexTime = 0.25f;
					}
				}
				else
				{
					if (this.botLevel == BotLevel.Hard)
					{
						this.turnSpeed = 300f;
						this.reflexTime = 0.2f;
						if (this.botFieldPosition == FieldPosition.GK)
						{
							this.turnSpeed = 360f;
							this.reflexTime = 0.1f;
						}
					}
					else
					{
						if (this.botLevel == BotLevel.Pro)
						{
							this.turnSpeed = 360f;
							this.reflexTime = 0.1f;
							if (this.botFieldPosition == FieldPosition.GK)
							{
								this.turnSpeed = 360f;
								this.reflexTime = 0f;
							}
						}
					}
				}
			}
			this.ballVelocityMagnitude = GameManager.instance.ballObjects[0].ballObjectRigidbody.velocity.magnitude;
			// ballDistance and ballDistanceXZ still hold last frame's values here. When the ball
			// is slow and close and this bot is the closest player overall, the delay is dropped
			// and turning is at full speed.
			if (this.ballVelocityMagnitude < 3.5f && this.ballDistanceXZ < 3f && this.ballDistance < 5f && playerIndex == GameManager.instance.closestIndex)
			{
				this.turnSpeed = 360f;
				this.reflexTime = 0f;
			}
			// Every later distance and decision uses this delayed position, not the live ball;
			// only velocities are read live.
			this.ballPosition = this.GetBallTimePosition(this.reflexTime);
			this.botPosition = GameManager.instance.players[this.playerIndex].cacheTransform.position;
			this.ballDistance = Vector3.Distance(this.botPosition, this.ballPosition);
			// This is the horizontal distance only; ball height is ignored.
			this.ballDistanceXZ = Vector2.Distance(new Vector2(this.botPosition.x, this.botPosition.z), new Vector2(this.ballPosition.x, this.ballPosition.z));
			if (GameManager.instance.players[this.playerIndex].team == Team.Red)
			{
				this.ownGoalPosition = GameManager.instance.goalRed.transform.position;
				this.enemyGoalPosition = GameManager.instance.goalBlue.transform.position;
				this.ownClosestIndex = GameManager.instance.closestIndexRed;
				this.enemyClosestIndex = GameManager.instance.closestIndexBlue;
				this.ownClosestNonGKIndex = GameManager.instance.closestNonGKIndexRed;
				this.enemyClosestNonGKIndex = GameManager.instance.closestNonGKIndexBlue;
				this.ownPlayerClosestBallDistance = GameManager.instance.closestRedBallDistance;
				this.enemyPlayerClosestBallDistance = GameManager.instance.closestBlueBallDistance;
				this.ownTeam = Team.Red;
				this.enemyTeam = Team.Blue;
			}
			else
			{
				this.ownGoalPosition = GameManager.instance.goalBlue.transform.position;
				this.enemyGoalPosition = GameManager.instance.goalRed.transform.position;
				this.ownClosestIndex = GameManager.instance.closestIndexBlue;
				this.enemyClosestIndex = GameManager.instance.closestIndexRed;
				this.ownClosestNonGKIndex = GameManager.instance.closestNonGKIndexBlue;
				this.enemyClosestNonGKIndex = GameManager.instance.closestNonGKIndexRed;
				this.ownPlayerClosestBallDistance = GameManager.instance.closestBlueBallDistance;
				this.enemyPlayerClosestBallDistance = GameManager.instance.closestRedBallDistance;
				this.ownTeam = Team.Blue;
				this.enemyTeam = Team.Red;
			}
			this.ownGoalToBallDistance = Vector3.Distance(this.ballPosition, this.ownGoalPosition);
			this.enemyGoalToBallDistance = Vector3.Distance(this.ballPosition, this.enemyGoalPosition);
			// The team counts as having the ball when its nearest player is at least as close as
			// the enemy's nearest, so a tie goes to this team.
			if (this.ownPlayerClosestBallDistance <= this.enemyPlayerClosestBallDistance)
			{
				this.ourTeamHasBall = true;
			}
			else
			{
				this.ourTeamHasBall = false;
			}
			this.heroControllerScript.useRotationY = true;
			// DF and AT share DFATUpdate; any other position, such as NULL, leaves the movement
			// inputs neutral.
			if (this.botFieldPosition == FieldPosition.GK)
			{
				this.GKUpdate();
			}
			else
			{
				if (this.botFieldPosition == FieldPosition.DF)
				{
					this.DFATUpdate();
				}
				else
				{
					if (this.botFieldPosition == FieldPosition.AT)
					{
						this.DFATUpdate();
					}
				}
			}
			// The bot jumps for a ball that is within 6 units, more than 0.3 above the bot's feet
			// and above 0.45, and moving toward the bot, shown by a negative dot of the live
			// velocity with the bot-to-ball direction.
			if (this.ballDistance < 6f && this.botPosition.y + 0.3f < this.ballPosition.y && this.ballPosition.y > 0.45f)
			{
				Vector3 distance = this.ballPosition - this.botPosition;
				float dot = Vector3.Dot(GameManager.instance.ballObjects[0].ballObjectRigidbody.velocity.normalized, distance.normalized);
				if (dot < 0)
				{
					this.heroControllerScript.inputJump = ButtonState.Pressed;
				}
			}
		}
	}

	public virtual void FixedUpdate()
	{
		if (isBot)
		{
			// At a center reset every slot is overwritten with the current ball position and time,
			// so delayed lookups cannot return a position from before the reset.
			this.AddBallTimePosition();
			if (GameManager.instance.isAtCenter)
			{
				var i = 0;
				while (i < ballTimePositions.Length)
				{
					this.ballTimePositions[i].timestamp = UnityEngine.Time.unscaledTime;
					this.ballTimePositions[i].position = GameManager.instance.ballObjects[0].ballObjectTransform.position;
					i++;
				}
			}
		}
	}

	public virtual void GKUpdate()
	{
		// The guard point sits 1 unit in front of the own goal along z (+z for Red, -z for Blue)
		// and is kept 0.2 behind the ball along z. For example, with a Red goal at z -15 and the
		// ball at z -14.1, the point moves from -14 to -14.3.
		Vector3 goalPosition = this.ownGoalPosition + new Vector3(0, 0, (this.ownTeam != Team.Red ? -1f : 1f));
		if (this.ownTeam == Team.Red)
		{
			if (goalPosition.z > this.ballPosition.z - 0.2f)
			{
				goalPosition.z = this.ballPosition.z - 0.2f;
			}
		}
		else
		{
			if (goalPosition.z < this.ballPosition.z + 0.2f)
			{
				goalPosition.z = this.ballPosition.z + 0.2f;
			}
		}
		var targetVector = GameManager.instance.players[this.playerIndex].cacheTransform.InverseTransformPoint(goalPosition);
		// The keeper goes for the ball when it is the closest player overall and the ball is
		// within 10 and slower than 5. It also goes when the ball is within 6 units and within 9
		// of its own goal and the closest player overall is not its own team's closest.
		if ((GameManager.instance.closestIndex == playerIndex && this.ballDistance < 10f && this.ballVelocityMagnitude < 5f) || (this.ballDistance < 6f && this.ownGoalToBallDistance < 9f && GameManager.instance.closestIndex != this.ownClosestIndex))
		{
			// randomPlayerNumber is only re-rolled in the guarding branch, so the teammate being
			// aimed at stays fixed while the keeper is on the ball.
			Vector3 targetPlayerPosition = this.FindPlayerPosition(this.ownTeam, this.randomPlayerNumber);
			var moveBallToPositionResult = this.MoveBallToPosition(targetPlayerPosition);
			if (moveBallToPositionResult == 2)
			{
				// The random thresholds are re-rolled every frame. The keeper clears only once it
				// is in kick position and either the ball is 13 to 15 units from goal or an enemy
				// is within 1.5 to 3, with a jump lasting 0 to 0.3 s before the kick.
				if (this.ownGoalToBallDistance >= UnityEngine.Random.Range(13f, 15f) || this.enemyPlayerClosestBallDistance < UnityEngine.Random.Range(1.5f, 3f))
				{
					if (this.kick1Timer > 0.33f)
					{
						var curvePower = this.TargetToCurvePower(targetPlayerPosition);
						StartCoroutine(this.Kick(UnityEngine.Random.Range(10f, StaticVariables.kickPowerMax), curvePower, false, UnityEngine.Random.Range(0f, 0.3f)));
						this.kick1Timer = 0;
					}
				}
			}
		}
		else
		{
			// Range with int arguments excludes the upper bound, so this is 0 or 1.
			this.randomPlayerNumber = UnityEngine.Random.Range(0, 2);
			var ballToBotDistance = this.ballPosition - this.botPosition;
			var dotVelocity = Vector3.Dot(GameManager.instance.ballObjects[0].ballObjectRigidbody.velocity.normalized, ballToBotDistance.normalized);
			// While guarding, the keeper faces straight up the field.
			this.LookAtPoint(GameManager.instance.players[this.playerIndex].cacheTransform.position + new Vector3(0, 0, (GameManager.instance.players[this.playerIndex].team != Team.Red ? -1f : 1f)));
			var ownGoalToBallDistance2 = this.ballPosition - this.ownGoalPosition;
			Vector3 target;
			// A fast ball within 4 units and coming at the keeper makes it sidestep toward where
			// the ball will be in one second. Otherwise it shuffles toward the point 2.5 units
			// from its goal on the line to the ball. A dead zone of 0.05 stops jitter.
			if (dotVelocity < 0 && this.ballVelocityMagnitude > 4f && this.ballDistance < 4f)
			{
				target = GameManager.instance.players[this.playerIndex].cacheTransform.InverseTransformPoint(this.ballPosition + GameManager.instance.ballObjects[0].ballObjectRigidbody.velocity);
			}
			else
			{
				target = GameManager.instance.players[this.playerIndex].cacheTransform.InverseTransformPoint(this.ownGoalPosition + ownGoalToBallDistance2.normalized * 2.5f);
			}
			if (target.x > 0.05f)
			{
				this.heroControllerScript.inputHorizontal = 1;
			}
			else
			{
				if (target.x < -0.05f)
				{
					this.heroControllerScript.inputHorizontal = -1;
				}
			}
			// Forward and back movement follows the clamped guard point from the top of the
			// method, not the sidestep target.
			if (targetVector.z > 0.05f)
			{
				this.heroControllerScript.inputVertical = 1;
			}
			else
			{
				if (targetVector.z < -0.05f)
				{
					this.heroControllerScript.inputVertical = -1;
				}
			}
			var randomKickTime = 0.35f;
			if (this.botLevel == BotLevel.Beginner)
			{
				randomKickTime = 0.75f;
			}
			else
			{
				if (this.botLevel == BotLevel.Normal)
				{
					randomKickTime = 0.65f;
				}
				else
				{
					if (this.botLevel == BotLevel.Hard)
					{
						randomKickTime = 0.45f;
					}
					else
					{
						if (this.botLevel == BotLevel.Pro)
						{
							randomKickTime = 0.35f;
						}
					}
				}
			}
			// In guarding mode the keeper kicks on this cadence whether or not the ball is near;
			// Kick then kicks only when the controller allows it, and otherwise stores a held
			// kick.
			if (this.kick1Timer > randomKickTime)
			{
				Kick(UnityEngine.Random.Range(9f, 13f), 0f, false);
				this.kick1Timer = 0;
			}
		}
	}

	public virtual void DFATUpdate()
	{
		// This bot chases the ball when it is its team's closest player. It also chases when the
		// closest player overall is not its team's closest and it is the team's closest
		// non-keeper.
		if (this.ownClosestIndex == this.playerIndex || (GameManager.instance.closestIndex != this.ownClosestIndex && this.ownClosestNonGKIndex == this.playerIndex))
		{
			// enemyGoalAddX is re-rolled each frame the bot is not chasing, and it stays frozen
			// while it chases, which keeps the aim point stable during a run.
			var moveBallToPositionResult = MoveBallToPosition(this.enemyGoalPosition + new Vector3(this.enemyGoalAddX, 0, 0));
			if (moveBallToPositionResult == 2)
			{
				if (this.enemyGoalToBallDistance <= UnityEngine.Random.Range(7f, 9f) || this.enemyPlayerClosestBallDistance < UnityEngine.Random.Range(1.5f, 3f))
				{
					if (this.kick1Timer > 0.33f)
					{
						// The curve is computed against the goal centre, not the shifted aim point
						// used for dribbling.
						var curvePower = this.TargetToCurvePower(this.enemyGoalPosition);
						StartCoroutine(this.Kick(UnityEngine.Random.Range(StaticVariables.kickPowerMax - 2f, StaticVariables.kickPowerMax), curvePower, false, UnityEngine.Random.Range(0.1f, 0.35f)));
						this.kick1Timer = 0;
					}
				}
			}
		}
		else
		{
			this.enemyGoalAddX = UnityEngine.Random.Range(-4f, 4f);
			if (ourTeamHasBall)
			{
				// In support the bot runs toward a jittered point 5 units in front of the enemy
				// goal, on the field side, re-rolled every frame.
				this.LookAtPoint(this.enemyGoalPosition + new Vector3(UnityEngine.Random.Range(-2f, 2f), 0, (this.ownTeam != Team.Red ? 5f : -5f) + UnityEngine.Random.Range(-2f, 2f)));
				this.heroControllerScript.inputVertical = 1;
			}
			else
			{
				// When defending, the bot picks an enemy outfield player's position every 0.6 s
				// plus the reflex delay; it heads for that snapshot, not the moving player.
				if (this.helpTimer1 > 0.6f + this.reflexTime)
				{
					this.helpPosition1 = this.FindOtherNonGKPlayerPosition(this.enemyTeam);
					this.helpTimer1 = 0;
				}
				this.LookAtPoint(this.helpPosition1);
				this.heroControllerScript.inputVertical = 1;
			}
		}
	}

	/// <summary>
	/// This returns the position of the randomPlayerNumber-th other existing player of the team,
	/// counting from 0 in array order; Team.None matches Red or Blue. With fewer matches it returns
	/// the last match, and with none it returns the zero vector.
	/// </summary>
	public virtual Vector3 FindPlayerPosition(Team team, int randomPlayerNumber)
	{
		Vector3 targetPosition = new Vector3();
		CPlayer[] localPlayers = GameManager.instance.players;
		var playerNumberCounter = 0;
		var index = 0;
		while (index < localPlayers.Length)
		{
			if (index != this.playerIndex && localPlayers[index].exist && (bool)localPlayers[index].@object)
			{
				if ((team == Team.None && (localPlayers[index].team == Team.Red || localPlayers[index].team == Team.Blue)) || localPlayers[index].team == team)
				{
					targetPosition = localPlayers[index].cacheTransform.position;
					if (playerNumberCounter == randomPlayerNumber)
					{
						return targetPosition;
					}
					playerNumberCounter++;
				}
			}
			index++;
		}
		return targetPosition;
	}

	/// <summary>
	/// This returns the first other existing non-keeper of the team. For the enemy team it skips
	/// the enemy's closest non-keeper, but if that player is the only match its position is still
	/// returned. It returns the zero vector when nothing matches.
	/// </summary>
	public virtual Vector3 FindOtherNonGKPlayerPosition(Team team)
	{
		Vector3 targetPosition = new Vector3();
		CPlayer[] localPlayers = GameManager.instance.players;
		var index = 0;
		while (index < localPlayers.Length)
		{
			if (index != this.playerIndex && localPlayers[index].exist && (bool)localPlayers[index].@object)
			{
				if (localPlayers[index].basPlayer.fieldPosition != FieldPosition.GK)
				{
					if ((team == Team.None && (localPlayers[index].team == Team.Red || localPlayers[index].team == Team.Blue)) || localPlayers[index].team == team)
					{
						targetPosition = localPlayers[index].cacheTransform.position;
						if (team == this.ownTeam || index != this.enemyClosestNonGKIndex)
						{
							return targetPosition;
						}
					}
				}
			}
			index++;
		}
		return targetPosition;
	}

	public virtual void Kick(float kickPower, float kickCurvePower, bool isVerticalKick)
	{
		StartCoroutine(Kick(kickPower, kickCurvePower, isVerticalKick, 0));
	}

	/// <summary>
	/// A positive jumpTime holds jump for that much unscaled time, then restarts through the sync
	/// overload with no jump.
	/// </summary>
	public virtual IEnumerator Kick(float kickPower, float kickCurvePower, bool isVerticalKick, float jumpTime)
	{
		if (jumpTime > 0)
		{
			float jumpTimer = 0;
			while (jumpTimer < jumpTime)
			{
				jumpTimer += UnityEngine.Time.unscaledDeltaTime;
				this.heroControllerScript.inputJump = ButtonState.Pressed;
				yield return null;
			}
			this.Kick(kickPower, kickCurvePower, isVerticalKick);
		}
		else
		{
			// Vertical kicks are encoded as negative power. A resulting kick sets the hold timer
			// to -1; otherwise the power, curve and current shift state go into the controller's
			// hold fields with the timer at 0.
			if (this.heroControllerScript.canKick != 0)
			{
				this.heroControllerScript.KickNowServerOneBall((!isVerticalKick ? kickPower : -kickPower), kickCurvePower, false, 0);
				this.heroControllerScript.kickPowerHoldTimer = -1f;
			}
			else
			{
				this.heroControllerScript.kickPowerHoldTimer = 0f;
				this.heroControllerScript.kickPowerHoldPower = (!isVerticalKick ? kickPower : -kickPower);
				this.heroControllerScript.kickPowerHoldCurvePower = kickCurvePower;
				this.heroControllerScript.kickHoldOldShift = GlobalManager.instance.oldShift;
			}
		}
	}

	/// <summary>
	/// This returns 1 while the bot approaches the spot behind the ball and 2 once it is in kick
	/// position. Inputs and facing are set as a side effect, and forward input is always on.
	/// </summary>
	public virtual int MoveBallToPosition(Vector3 targetPosition)
	{
		var moveToResult = 0;
		this.targetPoint2 = targetPosition;
		var betweenBallAndTarget = (new Vector3(this.ballPosition.x, 0, this.ballPosition.z) - new Vector3(this.targetPoint2.x, 0, this.targetPoint2.z)).normalized;
		// The approach spot is 0.6 units behind the ball on the flat line from the target through
		// the ball. For example, with the ball at the origin and the target at (0,0,10), the spot
		// is (0,0,-0.6) at ball height.
		this.targetPoint1 = this.ballPosition + (betweenBallAndTarget * 0.6f);
		var targetVector = GameManager.instance.players[this.playerIndex].cacheTransform.InverseTransformPoint(this.targetPoint1);
		targetDistance1 = Vector3.Distance(new Vector3(this.botPosition.x, 0, this.botPosition.z), new Vector3(this.targetPoint1.x, 0, this.targetPoint1.z));
		targetDistance2 = Vector3.Distance(new Vector3(this.botPosition.x, 0, this.botPosition.z), new Vector3(this.targetPoint2.x, 0, this.targetPoint2.z));
		this.heroControllerScript.inputVertical = 1;
		// Kick position means within 0.4 of the approach spot (flat distance), with a height gap
		// under 0.6 and the ball more than 0.3 above the bot's y.
		if (targetDistance1 < 0.4f && UnityEngine.Mathf.Abs(this.botPosition.y - this.ballPosition.y) < 0.6f && this.botPosition.y + 0.3f < this.ballPosition.y)
		{
			turnSpeed = 360f;
			// The bot strafes to keep the approach spot centred; the direction flips when the spot
			// is behind. If the spot drifts more than 0.1 to the side, it makes a vertical kick
			// with full curve in the strafe direction, at most once per 0.4 s.
			if (targetVector.x > 0.05f)
			{
				if (targetVector.z < 0)
				{
					this.heroControllerScript.inputHorizontal = -1;
				}
				else
				{
					this.heroControllerScript.inputHorizontal = 1;
				}
				if (targetVector.x > 0.1f && this.kick2Timer > 0.4f)
				{
					this.kick2Timer = 0;
					Kick(1f, kickCurvePowerMax * this.heroControllerScript.inputHorizontal, true);
					this.heroControllerScript.inputHorizontal = 0;
				}
			}
			else if (targetVector.x < -0.05f)
			{
				if (targetVector.z < 0)
				{
					this.heroControllerScript.inputHorizontal = 1;
				}
				else
				{
					this.heroControllerScript.inputHorizontal = -1;
				}
				if (targetVector.x < -0.1f && this.kick2Timer > 0.4f)
				{
					this.kick2Timer = 0;
					Kick(1f, kickCurvePowerMax * this.heroControllerScript.inputHorizontal, true);
					this.heroControllerScript.inputHorizontal = 0;
				}
			}
			this.currentTargetPoint = this.targetPoint2;
			this.currentTargetDistance = this.targetDistance2;
			moveToResult = 2;
		}
		else
		{
			// A ball within 1 unit near a wall (beyond |x| 10 or |z| 13.5), with the bot on the
			// wall side of it or past |x| 11 or |z| 14.5, gets a poke kick every 0.6 s, plus a
			// jump if the bot is above it.
			if (this.ballDistance < 1f && ((this.ballPosition.x > 10f && (this.botPosition.x < this.ballPosition.x || this.botPosition.x > 11)) || (this.ballPosition.x < -10f && (this.botPosition.x > this.ballPosition.x || this.botPosition.x < -11)) || (this.ballPosition.z > 13.5f && (this.botPosition.z < this.ballPosition.z || this.botPosition.z > 14.5f)) || (this.ballPosition.z < -13.5f && (this.botPosition.z > this.ballPosition.z || this.botPosition.z < -14.5f))))
			{
				if (this.kick1Timer > 0.6f)
				{
					Kick(UnityEngine.Random.Range(7f, 9f), 0, false);
					this.kick1Timer = 0;
				}
				if ((this.botPosition.y > this.ballPosition.y))
				{
					this.heroControllerScript.inputJump = ButtonState.Pressed;
				}
			}
			else
			{
				// When the ball is nearer than the approach spot and both are close and the ball
				// is low, the bot is on the wrong side, so it strafes right at full turn speed to
				// circle around.
				if (this.ballDistance < this.targetDistance1 && this.targetDistance1 < 2f && this.ballDistanceXZ < 1.2f && this.ballPosition.y < 1f)
				{
					if (this.ballPosition.y < this.botPosition.y + 0.4f || this.botPosition.y < 1)
					{
						turnSpeed = 360f;
						this.heroControllerScript.inputHorizontal = 1;
					}
				}
			}
			this.currentTargetPoint = this.targetPoint1;
			this.currentTargetDistance = this.targetDistance1;
			moveToResult = 1;
		}
		// In kick position the bot faces the final target; otherwise it faces the approach spot.
		this.LookAtPoint(this.currentTargetPoint);
		return moveToResult;
	}

	/// <summary>
	/// LookAt is applied briefly only to read the desired yaw. The original rotation is then
	/// restored and only its y angle is replaced, moving at most turnSpeed times scaled deltaTime
	/// per call.
	/// </summary>
	public virtual void LookAtPoint(Vector3 point)
	{
		var oldRotation = GameManager.instance.players[this.playerIndex].cacheTransform.rotation;
		GameManager.instance.players[this.playerIndex].cacheTransform.LookAt(point);
		var targetY = GameManager.instance.players[this.playerIndex].cacheTransform.eulerAngles.y;
		var directionToCenter = 0;
		// Raising both angles by 360 together makes them non-negative without changing their
		// difference.
		while (this.heroControllerScript.rotationY < 0 || targetY < 0)
		{
			this.heroControllerScript.rotationY += 360;
			targetY += 360;
		}
		// The turn goes the shorter way. For example, with rotation at 350 and target at 10, diff
		// is -340, so the bot turns +1, the target is raised to 370, the rotation clamps there,
		// and the modulo gives 10.
		var diff = targetY - this.heroControllerScript.rotationY;
		if (diff > 0.01f && diff <= 180f)
		{
			directionToCenter = 1;
		}
		else
		{
			if (diff > 0.01f && diff > 180f)
			{
				directionToCenter = -1;
			}
			else
			{
				if (diff < 0.01f && diff >= -180f)
				{
					directionToCenter = -1;
				}
				else
				{
					if (diff < 0.01f && diff < -180f)
					{
						directionToCenter = 1;
					}
				}
			}
		}
		if (directionToCenter == -1 && targetY > this.heroControllerScript.rotationY)
		{
			targetY -= 360;
		}
		else
		{
			if (directionToCenter == 1 && targetY < this.heroControllerScript.rotationY)
			{
				targetY += 360;
			}
		}
		// A 0.5° dead band stops hunting, and the clamp below stops overshoot past the target.
		if (UnityEngine.Mathf.Abs(diff) > 0.5f)
		{
			this.heroControllerScript.rotationY += directionToCenter * turnSpeed * UnityEngine.Time.deltaTime;
			if (directionToCenter == 1)
			{
				if (this.heroControllerScript.rotationY > targetY)
				{
					this.heroControllerScript.rotationY = targetY;
				}
			}
			else
			{
				if (directionToCenter == -1)
				{
					if (this.heroControllerScript.rotationY < targetY)
					{
						this.heroControllerScript.rotationY = targetY;
					}
				}
			}
		}
		// C# % keeps the sign, so the value stays inside (-360, 360).
		this.heroControllerScript.rotationY = this.heroControllerScript.rotationY % 360f;
		GameManager.instance.players[this.playerIndex].cacheTransform.rotation = oldRotation;
		var targetEulerAngles = GameManager.instance.players[this.playerIndex].cacheTransform.eulerAngles;
		targetEulerAngles.y = this.heroControllerScript.rotationY;
		GameManager.instance.players[this.playerIndex].cacheTransform.eulerAngles = targetEulerAngles;
	}

	/// <summary>
	/// Values are copied toward the end, dropping the oldest, and the slot objects are reused;
	/// index 0 is always the newest, with timestamps not increasing along the array.
	/// </summary>
	public virtual void AddBallTimePosition()
	{
		var i = ballTimePositions.Length - 1;
		while (i > 0)
		{
			this.ballTimePositions[i].timestamp = this.ballTimePositions[i - 1].timestamp;
			this.ballTimePositions[i].position = this.ballTimePositions[i - 1].position;
			i--;
		}
		this.ballTimePositions[0].timestamp = UnityEngine.Time.unscaledTime;
		this.ballTimePositions[0].position = GameManager.instance.ballObjects[0].ballObjectTransform.position;
	}

	/// <summary>
	/// The scan starts from the newest entry and returns the first sample at least reflexTime old.
	/// A delay of 0 returns the newest entry; for example, a delay of 0.7 at time 10.0 returns the
	/// first sample stamped at 9.3 or earlier.
	/// </summary>
	public virtual Vector3 GetBallTimePosition(float reflexTime)
	{
		var i = 0;
		while (i < ballTimePositions.Length)
		{
			if (this.ballTimePositions[i].timestamp <= UnityEngine.Time.unscaledTime - reflexTime)
			{
				return this.ballTimePositions[i].position;
			}
			i++;
		}
		// When no sample is old enough, the oldest is used; the zero vector appears only for an
		// empty array.
		return (ballTimePositions.Length - 1 >= 0 ? this.ballTimePositions[ballTimePositions.Length - 1].position : Vector3.zero);
	}

	public virtual float TargetToCurvePower(Vector3 targetPosition)
	{
		var localTargetPosition = GameManager.instance.players[this.playerIndex].cacheTransform.InverseTransformPoint(targetPosition);
		var ballDirection = (this.ballPosition - this.botPosition).normalized;
		var targetDirection = (targetPosition - this.botPosition).normalized;
		// These are 3D directions from the bot to the ball and from the bot to the target.
		var dot = Vector3.Dot(ballDirection, targetDirection);
		var curvePower = 0f;
		if (!(UnityEngine.Mathf.Abs(1f - dot) <= 0.05f))
		{
			// The curve grows with the square of the misalignment. For example, 1 - dot = 0.1
			// gives 0.3 of the cap, and beyond about 0.18 (roughly 35°) it reaches the cap. Within
			// 0.05 there is no curve at all.
			curvePower = this.kickCurvePowerMax * (1f - dot) * (1f - dot) * 30f;
		}
		// The sign flips for a target on the bot's right, and the sign flips again when the target
		// is behind the bot.
		if (localTargetPosition.x > 0)
		{
			curvePower *= -1f;
		}
		if (curvePower > this.kickCurvePowerMax)
		{
			curvePower = this.kickCurvePowerMax;
		}
		else
		{
			if (curvePower < -this.kickCurvePowerMax)
			{
				curvePower = -this.kickCurvePowerMax;
			}
		}
		if (localTargetPosition.z < 0)
		{
			curvePower *= -1;
		}
		return curvePower;
	}

	public virtual void Main()
	{
	}
}
