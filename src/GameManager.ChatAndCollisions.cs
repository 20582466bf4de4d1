/*
 * Runs the in-game chat overlay, the per-frame collision pass for players and balls, the
 * kick-reach test and the goal and column transparency switch for GameManager. Chat lines are
 * stored in the fixed gameChatLines array as a queue packed from index 0: AddGameChatLine appends,
 * GameChatOutputService ages and drops lines, and GameChatOutputGUI draws them. CollisionService
 * first resets PredictionManager's per-ball toucher indices to -1. Then, for each Red or Blue
 * player, it tests every ball and every higher-indexed player, and sets jump permission, touch
 * records and push-apart positions. Team changes, touch stats, last-touch names, leaving the
 * center and racing knocks run only when this peer is not a network client and no replay is
 * playing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityScript.Lang;

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// Puts the new line in the first empty slot. If every slot is full, all lines shift down one,
	/// the oldest at index 0 is dropped, and the new line takes the last slot. Example with three
	/// slots holding A, B, C: adding D leaves B, C, D. The new line starts with timer 0. An empty
	/// array ignores the call.
	/// </summary>
	public virtual void AddGameChatLine(string str)
	{
		for (int i = 0; i < gameChatLines.Length; i++)
			if (gameChatLines[i].str == string.Empty || (i == gameChatLines.Length - 1))
			{
				// Reaching the last slot while it still holds text means the queue is full, so
				// room is made before writing.
				if ((gameChatLines[i].str != string.Empty) && (i == gameChatLines.Length - 1))
				{
					for (int j = 0; j < gameChatLines.Length - 1; j++)
					{
						gameChatLines[j].str = gameChatLines[j + 1].str;
						gameChatLines[j].timer = gameChatLines[j + 1].timer;
						// The last slot is cleared once it has been copied down, and the write
						// below then fills it.
						if (j == gameChatLines.Length - 2)
						{
							gameChatLines[j + 1].str = string.Empty;
							gameChatLines[j + 1].timer = 0;
						}
					}
				}
				gameChatLines[i].str = str;
				gameChatLines[i].timer = 0;
				// Stops after the first write so the line is stored only once.
				break;
			}
	}

	/// <summary>
	/// Ages each non-empty line by StaticVariables.UnscaledDeltaTimeOrPause. A line whose timer
	/// reaches StaticVariables.gameChatVisibleTime is cleared, and later lines shift down so the
	/// queue stays packed from index 0.
	/// </summary>
	public virtual void GameChatOutputService()
	{
		for (int i = 0; i < gameChatLines.Length; i++)
		{
			if (gameChatLines[i].str != string.Empty)
				gameChatLines[i].timer += StaticVariables.UnscaledDeltaTimeOrPause();
			if (gameChatLines[i].timer >= StaticVariables.gameChatVisibleTime)
			{
				gameChatLines[i].str = string.Empty;
				gameChatLines[i].timer = 0;
				// Later lines move down one and keep their own timers. The line moved into slot i
				// is not aged again until the next call, because the loop goes on to i + 1.
				for (int j = i; j < gameChatLines.Length - 1; j++)
				{
					gameChatLines[j].str = gameChatLines[j + 1].str;
					gameChatLines[j].timer = gameChatLines[j + 1].timer;
					if (j == gameChatLines.Length - 2)
					{
						gameChatLines[j + 1].str = string.Empty;
						gameChatLines[j + 1].timer = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws nothing while the menu is open, stats are shown, or every line is empty.
	/// </summary>
	public virtual void GameChatOutputGUI(Rect rect)
	{
		if ((isMenuOpened) || (StatsManager.instance.showStats != 0))
			return;
		bool noMessagesExist = true;
		for (int i = 0; i < gameChatLines.Length; i++)
			if (gameChatLines[i].str != string.Empty)
			{
				noMessagesExist = false;
				break;
			}
		if (noMessagesExist)
			return;

		// The lines are drawn twice: first in the black style, one pixel right and down, then in
		// the white style at the plain position. IMGUI draws in call order, so the black pass sits
		// behind the white text as a shadow. Both areas are inset 4 pixels on each side. The first
		// ColorsToHTML flag is true only for the black pass.
		GUILayout.BeginArea(new Rect(rect.x + 4 + 1, rect.y + 1, rect.width - 8, rect.height));
		for (int i = 0; i < gameChatLines.Length; i++)
			if (gameChatLines[i].str != string.Empty)
				GUILayout.Label(StaticVariables.ColorsToHTML(gameChatLines[i].str, true, true, true), "GameChatOutputBlack");
		GUILayout.EndArea();
		
		GUILayout.BeginArea(new Rect(rect.x + 4, rect.y, rect.width - 8, rect.height));
		for (int i = 0; i < gameChatLines.Length; i++)
			if (gameChatLines[i].str != string.Empty)
				GUILayout.Label(StaticVariables.ColorsToHTML(gameChatLines[i].str, false, true, true), "GameChatOutputWhite");
		GUILayout.EndArea();
	}

	/// <summary>
	/// The nick keeps its markup only when the player is found, has proLevel above 0 and, if
	/// checkLogged is set, is logged in. Every other nick, including one FindPlayerByNick does not
	/// find (index below 0), goes through StaticVariables.RemoveBlackColor first. The message is
	/// appended directly after the nick, with no separator added.
	/// </summary>
	public virtual void AddCommandToChatAtServerHelper(string nick, string message, bool checkLogged)
	{
		int playerIndex = FindPlayerByNick(nick);
		bool yellowNick = false;
		if (playerIndex >= 0)
			if ((!checkLogged) || (players[playerIndex].basPlayer.loginStatus == LoginStatus.Logged))
				if (players[playerIndex].basPlayer.proLevel > 0)
					yellowNick = true;
		if (!yellowNick)
			nick = StaticVariables.RemoveBlackColor(nick);
		AddCommandToChatAtServer(nick + message);
	}

	/// <summary>
	/// Adds the message to the local chat. Only on the server is it also sent to all other peers,
	/// through RPC "R" with the same first three arguments. On a client or offline, only the local
	/// chat gets it.
	/// </summary>
	public virtual void AddCommandToChatAtServer(string message)
	{
		AddToChat(message, string.Empty, false, false, true);
		if (Network.isServer)
			NetworkManager.instance.networkView2.RPC("R", RPCMode.Others, message, string.Empty, false);
	}

	/// <summary>
	/// Empties the chat text and resets both the scroll limit and the scroll position to zero.
	/// </summary>
	public virtual void ClearChat()
	{
		menuGameComponent.SetTextAreaString(string.Empty);
		menuGameComponent.chatScrollMax = 0;
		menuGameComponent.chatScroll = Vector2.zero;
	}

	public virtual void CollisionService()
	{
		bool overlap = false;
		Vector3 position = Vector3.zero;
		float yVelocity = 0;
		Vector3 playerCenter = Vector3.zero;
		float distanceSquared = 0;
		Vector3 pos2 = Vector3.zero;
		Vector3 collisionNormal = Vector3.zero;
		float totalSpeed = 0;
		// A ball that no player overlaps this pass keeps -1. When several players overlap one
		// ball, the highest player index is written last and wins.
		for (int i = 0; i < StaticVariables.ballObjectsMax; i++)
			PredictionManager.instance.ballCollisionPlayerIndex[i] = -1;
		for (int p1 = 0; p1 < StaticVariables.maxPlayersMax; p1++)
			if (players[p1].exist)
				if ((players[p1].team == Team.Red) || (players[p1].team == Team.Blue))
				{
					position = players[p1].cacheRigidbody.position;
					playerCenter = position + playerBoundsCenter;
					// A player whose bounds bottom is below floorY counts as grounded and may
					// jump. Otherwise the vertical velocity is read for the standing-on-ball check
					// below.
					if (!(playerCenter.y - playerBoundsSize.y * 0.5f >= floorY))
					{
						players[p1].heroControllerComponent.canJump = true;
						players[p1].canJump = true;
					}
					else
						yVelocity = players[p1].cacheRigidbody.velocity.y;
					
					//Player - Ball Collisons
					for (int b = 0; b < instance.currentBallsCount; b++)
					{
						pos2 = ballObjects[b].ballObjectRigidbody.position;
						overlap = false;
						// Overlap is a cylinder test: a box check on each axis, then a horizontal
						// circle check with radius ballRadius + playerRadius, and the ball must be
						// active. Hockey uses ballHalfHeight for vertical reach, while other modes
						// use ballRadius.
						if (isHockey)
						{
							if (((pos2.z > position.z) && (pos2.z - position.z < ballRadius + playerRadius)) || ((pos2.z <= position.z) && (position.z - pos2.z < ballRadius + playerRadius)))
								if (((pos2.x > position.x) && (pos2.x - position.x < ballRadius + playerRadius)) || ((pos2.x <= position.x) && (position.x - pos2.x < ballRadius + playerRadius)))
									if (((pos2.y > playerCenter.y) && (pos2.y - playerCenter.y < ballHalfHeight + playerBoundsSize.y * 0.5f)) || ((pos2.y <= playerCenter.y) && (playerCenter.y - pos2.y < ballHalfHeight + playerBoundsSize.y * 0.5f)))
									{
										distanceSquared = (pos2.x - position.x) * (pos2.x - position.x) + (pos2.z - position.z) * (pos2.z - position.z);
										if (((distanceSquared <= (ballRadius + playerRadius) * (ballRadius + playerRadius))) && (ballObjects[b].ballObject.activeSelf))
											overlap = true;
									}
						}
						else
						{
							if (((pos2.z > position.z) && (pos2.z - position.z < ballRadius + playerRadius)) || ((pos2.z <= position.z) && (position.z - pos2.z < ballRadius + playerRadius)))
								if (((pos2.x > position.x) && (pos2.x - position.x < ballRadius + playerRadius)) || ((pos2.x <= position.x) && (position.x - pos2.x < ballRadius + playerRadius)))
									if (((pos2.y > playerCenter.y) && (pos2.y - playerCenter.y < ballRadius + playerBoundsSize.y * 0.5f)) || ((pos2.y <= playerCenter.y) && (playerCenter.y - pos2.y < ballRadius + playerBoundsSize.y * 0.5f)))
									{
										distanceSquared = (pos2.x - position.x) * (pos2.x - position.x) + (pos2.z - position.z) * (pos2.z - position.z);
										if (((distanceSquared <= (ballRadius + playerRadius) * (ballRadius + playerRadius))) && (ballObjects[b].ballObject.activeSelf))
										{
											// A ball whose center lies more than 0.2 below the
											// player's bottom, while the player is not rising,
											// means the player rests on it, so jumping is allowed.
											if ((pos2.y + 0.2f < playerCenter.y - playerBoundsSize.y * 0.5f) && (yVelocity < 0.001f))
											{	
												players[p1].heroControllerComponent.canJump = true;
												players[p1].canJump = true;
											}
											overlap = true;
											// In royale during play, with no replay and not after
											// the game, a touch sends the player to spectators.
											// The server tells peers through RPC "O" with p1 and
											// 2. The continue skips the rest of this ball, so the
											// touch is not recorded.
											if (isRoyale)
											{
												if (!Network.isClient)
												{
													if (!ReplayManager.instance.isPlaying)
													{
														if (gameStatus == GameStatus.Play)
														{
														    if (!isAfterGame)
															{
																instance.ChangeTeamAt(p1, Team.Spec);
																if (Network.isServer)
																	NetworkManager.instance.networkView2.RPC("O", RPCMode.Others, p1, 2);
																continue;
															}
														}
													}
												}
											}
										}
									}
						}
						if ((isUrbanBeta) && (!fastMode))
						{
							// The 3D distance from the player position to the ball center, minus
							// both radii, gives the surface gap.
							float distanceSquared_ = (pos2.x - position.x) * (pos2.x - position.x) + (pos2.y - position.y) * (pos2.y - position.y) + (pos2.z - position.z) * (pos2.z - position.z);
							float dist = Mathf.Sqrt(distanceSquared_) - (ballRadius + playerRadius);
							float dMax = 1.5f;
							float minSlowDown = 0.8585f;
							// The factor resets on the first ball, so it ends as the smallest
							// value over all balls in this pass.
							if (b == 0)
								players[p1].heroControllerComponent.closeBallSlowDownFactor = 1;
							if (!(dist > dMax))
							{
								float yDist = position.y - pos2.y;
								// A gap above 0.05, with the ball no more than 0.25 above the
								// player position, is widened by 0.5 and capped at dMax. Example:
								// a gap of 0.3 with the ball level becomes 0.8.
								if ((!(dist <= 0.05f)) && (!(yDist <= -0.25f)))
								{
									dist += 0.5f;
									if (!(dist <= dMax))
										dist = dMax;
								}
								// The factor falls 0.1 per unit of gap below dMax, and it is
								// floored at 0.8585. Example: a gap of 0.8 gives 1 - 0.7 * 0.1 =
								// 0.93. A gap of 0 gives 0.85, which is raised to 0.8585. A gap of
								// dMax gives 1.
								float slowDownFactor = 1 - (dMax - dist) * 0.1f;
								if (!(slowDownFactor >= minSlowDown))
									slowDownFactor = minSlowDown;
								if (!(slowDownFactor >= players[p1].heroControllerComponent.closeBallSlowDownFactor))
									players[p1].heroControllerComponent.closeBallSlowDownFactor = slowDownFactor;
							}
						}
						else
							players[p1].heroControllerComponent.closeBallSlowDownFactor = 1;
						if (overlap)
						{
							// Records this player as the ball's toucher for PredictionManager.
							PredictionManager.instance.ballCollisionPlayerIndex[b] = p1;
							if (!Network.isClient)
								if (!ReplayManager.instance.isPlaying)
								{
									if (players[p1].team == Team.Red)
										lastTouchPlayerRedName = instance.players[p1].nick;
									else if (players[p1].team == Team.Blue)
										lastTouchPlayerBlueName = instance.players[p1].nick;
									// The first touch after a kickoff ends the center state: it
									// hides the blocker, syncs scores and time, and resets
									// scorerIndex to -1.
									if (isAtCenter)
									{
										isAtCenter = false;
										if (blocker)
											blocker.SetActiveRecursively(false);
										SyncScores();
										SyncTime();
										scorerIndex = -1;
									}
								}
							if (!ReplayManager.instance.isPlaying)
								if ((players[p1].team == Team.Red) || (players[p1].team == Team.Blue))
								{
									if (!Network.isClient)
										StatsManager.instance.AddBallTouchPlayerIndex(p1, true);
									// Runs on the server or offline. On a client it runs only with
									// a local non-spectator player and, when prediction is on,
									// only once the prediction counter is above 0.
									if ((!Network.isClient) || (( (instance.localPlayer != null) && (instance.localPlayer.team != Team.Spec) )))
										if ((!Network.isClient) || (!PredictionManager.instance.usePrediction) || (PredictionManager.instance.counter > 0))
											instance.AddBasketballLastTouch(p1);
								}
						}
					}
					
					//Player - Player Collisions
					for (int p2 = p1 + 1; p2 < StaticVariables.maxPlayersMax; p2++)
					{
						// Stops scanning pairs once p1 no longer exists.
						if (!players[p1].exist)
							break;
						if (players[p2].exist)
							if ((players[p2].team == Team.Red) || (players[p2].team == Team.Blue))
							{
								pos2 = players[p2].cacheRigidbody.position;
								Vector3 playerCenter2 = pos2 + playerBoundsCenter;
								// Horizontal box margin is 2 * playerRadius + 0.04 and vertical
								// reach is a full player height. The circle check below then uses
								// 2 * playerRadius + 0.02.
								if (((pos2.z > position.z) && (pos2.z - position.z < playerRadius + playerRadius + 0.04f)) || ((pos2.z <= position.z) && (position.z - pos2.z < playerRadius + playerRadius + 0.04f)))
									if (((pos2.x > position.x) && (pos2.x - position.x < playerRadius + playerRadius + 0.04f)) || ((pos2.x <= position.x) && (position.x - pos2.x < playerRadius + playerRadius + 0.04f)))
										if (((playerCenter2.y > playerCenter.y) && (playerCenter2.y - playerCenter.y < playerBoundsSize.y)) || ((playerCenter2.y <= playerCenter.y) && (playerCenter.y - playerCenter2.y < playerBoundsSize.y)))
										{
											distanceSquared = (pos2.x - position.x) * (pos2.x - position.x) + (pos2.z - position.z) * (pos2.z - position.z);
											if (distanceSquared <= (playerRadius + playerRadius + 0.02f) * (playerRadius + playerRadius + 0.02f))
											{
												// p1's bottom at or above p2's top minus 0.03 means
												// p1 stands on p2. p1 may jump if p2's y is below
												// jumpAllowedFromPlayerY, the teams differ, or the
												// mode is basketball. In royale, the lower player p2
												// goes to spectators, and the continue skips the
												// push for this pair.
												if (!(playerCenter.y - playerBoundsSize.y * 0.5f + 0.03f < playerCenter2.y + playerBoundsSize.y * 0.5f))
												{
													if (pos2.y < StaticVariables.jumpAllowedFromPlayerY || players[p2].team != players[p1].team || isBasketball)
													{
												        players[p1].heroControllerComponent.canJump = true;
												        players[p1].canJump = true;
											        }
											        if (isRoyale)
											        {
														if (!Network.isClient)
														{
															if (!ReplayManager.instance.isPlaying)
															{
																if (gameStatus == GameStatus.Play)
																{
														            if (!isAfterGame)
																	{
																		instance.ChangeTeamAt(p2, Team.Spec);
																		if (Network.isServer)
																			NetworkManager.instance.networkView2.RPC("O", RPCMode.Others, p2, 2);
																		continue;
																	}
																}
															}
														}
											        }
												}
												else if (!(playerCenter2.y - playerBoundsSize.y * 0.5f + 0.03f < playerCenter.y + playerBoundsSize.y * 0.5f))
												{
													if (position.y < StaticVariables.jumpAllowedFromPlayerY || players[p2].team != players[p1].team || isBasketball)
													{
												        players[p2].heroControllerComponent.canJump = true;
												        players[p2].canJump = true;
											        }
											        if (isRoyale)
											        {
														if (!Network.isClient)
														{
															if (!ReplayManager.instance.isPlaying)
															{
																if (gameStatus == GameStatus.Play)
																{
														            if (!isAfterGame)
																	{
																		instance.ChangeTeamAt(p1, Team.Spec);
																		if (Network.isServer)
																			NetworkManager.instance.networkView2.RPC("O", RPCMode.Others, p1, 2);
																		continue;
																	}
																}
															}
														}
											        }
												}
												// The push applies only when the centers are within
												// half a height minus 0.04 vertically, so the
												// players stand side by side rather than stacked.
												// The normal points horizontally from p1 to p2. Each
												// player moves half of (1.05 - distance), which
												// leaves the distance at 1.05. Example: at 0.9 each
												// moves 0.075. Coincident positions give a zero
												// normal, so there is no push.
												if (((playerCenter2.y > playerCenter.y) && (playerCenter2.y - playerCenter.y < playerBoundsSize.y * 0.5f - 0.04f)) || ((playerCenter2.y <= playerCenter.y) && (playerCenter.y - playerCenter2.y < playerBoundsSize.y * 0.5f - 0.04f)))
												{
													collisionNormal = playerCenter2 - playerCenter;
													collisionNormal.y = 0;
													Vector3 collisionNormalNormalized = collisionNormal.normalized;
													Vector3 pushVectorDelta = collisionNormalNormalized * (1.05f - Mathf.Sqrt(distanceSquared)) * 0.5f;
													players[p2].cacheRigidbody.position = players[p2].cacheRigidbody.position + pushVectorDelta;
													players[p1].cacheRigidbody.position = players[p1].cacheRigidbody.position - pushVectorDelta;
													//Racing
													if (isRacing || isRacingBall)
														if (!Network.isClient)
															if (!ReplayManager.instance.isPlaying)
															{
																// Each player is knocked by the other's approach.
																// The dot product is the share of the mover's
																// heading aimed at the other player, and above 0.5
																// the other player's velocity gains normal * average
																// speed * dot * racingKnockFactor. Example: speeds
																// 10 and 6, with p1 heading straight at p2, add 8 *
																// racingKnockFactor to p2's velocity along the
																// normal.
																totalSpeed = 0.5f * (players[p1].cacheRigidbody.velocity.magnitude + players[p2].cacheRigidbody.velocity.magnitude);
																float whoFasterMe = Vector3.Dot(collisionNormalNormalized, players[p1].cacheRigidbody.velocity.normalized);
																float whoFasterOther = Vector3.Dot(-collisionNormalNormalized, players[p2].cacheRigidbody.velocity.normalized);
																if (!(whoFasterMe <= 0.5f))
																	players[p2].cacheRigidbody.velocity = players[p2].cacheRigidbody.velocity + collisionNormalNormalized * totalSpeed * whoFasterMe * racingKnockFactor;
																if (!(whoFasterOther <= 0.5f))
																	players[p1].cacheRigidbody.velocity = players[p1].cacheRigidbody.velocity + (-collisionNormalNormalized) * totalSpeed * whoFasterOther * racingKnockFactor;
															}
												}
											}
										}
							}
					}
				}
	}

	public virtual int CanKick(Vector3 heroModelPosition, int playerIndex)
	{
		return CanKick(heroModelPosition, false, null, playerIndex);
	}
	
	/// <summary>
	/// Returns a bitmask with bit i set for each kickable ball. Example: balls 0 and 2 kickable
	/// give 5. Because of i &amp; 31, balls from index 32 on share bits with lower balls.
	/// ballPositions is used only when useBallPosition is true.
	/// </summary>
	public virtual int CanKick(Vector3 heroModelPosition, bool useBallPosition, Vector3[] ballPositions, int playerIndex)
	{
		int mask = 0;
		for (int i = 0; i < currentBallsCount; i++)
			if (CanKickOneBall(heroModelPosition, useBallPosition, (ballPositions != null) ? ballPositions[i] : Vector3.zero, playerIndex, i))
				mask |= (1 << (i & 31));
		return mask;
	}

	public virtual bool CanKickOneBall(Vector3 heroModelPosition, int playerIndex, int ballObjectNumber)
	{
		return CanKickOneBall(heroModelPosition, false, Vector3.zero, playerIndex, ballObjectNumber);
	}
	
	public virtual bool CanKickOneBall(Vector3 heroModelPosition, bool useBallPosition, Vector3 ballPosition, int playerIndex, int ballObjectNumber)
	{
		// Without useBallPosition, the ball's current rigidbody position replaces the given one.
		if (!useBallPosition)
			ballPosition = ballObjects[ballObjectNumber].ballObjectRigidbody.position;
		float dzHeroCenter = 0;
		if (isRacingBall)
			dzHeroCenter = 0.4916f;
		
		float distanceDz = ballPosition.y - (heroModelPosition.y + dzHeroCenter);
		float distanceDzAbs = distanceDz;
		if (!(distanceDz >= 0))
			distanceDzAbs = distanceDzAbs * (-1);

		// The vertical gap is scaled per mode and compared with the threshold plus 0.05.
		// Basketball scales it by 0.82 and handball by 0.85. Racing ball raises the threshold to
		// 0.75 and scales a gap above the hero by 1.25 and one below by 0.8.
		float canKickDistanceDz = 0.5f;

		if (isBasketball)
		{
			canKickDistanceDz = 0.5f;
			distanceDzAbs = distanceDzAbs * 0.82f;
		}
		else if (isHandball)
		{
			distanceDzAbs = distanceDzAbs * 0.85f;
		}
		else if (isRacingBall)
		{
			canKickDistanceDz = 0.75f;
			if (!(distanceDz < 0))
				distanceDzAbs = distanceDzAbs * 1.25f;
			else
				distanceDzAbs = distanceDzAbs * 0.8f;
		}

		// After the vertical test, the threshold is reused for the horizontal radius of threshold
		// + 0.5. Clients subtract StaticVariables.lessCanKickOnClient, and modes other than
		// basketball, hockey, handball and racing ball subtract 0.1. Example on a server in a
		// default mode: a vertical gap of 0.3 passes 0.55, and the radius becomes 0.9.
		if (!(distanceDzAbs >= (canKickDistanceDz + 0.05f)))
		{
			if (Network.isClient)
				canKickDistanceDz -= StaticVariables.lessCanKickOnClient;
			float smallDistancePart2 = (ballPosition.x - heroModelPosition.x) * (ballPosition.x - heroModelPosition.x) + (ballPosition.z - heroModelPosition.z) * (ballPosition.z - heroModelPosition.z);

			if (!(isBasketball) && (!isHockey) && (!isHandball) && (!isRacingBall))
				canKickDistanceDz -= 0.1f;

			return (smallDistancePart2 < ((canKickDistanceDz + 0.5f) * (canKickDistanceDz + 0.5f))) && (ballObjects[ballObjectNumber].ballObject.activeSelf);
		}

		return false;
	}

	public virtual void SetGoalTransparent(bool redGoal, bool transparent)
	{
		// After a goal or the game, blinkingColor gets a new random color once the timer passes
		// 0.2 seconds.
		if ((isAfterGoal) || (isAfterGame))
		{
			blinkingGoalTimer += StaticVariables.UnscaledDeltaTimeOrPause();
			if (!(blinkingGoalTimer <= 0.2f))
			{
				blinkingGoalTimer = 0;
				blinkingColor = new Color(UnityEngine.Random.Range(0, 1.0f), UnityEngine.Random.Range(0, 1.0f), UnityEngine.Random.Range(0, 1.0f));
			}
		}
		
		GameObject goal = null;
		if (redGoal)
			goal = goalMetalRed;
		else
			goal = goalMetalBlue;
		if (goal == null)
			return;
		// The transparency flags make repeated calls cheap: materials are swapped only when the
		// flag changes. On stadiums outside the named lists, the flag still flips but the material
		// stays.
		if (currentStadiumIndex >= 0)
			if (StaticVariables.stadiums[currentStadiumIndex] != "Hockey")
				if (transparent)
				{
					if ((redGoal && redGoalTransparent <= 0) || ((!redGoal) && blueGoalTransparent <= 0))
					{
						if (isGoalMini || currentStadiumType == StadiumType.OldSchool)
						{
							goal.GetComponent<Renderer>().sharedMaterial = goalMiniMetalTransparentMaterial;
						}
						else if ((StaticVariables.stadiums[currentStadiumIndex] == "Classic Urban") || (StaticVariables.stadiums[currentStadiumIndex] == "Classic Urban N"))
						{
							goal.GetComponent<Renderer>().sharedMaterial = instance.goalMetalTransparentMaterialUrban;
						}
						else if ((StaticVariables.stadiums[currentStadiumIndex] == "Classic Hall") || (StaticVariables.stadiums[currentStadiumIndex] == "Classic Hall 2") || (StaticVariables.stadiums[currentStadiumIndex] == "Handball"))
						{
							goal.GetComponent<Renderer>().sharedMaterial = goalMetalTransparentMaterialHall;
						}
						if (redGoal)
							redGoalTransparent = 1;
						else
							blueGoalTransparent = 1;
					}
				}
				else
				{
					if ((redGoal && redGoalTransparent != 0) || ((!redGoal) && blueGoalTransparent != 0))
					{
						if (isGoalMini || currentStadiumType == StadiumType.OldSchool)
						{
							goal.GetComponent<Renderer>().sharedMaterial = goalMiniMetalMaterial;
						}
						else if ((StaticVariables.stadiums[currentStadiumIndex] == "Classic Urban") || (StaticVariables.stadiums[currentStadiumIndex] == "Classic Urban N"))
						{
							goal.GetComponent<Renderer>().sharedMaterial = goalMetalMaterialUrban;
						}
						else if ((StaticVariables.stadiums[currentStadiumIndex] == "Classic Hall") || (StaticVariables.stadiums[currentStadiumIndex] == "Classic Hall 2") || (StaticVariables.stadiums[currentStadiumIndex] == "Handball"))
						{
							goal.GetComponent<Renderer>().sharedMaterial = goalMetalMaterialHall;
						}
						if (redGoal)
							redGoalTransparent = 0;
						else
							blueGoalTransparent = 0;
					}	
				}

		// Columns turn opaque (shader1, alpha 1) when transparency is off, and also always in real
		// football. They turn transparent only outside real football and hockey, when all four
		// columns are present. sharedMaterial changes reach every renderer that uses that
		// material.
		if (!isRacing)
		{
			//Columns
			if ((!transparent) || (isRealFootball))
				if (redGoal)
				{
					if (redColumnsTransparent != 0)
					{
						columnRedLeft.GetComponent<Renderer>().sharedMaterial.shader = shader1;
						columnRedRight.GetComponent<Renderer>().sharedMaterial.shader = shader1;
						float newA = 1;
						Color newColor1 = columnRedLeft.GetComponent<Renderer>().sharedMaterial.color;
						columnRedLeft.GetComponent<Renderer>().sharedMaterial.color = newColor1 = new Color(newColor1.r, newColor1.g, newColor1.b, newA = 1);
						float newA2 = 1;
						Color newColor2 = columnRedRight.GetComponent<Renderer>().sharedMaterial.color;
						columnRedRight.GetComponent<Renderer>().sharedMaterial.color = newColor2 = new Color(newColor2.r, newColor2.g, newColor2.b, newA2 = 1);
						redColumnsTransparent = 0;
					}
				}
				else
				{
					if (blueColumnsTransparent != 0)
					{
						columnBlueLeft.GetComponent<Renderer>().sharedMaterial.shader = shader1;
						columnBlueRight.GetComponent<Renderer>().sharedMaterial.shader = shader1;
						float newA = 1;
						Color newColor1 = columnBlueLeft.GetComponent<Renderer>().sharedMaterial.color;
						columnBlueLeft.GetComponent<Renderer>().sharedMaterial.color = newColor1 = new Color(newColor1.r, newColor1.g, newColor1.b, newA = 1);
						float newA2 = 1;
						Color newColor2 = columnBlueRight.GetComponent<Renderer>().sharedMaterial.color;
						columnBlueRight.GetComponent<Renderer>().sharedMaterial.color = newColor2 = new Color(newColor2.r, newColor2.g, newColor2.b, newA2 = 1);
						blueColumnsTransparent = 0;
					}
				}
			if ((!isRealFootball) && (currentStadiumIndex >= 0) && (StaticVariables.stadiums[currentStadiumIndex] != "Hockey") && columnRedLeft && columnRedRight && columnBlueLeft && columnBlueRight)
				if (transparent)
				{
					if (redGoal)
					{
						if (redColumnsTransparent <= 0)
						{
							columnRedLeft.GetComponent<Renderer>().sharedMaterial.shader = shader2;
							columnRedRight.GetComponent<Renderer>().sharedMaterial.shader = shader2;
							// A renderQueue of 3040 draws the columns after Unity's default
							// transparent queue of 3000, with alpha set to 0.35.
							columnRedLeft.GetComponent<Renderer>().sharedMaterial.renderQueue = 3040;
							columnRedRight.GetComponent<Renderer>().sharedMaterial.renderQueue = 3040;
							float newA = 0.35f;
							Color newColor1 = columnRedLeft.GetComponent<Renderer>().sharedMaterial.color;
							columnRedLeft.GetComponent<Renderer>().sharedMaterial.color = newColor1 = new Color(newColor1.r, newColor1.g, newColor1.b, newA = 0.35f);
							float newA2 = 0.35f;
							Color newColor2 = columnRedRight.GetComponent<Renderer>().sharedMaterial.color;
							columnRedRight.GetComponent<Renderer>().sharedMaterial.color = newColor2 = new Color(newColor2.r, newColor2.g, newColor2.b, newA2 = 0.35f);
							redColumnsTransparent = 1;
						}
					}
					else
					{
						if (blueColumnsTransparent <= 0)
						{
							columnBlueLeft.GetComponent<Renderer>().sharedMaterial.shader = shader2;
							columnBlueRight.GetComponent<Renderer>().sharedMaterial.shader = shader2;
							columnBlueLeft.GetComponent<Renderer>().sharedMaterial.renderQueue = 3040;
							columnBlueRight.GetComponent<Renderer>().sharedMaterial.renderQueue = 3040;
							float newA = 0.35f;
							Color newColor1 = columnBlueLeft.GetComponent<Renderer>().sharedMaterial.color;
							columnBlueLeft.GetComponent<Renderer>().sharedMaterial.color = newColor1 = new Color(newColor1.r, newColor1.g, newColor1.b, newA = 0.35f);
							float newA2 = 0.35f;
							Color newColor2 = columnBlueRight.GetComponent<Renderer>().sharedMaterial.color;
							columnBlueRight.GetComponent<Renderer>().sharedMaterial.color = newColor2 = new Color(newColor2.r, newColor2.g, newColor2.b, newA2 = 0.35f);
							blueColumnsTransparent = 1;
						}
					}
				}
		}
	}

	/// <summary>
	/// Closes the save-replay confirmation prompt by clearing its flag on menuGameComponent.
	/// </summary>
	public virtual void HideSaveReplayConfirmation()
	{
		menuGameComponent.saveReplayConfirmation = false;
	}
}
