/*
 * Runs zone mode and the carried-ball sports (basketball, hockey, handball) for GameManager, plus
 * colour and team-name helpers. In zone mode, each Red or Blue player is slowed while falling and
 * gets a zone locked in place once below height 2. ZoneReverseShield then pulls that player back
 * along z into the zone's rectangle, while the fixed update kicks a resting ball that lies in no
 * zone back toward the origin. For the carried-ball modes, lastTouchIndex names the holder:
 * AddBasketballLastTouch and ChangeLastTouchIndex set it, BasketballServiceUpdate clears it when
 * the holder leaves a team, and BasketballServiceFixedUpdate pins the ball to that holder.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// Acts only with authority (not a network client), outside replay playback and during Play. It
	/// applies each player's reverse shield, then launches ball 0 when it is outside every active
	/// zone and has come to rest.
	/// </summary>
	public virtual void ZonesStadiumFixedUpdate()
	{
		if ((bool)instance && !Network.isClient && !ReplayManager.instance.isPlaying && !instance.isAfterGame && !instance.isAfterGoal && instance.gameStatus == GameStatus.Play)
		{
			// Stays true only while the ball lies in no active zone.
			bool flag = true;
			int i = 0;
			while (i < players.Length)
			{
				ZoneReverseShield(i);
				if ((bool)instance.ballObjects[0].ballObject && players[i].isZoneOn)
				{
					// The rectangle spans x from -width/2 to +width/2 around 0 and z over a
					// height-sized band around zoneCenter.y, so the test uses the ball's x and z.
					Rect rect = new Rect((float)(-StaticVariables.zoneShieldRectWidth) * 0.5f, players[i].zoneCenter.y - (float)StaticVariables.zoneShieldRectHeight * 0.5f, StaticVariables.zoneShieldRectWidth, StaticVariables.zoneShieldRectHeight);
					if (rect.Contains(new Vector2(instance.ballObjects[0].ballObject.transform.position.x, instance.ballObjects[0].ballObject.transform.position.z)))
					{
						flag = false;
					}
				}
				checked
				{
					i++;
				}
			}
			if (!flag || !instance.ballObjects[0].ballObject || !instance.ballObjects[0].ballObjectRigidbody || instance.ballObjects[0].ballObjectRigidbody.isKinematic)
			{
				return;
			}
			float magnitude = instance.ballObjects[0].ballObjectRigidbody.velocity.magnitude;
			float magnitude2 = instance.ballObjects[0].ballObjectRigidbody.angularVelocity.magnitude;
			// Only a ball that is almost still is launched: speed at most 0.5, spin at most 0.8
			// and height at most 0.3.
			if (!(magnitude > 0.5f) && !(magnitude2 > 0.8f) && !(instance.ballObjects[0].ballObject.transform.position.y > 0.3f))
			{
				// Negating the position aims the horizontal push at the origin, with ±5 of noise.
				// For example, a ball at x=12, z=-8 gets vx in [-17,-7], vz in [3,13] and vy in
				// [5,10].
				instance.ballObjects[0].ballObjectRigidbody.velocity = new Vector3((0f - instance.ballObjects[0].ballObject.transform.position.x) + UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(5f, 10f), (0f - instance.ballObjects[0].ballObject.transform.position.z) + UnityEngine.Random.Range(-5f, 5f));
				instance.ballObjects[0].ballObjectRigidbody.angularVelocity = new Vector3(UnityEngine.Random.Range(1f, 2f), UnityEngine.Random.Range(1f, 2f), UnityEngine.Random.Range(1f, 2f));
				// A ball within 0.01 of the origin on both axes has x and z re-rolled from ±5
				// alone. Each component is edited on a copy because velocity is a struct property.
				if (!(Mathf.Abs(instance.ballObjects[0].ballObject.transform.position.x) > 0.01f) && !(Mathf.Abs(instance.ballObjects[0].ballObject.transform.position.z) > 0.01f))
				{
					Vector3 vector = instance.ballObjects[0].ballObjectRigidbody.velocity;
					vector.x = UnityEngine.Random.Range(-5f, 5f);
					instance.ballObjects[0].ballObjectRigidbody.velocity = vector;
					vector = instance.ballObjects[0].ballObjectRigidbody.velocity;
					vector.z = UnityEngine.Random.Range(-5f, 5f);
					instance.ballObjects[0].ballObjectRigidbody.velocity = vector;
				}
				// Enforces |vx| of at least 5 and keeps the sign, with zero counted as positive:
				// 2.3 becomes 5 and -1 becomes -5.
				if (!(Mathf.Abs(instance.ballObjects[0].ballObjectRigidbody.velocity.x) >= 5f))
				{
					if (instance.ballObjects[0].ballObjectRigidbody.velocity.x >= 0f)
					{
						Vector3 vector2 = new Vector3(5f, instance.ballObjects[0].ballObjectRigidbody.velocity.y, instance.ballObjects[0].ballObjectRigidbody.velocity.z);
						instance.ballObjects[0].ballObjectRigidbody.velocity = vector2;
					}
					else
					{
						Vector3 vector3 = new Vector3(-5f, instance.ballObjects[0].ballObjectRigidbody.velocity.y, instance.ballObjects[0].ballObjectRigidbody.velocity.z);
						instance.ballObjects[0].ballObjectRigidbody.velocity = vector3;
					}
				}
				// The same minimum of 5 applies to vy; the method ends here once vy already meets
				// it.
				if (Mathf.Abs(instance.ballObjects[0].ballObjectRigidbody.velocity.y) >= 5f)
				{
					return;
				}
				if (instance.ballObjects[0].ballObjectRigidbody.velocity.y >= 0f)
				{
					Vector3 vector4 = new Vector3(instance.ballObjects[0].ballObjectRigidbody.velocity.x, 5f, instance.ballObjects[0].ballObjectRigidbody.velocity.z);
					instance.ballObjects[0].ballObjectRigidbody.velocity = vector4;
				}
				else
				{
					Vector3 vector5 = new Vector3(instance.ballObjects[0].ballObjectRigidbody.velocity.x, -5f, instance.ballObjects[0].ballObjectRigidbody.velocity.z);
					instance.ballObjects[0].ballObjectRigidbody.velocity = vector5;
				}
			}
		}
	}

	/// <summary>
	/// Skipped on a dedicated server. The first pass locks zones for falling players and needs
	/// authority. The second pass places each player's zone marker during Play or Countdown and
	/// hides every marker in any other state.
	/// </summary>
	public virtual void ZoneStadiumUpdate()
	{
		if (GlobalManager.instance.isDedicated)
		{
			return;
		}
		if ((bool)instance)
		{
			if (instance.gameStatus == GameStatus.Play && !isAfterGoal && !isAfterGame)
			{
				int i = 0;
				checked
				{
					for (; i < players.Length; i++)
					{
						// Players already zoned, players not on Red or Blue, and players without
						// an object are left alone, as is everything on a client or during replay.
						if (!players[i].exist || !players[i].@object || (players[i].team != Team.Red && players[i].team != Team.Blue) || players[i].isZoneOn || Network.isClient || ReplayManager.instance.isPlaying)
						{
							continue;
						}
						if (players[i].@object.transform.position.y >= 2f)
						{
							// The condition means vy is at most -1.5, so descent is capped at 1.5
							// per second downward: -4 becomes -1.5, while -1 is kept.
							if ((bool)players[i].@object.GetComponent<Rigidbody>() && !(players[i].@object.GetComponent<Rigidbody>().velocity.y > -1.5f))
							{
								Vector3 velocity = players[i].@object.GetComponent<Rigidbody>().velocity;
								velocity.y = -1.5f;
								players[i].@object.GetComponent<Rigidbody>().velocity = velocity;
							}
						}
						else
						{
							// Below height 2, the zone is locked at the player's current position
							// and broadcast by SetZones.
							SetZones(i, zoneStatus: true);
						}
					}
				}
			}
			if (instance.gameStatus == GameStatus.Play || instance.gameStatus == GameStatus.Countdown)
			{
				GameObject gameObject = null;
				int i = 0;
				while (i < players.Length)
				{
					if (players[i].exist && (bool)players[i].@object)
					{
						gameObject = null;
						if (players[i].team == Team.Red)
						{
							// The marker arrays are indexed by player slot, so each must be at
							// least players.Length long.
							zoneCircleRedObjects[i].SetActive(value: true);
							zoneCircleBlueObjects[i].SetActive(value: false);
							gameObject = zoneCircleRedObjects[i];
						}
						else if (players[i].team == Team.Blue)
						{
							zoneCircleRedObjects[i].SetActive(value: false);
							zoneCircleBlueObjects[i].SetActive(value: true);
							gameObject = zoneCircleBlueObjects[i];
						}
						else
						{
							zoneCircleRedObjects[i].SetActive(value: false);
							zoneCircleBlueObjects[i].SetActive(value: false);
						}
						if ((bool)gameObject && players[i].exist)
						{
							if (players[i].isZoneOn)
							{
								// Markers always sit at x=0. They follow the locked zone centre
								// once a zone is on, and the player's own z before that.
								gameObject.transform.position = new Vector3(0f, StaticVariables.zoneCircleY, players[i].zoneCenter.y);
							}
							else
							{
								gameObject.transform.position = new Vector3(0f, StaticVariables.zoneCircleY, players[i].@object.transform.position.z);
							}
						}
						// Only the local player's marker gets the bordered texture.
						if (i == localPlayerIndex)
						{
							zoneCircleRedObjects[i].GetComponent<Renderer>().materials[0].mainTexture = zoneRectangleWhite;
							zoneCircleBlueObjects[i].GetComponent<Renderer>().materials[0].mainTexture = zoneRectangleWhite;
						}
						else
						{
							zoneCircleRedObjects[i].GetComponent<Renderer>().materials[0].mainTexture = zoneRectangleWhiteNoBorder;
							zoneCircleBlueObjects[i].GetComponent<Renderer>().materials[0].mainTexture = zoneRectangleWhiteNoBorder;
						}
					}
					else
					{
						zoneCircleRedObjects[i].SetActive(value: false);
						zoneCircleBlueObjects[i].SetActive(value: false);
					}
					checked
					{
						i++;
					}
				}
				return;
			}
			int j = 0;
			while (j < players.Length)
			{
				zoneCircleRedObjects[j].SetActive(value: false);
				zoneCircleBlueObjects[j].SetActive(value: false);
				checked
				{
					j++;
				}
			}
		}
	}

	/// <summary>
	/// A non-negative index sets one player's zone, and an index past players.Length does nothing.
	/// A negative index applies zoneStatus to every existing Red or Blue player. On a server, each
	/// path ends with an RPC so clients mirror the change.
	/// </summary>
	public virtual void SetZones(int index, bool zoneStatus)
	{
		Vector2 zero = new Vector2();
		checked
		{
			if (index >= 0)
			{
				if (index >= players.Length)
				{
					return;
				}
				zero = Vector2.zero;
				if ((bool)players[index].@object)
				{
					float x = players[index].@object.transform.position.x;
					Vector3 position = players[index].@object.transform.position;
					zero = new Vector2(x, position.z);
				}
				SetZoneAt(index, zoneStatus, zero.x, zero.y);
				if (Network.isServer)
				{
					// Sends the centre as SetZoneAt stored it, after SetZoneAt has forced x to 0.
					NetworkManager.instance.networkView2.RPC("AF", RPCMode.Others, index, zoneStatus, players[index].zoneCenter.x, players[index].zoneCenter.y);
				}
				return;
			}
			int i = 0;
			while (i < players.Length)
			{
				if (!players[i].exist)
				{
					i++;
					continue;
				}
				// Players without an object are skipped only when switching zones on, so switching
				// off still clears them, with a centre of (0,0).
				if (!players[i].@object && zoneStatus)
				{
					i++;
					continue;
				}
				if (players[i].team != Team.Red && players[i].team != Team.Blue)
				{
					i++;
					continue;
				}
				zero = Vector2.zero;
				if ((bool)players[i].@object)
				{
					float x2 = players[i].@object.transform.position.x;
					Vector3 position2 = players[i].@object.transform.position;
					zero = new Vector2(x2, position2.z);
				}
				SetZoneAt(i, zoneStatus, zero.x, zero.y);
				i++;
			}
			// Turning all zones off sends a bare "AG". Turning them on sends "AH" with the byte
			// snapshot from AllZonesToBytes.
			if (!zoneStatus)
			{
				if (Network.isServer)
				{
					NetworkManager.instance.networkView2.RPC("AG", RPCMode.Others);
				}
			}
			else if (Network.isServer)
			{
				NetworkManager.instance.networkView2.RPC("AH", RPCMode.Others, NetworkManager.instance.AllZonesToBytes());
			}
		}
	}

	/// <summary>
	/// Stores the zone state for one in-range slot and records it for replay as function 24, with
	/// the index packed as a byte. Convert.ToByte throws for an index above 255.
	/// </summary>
	public virtual void SetZoneAt(int index, bool zoneStatus, float centerX, float centerY)
	{
		// Overwrites the caller's x, so every stored and recorded zone is centred on x=0 and only
		// z varies.
		centerX = 0f;
		if (index >= 0 && index < players.Length)
		{
			players[index].isZoneOn = zoneStatus;
			players[index].zoneCenter.x = centerX;
			players[index].zoneCenter.y = centerY;
			if (ReplayManager.instance.isRecording)
			{
				CReplayFunc replayFunc = new CReplayFunc(24);
				replayFunc.@params.Add(Convert.ToByte(index));
				replayFunc.@params.Add(zoneStatus);
				replayFunc.@params.Add(centerX);
				replayFunc.@params.Add(centerY);
				ReplayManager.instance.AddReplayFunc(replayFunc);
			}
		}
	}

	/// <summary>
	/// Moves a zoned Red or Blue player back toward the zone band when the player stands outside
	/// the zone rectangle. Only the z position is changed.
	/// </summary>
	public virtual void ZoneReverseShield(int playerIndex)
	{
		if (playerIndex < 0 || !players[playerIndex].exist || !players[playerIndex].@object || (players[playerIndex].team != Team.Red && players[playerIndex].team != Team.Blue) || !players[playerIndex].isZoneOn)
		{
			return;
		}
		Vector2 zoneCenter = players[playerIndex].zoneCenter;
		float zDistance = Mathf.Abs(players[playerIndex].@object.transform.position.z - zoneCenter.y);
		Rect rect = new Rect((float)(-StaticVariables.zoneShieldRectWidth) * 0.5f, zoneCenter.y - (float)StaticVariables.zoneShieldRectHeight * 0.5f, StaticVariables.zoneShieldRectWidth, StaticVariables.zoneShieldRectHeight);
		if (!rect.Contains(new Vector2(players[playerIndex].@object.transform.position.x, players[playerIndex].@object.transform.position.z)))
		{
			Vector3 vector = new Vector3(zoneCenter.x, 0f, zoneCenter.y) - new Vector3(players[playerIndex].@object.transform.position.x, 0f, players[playerIndex].@object.transform.position.z);
			// The step grows with the z overshoot past the band edge. For example, with a band
			// height of 10, centre z 0 and the player at x=0, z=8, the overshoot is 3 and the
			// direction is (0,0,-1). If normalFixedDeltaTime is 1/60, the factor 60·dt is 1 and
			// the player moves exactly back to z=5.
			Vector3 vector2 = vector.normalized * (zDistance - (float)StaticVariables.zoneShieldRectHeight * 0.5f) * 60f * PredictionManager.instance.normalFixedDeltaTime;
			float z = players[playerIndex].@object.transform.position.z + vector2.z;
			Vector3 position = players[playerIndex].@object.transform.position;
			float z2 = z;
			position.z = z2;
			players[playerIndex].@object.transform.position = position;
		}
	}

	/// <summary>
	/// Converts one hex digit in either case to 0–15 and returns -1 for any other character. For
	/// example, 'C' gives 67 - 65 + 10 = 12, and 'g' gives -1.
	/// </summary>
	public virtual int HexToNumber(char hex)
	{
		checked
		{
			char value = hex;
			int result = 10;
			return (hex >= '0' && hex <= '9') ? (unchecked((int)Convert.ToDecimal(Convert.ToByte(value)) - (int)"0"[0])) : ((hex >= 'A' && hex <= 'F') ? (unchecked((int)Convert.ToDecimal(Convert.ToByte(value)) - (int)"A"[0]) + result) : ((hex < 'a' || hex > 'f') ? (-1) : (unchecked((int)Convert.ToDecimal(Convert.ToByte(value)) - (int)"a"[0]) + result)));
		}
	}

	/// <summary>
	/// Always builds a fresh set instead of reusing the shared cache.
	/// </summary>
	public virtual CShirtColorSet ColorToCShirtColorSet(Color color)
	{
		return ColorToCShirtColorSet(color, false);
	}

	/// <summary>
	/// Builds low, middle and high shades from one colour. With useCache, the shared
	/// shirtcolorSetTmpCache is filled and returned, so the next cached call overwrites it.
	/// </summary>
	public virtual CShirtColorSet ColorToCShirtColorSet(Color color, bool useCache)
	{
		CShirtColorSet cShirtColorSet = ((!useCache) ? new CShirtColorSet() : shirtcolorSetTmpCache);
		float maxChannel = 0f;
		float scale = 1f;
		if (!(color.r <= maxChannel))
		{
			maxChannel = color.r;
		}
		if (!(color.g <= maxChannel))
		{
			maxChannel = color.g;
		}
		if (!(color.b <= maxChannel))
		{
			maxChannel = color.b;
		}
		// Pure black is turned into a grey at the lower bound, so the scaling below never divides
		// by a zero maximum.
		if (color.r == 0f && color.g == 0f && color.b == 0f)
		{
			color.r = 0.16470589f;
			color.g = 0.16470589f;
			color.b = 0.16470589f;
			maxChannel = 0.16470589f;
		}
		// Rescales the colour so its brightest channel lies in [0.1647, 0.8314]. For example, a
		// maximum of 0.1 gives scale 0.607, and dividing lifts the maximum to 0.1647. Division
		// also scales alpha, which is reset to 1 at the end.
		if (!(maxChannel >= 0.16470589f))
		{
			scale = maxChannel / 0.16470589f;
			color /= scale;
			maxChannel = 0.16470589f;
		}
		else if (!(maxChannel <= 0.83137256f))
		{
			scale = maxChannel / 0.83137256f;
			color /= scale;
			maxChannel = 0.83137256f;
		}
		cShirtColorSet.middleColor = color;
		// The low shade lowers the brightest channel by 0.1647 and the high shade raises it by
		// 0.1686, scaling the other channels in proportion. The clamp above keeps the low shade at
		// or above 0 and the high shade at or under 1. For example, (0.5, 0.25, 0) gives low
		// (0.335, 0.168, 0) and high (0.669, 0.334, 0).
		scale = (maxChannel - 0.16470589f) / maxChannel;
		cShirtColorSet.lowColor = cShirtColorSet.middleColor * scale;
		scale = (maxChannel + 0.16862746f) / maxChannel;
		cShirtColorSet.highColor = cShirtColorSet.middleColor * scale;
		cShirtColorSet.lowColor.a = 1f;
		cShirtColorSet.middleColor.a = 1f;
		cShirtColorSet.highColor.a = 1f;
		return cShirtColorSet;
	}

	/// <summary>
	/// Greys, where all three channels are equal, come back unchanged. Any other colour gets 0.15
	/// added to r, g and b, each clamped to 1, and alpha is left as it is.
	/// </summary>
	public virtual Color BrightColor(Color color)
	{
		float brighten = 0.15f;
		if (color.r == color.g && color.r == color.b)
		{
			return color;
		}
		color.r = color.r + brighten;
		color.g = color.g + brighten;
		color.b = color.b + brighten;
		if (!(color.r <= 1f))
		{
			color.r = 1f;
		}
		if (!(color.g <= 1f))
		{
			color.g = 1f;
		}
		if (!(color.b <= 1f))
		{
			color.b = 1f;
		}
		return color;
	}

	/// <summary>
	/// A coroutine, so it must be run with StartCoroutine. After 4 seconds, if stats status is 1
	/// and stat players exist, it announces the player at bestRanking[0], as "Winner" in racing and
	/// as "Man of the Match" otherwise.
	/// </summary>
	public virtual System.Collections.IEnumerator AddToChatManOfTheMatch()
	{
		yield return new WaitForSeconds(4f);
		if (StatsManager.instance.status == 1 && StatsManager.instance.statPlayers.length > 0 && StatsManager.instance.statPlayers.length > 0)
		{
			CStatPlayer player = StatsManager.instance.statPlayers[StatsManager.instance.bestRanking[0]] as CStatPlayer;
			if (isRacing)
			{
				AddCommandToChatAtServer("^7Winner:^0 " + player.nick);
			}
			else
			{
				AddCommandToChatAtServer("^7Man of the Match:^0 " + player.nick);
			}
		}
	}

	public virtual void LoadAnnouncementOnServer(bool firstTime)
	{
	}

	/// <summary>
	/// Used in basketball, hockey and handball. Outside replay playback, a valid holder with a
	/// cached rigidbody makes the ball follow that holder with no velocity or spin. When there is
	/// no holder, the constraints are released. The ball is also shielded while it waits at the
	/// centre.
	/// </summary>
	public virtual void BasketballServiceFixedUpdate(bool updateTransform)
	{
		if (isBasketball || isHockey || isHandball)
		{
			if (!ReplayManager.instance.isPlaying)
			{
				if (lastTouchIndex >= 0 && players[lastTouchIndex].exist && (players[lastTouchIndex].team == Team.Blue || players[lastTouchIndex].team == Team.Red) && (bool)ballObjects[0].ballObject)
				{
					Rigidbody cacheRigidbody = players[lastTouchIndex].cacheRigidbody;
					if ((bool)cacheRigidbody)
					{
						// Zeroing both velocities each step stops physics from carrying the ball
						// away from the holder.
						ballObjects[0].ballObjectRigidbody.velocity = Vector3.zero;
						ballObjects[0].ballObjectRigidbody.angularVelocity = Vector3.zero;
						if (isBasketball)
						{
							// updateTransform chooses whether the ball is moved through its
							// Transform at once or through its Rigidbody, which the physics engine
							// applies.
							if (updateTransform)
							{
								// TransformDirection turns the local 0.5 forward offset into world
								// space, so the ball sits in front of the player's facing, 0.75
								// above the body. Only the yaw is copied from the holder, and the
								// ball keeps its own pitch and roll.
								ballObjects[0].ballObjectTransform.position = cacheRigidbody.position + new Vector3(0f, 0.75f, 0f) + players[lastTouchIndex].@object.transform.TransformDirection(new Vector3(0f, 0f, 0.5f));
								float y = cacheRigidbody.rotation.eulerAngles.y;
								Quaternion rotation = ballObjects[0].ballObjectTransform.rotation;
								Vector3 eulerAngles = rotation.eulerAngles;
								float y2 = y;
								eulerAngles.y = y2;
								rotation.eulerAngles = eulerAngles;
								ballObjects[0].ballObjectTransform.rotation = rotation;
							}
							else
							{
								ballObjects[0].ballObjectRigidbody.position = cacheRigidbody.position + new Vector3(0f, 0.75f, 0f) + players[lastTouchIndex].@object.transform.TransformDirection(new Vector3(0f, 0f, 0.5f));
								float y3 = cacheRigidbody.rotation.eulerAngles.y;
								Quaternion rotation2 = ballObjects[0].ballObjectRigidbody.rotation;
								Vector3 eulerAngles2 = rotation2.eulerAngles;
								float y4 = y3;
								eulerAngles2.y = y4;
								rotation2.eulerAngles = eulerAngles2;
								ballObjects[0].ballObjectRigidbody.rotation = rotation2;
							}
						}
						else if (isHockey)
						{
							if (updateTransform)
							{
								// Hockey uses the configured stick offset: its y is applied as
								// world height and its x and z in the player's local frame.
								ballObjects[0].ballObjectTransform.position = cacheRigidbody.position + new Vector3(0f, StaticVariables.hockeyPuckStickPosition.y, 0f) + players[lastTouchIndex].@object.transform.TransformDirection(new Vector3(StaticVariables.hockeyPuckStickPosition.x, 0f, StaticVariables.hockeyPuckStickPosition.z));
								float y5 = cacheRigidbody.rotation.eulerAngles.y;
								Quaternion rotation3 = ballObjects[0].ballObjectTransform.rotation;
								Vector3 eulerAngles3 = rotation3.eulerAngles;
								float y6 = y5;
								eulerAngles3.y = y6;
								rotation3.eulerAngles = eulerAngles3;
								ballObjects[0].ballObjectTransform.rotation = rotation3;
							}
							else
							{
								ballObjects[0].ballObjectRigidbody.position = cacheRigidbody.position + new Vector3(0f, StaticVariables.hockeyPuckStickPosition.y, 0f) + players[lastTouchIndex].@object.transform.TransformDirection(new Vector3(StaticVariables.hockeyPuckStickPosition.x, 0f, StaticVariables.hockeyPuckStickPosition.z));
								float y7 = cacheRigidbody.rotation.eulerAngles.y;
								Quaternion rotation4 = ballObjects[0].ballObjectRigidbody.rotation;
								Vector3 eulerAngles4 = rotation4.eulerAngles;
								float y8 = y7;
								eulerAngles4.y = y8;
								rotation4.eulerAngles = eulerAngles4;
								ballObjects[0].ballObjectRigidbody.rotation = rotation4;
							}
						}
						else if (isHandball)
						{
							if (updateTransform)
							{
								ballObjects[0].ballObjectTransform.position = cacheRigidbody.position + new Vector3(0f, 0.6f, 0f) + players[lastTouchIndex].@object.transform.TransformDirection(new Vector3(0f, 0f, 0.5f));
								float y9 = cacheRigidbody.rotation.eulerAngles.y;
								Quaternion rotation5 = ballObjects[0].ballObjectTransform.rotation;
								Vector3 eulerAngles5 = rotation5.eulerAngles;
								float y10 = y9;
								eulerAngles5.y = y10;
								rotation5.eulerAngles = eulerAngles5;
								ballObjects[0].ballObjectTransform.rotation = rotation5;
							}
							else
							{
								ballObjects[0].ballObjectRigidbody.position = cacheRigidbody.position + new Vector3(0f, 0.6f, 0f) + players[lastTouchIndex].@object.transform.TransformDirection(new Vector3(0f, 0f, 0.5f));
								float y11 = cacheRigidbody.rotation.eulerAngles.y;
								Quaternion rotation6 = ballObjects[0].ballObjectRigidbody.rotation;
								Vector3 eulerAngles6 = rotation6.eulerAngles;
								float y12 = y11;
								eulerAngles6.y = y12;
								rotation6.eulerAngles = eulerAngles6;
								ballObjects[0].ballObjectRigidbody.rotation = rotation6;
							}
						}
						// Rotation is frozen while held, and the held position is kept in
						// lastBallHeroPosition.
						ballObjects[0].ballObjectRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
						instance.lastBallHeroPosition = ballObjects[0].ballObjectTransform.position;
					}
				}
				else if ((bool)ballObjects[0].ballObject)
				{
					if (isHockey)
					{
						// With no holder, a hockey puck may rotate only around y, while other
						// balls are fully free.
						ballObjects[0].ballObjectRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
					}
					else
					{
						ballObjects[0].ballObjectRigidbody.constraints = RigidbodyConstraints.None;
					}
				}
			}
			if ((bool)ballObjects[0].ballObject && isAtCenter && gameStatus == GameStatus.Play && !(time <= 0f))
			{
				if (isBasketball)
				{
					// Uses 6 for basketball and 3 for the others. The shield's team is Blue after
					// a Red goal and Red otherwise.
					Shield(ballObjects[0].ballObject.transform.position, 6f, (!lastGoalRed) ? Team.Red : Team.Blue);
				}
				else
				{
					Shield(ballObjects[0].ballObject.transform.position, 3f, (!lastGoalRed) ? Team.Red : Team.Blue);
				}
			}
		}
	}

	/// <summary>
	/// Drops a holder who no longer exists or is no longer on Red or Blue. With authority, it also
	/// runs the after-goal label timer, where a negative value means the timer is idle.
	/// </summary>
	public virtual void BasketballServiceUpdate()
	{
		if (isBasketball || isHockey || isHandball)
		{
			if (!ReplayManager.instance.isPlaying)
			{
				if ((lastTouchIndex < 0 || !players[lastTouchIndex].exist || (players[lastTouchIndex].team != Team.Blue && players[lastTouchIndex].team != Team.Red)) && lastTouchIndex >= 0)
				{
					ChangeLastTouchIndex(-1);
				}
			}
			if (Network.isClient || !(afterGoalShowLabelsTimer >= 0f))
			{
				return;
			}
			// Unscaled time keeps the label period independent of Time.timeScale. The helper
			// mirrors scorerName until afterGoalShowLabelsTime passes, then it is cleared and the
			// timer is disabled.
			afterGoalShowLabelsTimer += Time.unscaledDeltaTime;
			if (!(afterGoalShowLabelsTimer >= StaticVariables.afterGoalShowLabelsTime))
			{
				scorerNameHelper = instance.scorerName;
				return;
			}
			afterGoalShowLabelsTimer = -1f;
			scorerNameHelper = string.Empty;
		}
	}

	/// <summary>
	/// Negative indices are ignored. A touch takes possession when it comes from a player other
	/// than the previous holder, or from that same player once prevLastTouchTime has reached 0.5.
	/// With authority and outside replay, the first touch also moves isBallEnded from 0 to 1.
	/// </summary>
	public virtual void AddBasketballLastTouch(int index)
	{
		checked
		{
			if (isBasketball || isHockey || isHandball)
			{
				if (index < 0)
				{
					return;
				}
				if (prevLastTouchIndex != index || (prevLastTouchIndex == index && !(prevLastTouchTime < 0.5f)))
				{
					if (isBasketball || isHockey || isHandball)
					{
						ChangeLastTouchIndex(index);
						ballCatched = true;
					}
				}
				if (!Network.isClient && !ReplayManager.instance.isPlaying && instance.isBallEnded == 0)
				{
					instance.isBallEnded = 1;
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when the holder is unchanged.
	/// </summary>
	public virtual void ChangeLastTouchIndex(int index)
	{
		if (index == lastTouchIndex)
		{
			return;
		}
		checked
		{
			// The first real touch at the centre ends the centre state: it hides the blocker,
			// syncs score and time, and clears the scorer.
			if (isAtCenter && index >= 0)
			{
				isAtCenter = false;
				if ((bool)blocker)
				{
					blocker.SetActiveRecursively(state: false);
				}
				SyncScores();
				SyncTime();
				scorerIndex = -1;
			}
			// prevLastTouchExistingIndex keeps the last non-negative holder, while
			// prevLastTouchIndex may be -1.
			if (lastTouchIndex >= 0)
			{
				prevLastTouchExistingIndex = lastTouchIndex;
			}
			prevLastTouchIndex = lastTouchIndex;
			lastTouchIndex = index;
			prevLastTouchTime = 0f;
			isFloorLast = false;
			timeInTheField = 0f;
			// Handball foul for regaining the ball: player 3 holds it, releases it (last -1,
			// previous existing 3), then touches it again (previous -1, last 3). The second
			// argument is true when the toucher is not Red.
			if (instance.isHandball && !isAfterGoal && !isAfterGame && !isAtCenter && instance.realStadiumState == RealStadiumState.NormalPlay && lastTouchIndex >= 0 && prevLastTouchIndex == -1 && lastTouchIndex == prevLastTouchExistingIndex)
			{
				instance.SetHandballFoul(instance.ballObjects[0].ballObjectTransform.position, instance.players[index].team != Team.Red);
			}
		}
	}

	/// <summary>
	/// Returns a per-team cached object, the red cache for Red and the blue cache for anything
	/// else, so each call overwrites the last result. The shared tag is used when every member is
	/// logged in and all tags match. Otherwise the result is "^1RED" or "^3BLUE" with isRealTag
	/// false.
	/// </summary>
	public virtual TeamNameInfo FindTeamName(Team team)
	{
		TeamNameInfo teamNameInfo = ((team != Team.Red) ? blueNameInfoCache : redNameInfoCache);
		teamNameInfo.name = string.Empty;
		teamNameInfo.isRealTag = false;
		if (team != Team.Red && team != Team.Blue)
		{
			teamNameInfo.name = string.Empty;
			teamNameInfo.isRealTag = false;
			return teamNameInfo;
		}
		checked
		{
			// Scans up to maxPlayersMax slots, so players must have at least that many entries.
			for (int i = 0; i < StaticVariables.maxPlayersMax; i++)
			{
				if (!players[i].exist || players[i].team != team)
				{
					continue;
				}
				if (players[i].basPlayer.loginStatus != LoginStatus.Logged)
				{
					teamNameInfo.name = ((team != Team.Red) ? "^3BLUE" : "^1RED");
					teamNameInfo.isRealTag = false;
					return teamNameInfo;
				}
				if (!(players[i].basPlayer.currentTagColors != string.Empty))
				{
					teamNameInfo.name = ((team != Team.Red) ? "^3BLUE" : "^1RED");
					teamNameInfo.isRealTag = false;
					return teamNameInfo;
				}
				if (teamNameInfo.name == string.Empty)
				{
					teamNameInfo.name = players[i].basPlayer.currentTagColors;
					teamNameInfo.isRealTag = true;
				}
				else if (StaticVariables.ColorsToHTML(players[i].basPlayer.currentTagColors, true).ToLower() != StaticVariables.ColorsToHTML(teamNameInfo.name, true).ToLower())
				{
					teamNameInfo.name = ((team != Team.Red) ? "^3BLUE" : "^1RED");
					teamNameInfo.isRealTag = false;
					return teamNameInfo;
				}
			}
			// A team with no members also falls back to the default name.
			if (teamNameInfo.name == string.Empty)
			{
				teamNameInfo.name = ((team != Team.Red) ? "^3BLUE" : "^1RED");
				teamNameInfo.isRealTag = false;
			}
			return teamNameInfo;
		}
	}
}
