/*
 * Runs BASManager's server calls as Boo-style generators, with one generator per operation:
 * opening a box, creating, updating, leaving or deleting a team, and removing a player. Each
 * generator stores its arguments and the owning manager, and GetEnumerator copies them into a new
 * Enumerator. Each MoveNext shown is a small state machine. Its default state checks the input,
 * resets BAS_ErrorCode and wwwTimer, sets a "working" finish status and yields a POST request as
 * state 2. State 2 reads the reply, sets the finish status and updates the shared player,
 * ShopManager or StaticVariables state. State 1 ends enumeration.
 */
using System.Collections;
using UnityEngine;

public partial class BASManager : MonoBehaviour
{
	/// <summary>
	/// Holds the open-box arguments until enumeration starts. getItemsOnly selects between only
	/// listing the box contents and actually spending a key to open it.
	/// </summary>
	[System.Serializable]
	internal sealed class OpenBoxGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal string login;

		internal string passwordSha1;

		internal bool getItemsOnly;

		internal int boxID;

		internal BASManager self_;

		public OpenBoxGenerator(string login, string passwordSha1, bool getItemsOnly, int boxID, BASManager self_)
		{
			this.login = login;
			this.passwordSha1 = passwordSha1;
			this.getItemsOnly = getItemsOnly;
			this.boxID = boxID;
			this.self_ = self_;
		}

		/// <summary>
		/// Each call builds a fresh Enumerator, so enumerating the same generator twice sends two
		/// separate requests.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<WWW> GetEnumerator()
		{
			return new BASManager.OpenBoxGenerator.Enumerator(login, passwordSha1, getItemsOnly, boxID, self_);
		}

		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal string url;

			internal WWWForm form;

			internal WWW www;

			/// <summary>
			/// Reply split into lines. lineIndex is the read cursor into it and only moves forward.
			/// </summary>
			internal string[] lines;

			internal int lineIndex;

			/// <summary>
			/// Collects every value read after the status line, each prefixed by "\n", so the reply
			/// hash can be recomputed over exactly what was parsed.
			/// </summary>
			internal string checkString;

			internal int i;

			internal int count;

			internal int itemIndex;

			internal int nextItem;

			internal int winIndex;

			internal string hash;

			internal string login;

			internal string passwordSha1;

			internal bool getItemsOnly;

			internal int boxID;

			internal BASManager self_;

			public Enumerator(string login, string passwordSha1, bool getItemsOnly, int boxID, BASManager self_)
			{
				this.login = login;
				this.passwordSha1 = passwordSha1;
				this.getItemsOnly = getItemsOnly;
				this.boxID = boxID;
				this.self_ = self_;
			}

			/// <summary>
			/// The default state sends the request. State 2 parses a reply whose lines are: status,
			/// owned-item count and indexes, box-item count and indexes, nextItem, winIndex (only
			/// when opening), and the hash.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
					{
						// Shop state is reset before the request, so a failed reply never leaves
						// values from a previous box. The -10 win values remain unless parsing
						// sets them.
						ShopManager.instance.activeBoxID = boxID;
						self_.BAS_ErrorCode = BASErrorCode.NoError;
						self_.openBoxFinishStatus = OpenBoxFinishStatus.Opening;
						ShopManager.instance.boxRouletteWinIndex = -10;
						ShopManager.instance.winIndex = -10;
						// A contents-only query leaves the stage at Null until the hash check
						// passes. A real open shows Downloading in the meantime.
						if (getItemsOnly)
						{
							ShopManager.instance.openBoxStage = OpenBoxStage.Null;
						}
						else
						{
							ShopManager.instance.openBoxStage = OpenBoxStage.Downloading;
						}
						self_.wwwTimer = 0;
						// Operation 29. The two random numbers make the query string differ
						// between calls.
						url = self_.basSystemPath + "?o=29&rnd=" + Random.Range(1, 100000) + "_" + Random.Range(1, 100000) + "&ver=" + self_.version;
						form = new WWWForm();
						form.AddField("login", login);
						form.AddField("password_sha1", passwordSha1);
						form.AddField("get_items_only", getItemsOnly ? 1 : 0);
						form.AddField("box_id", boxID);
						// Like the other requests in this file, the form carries a one-byte binary
						// field next to the text fields.
						form.AddBinaryData("binary", new byte[1] { 0 });
						www = new WWW(url, form);
						return Yield(2, www);
					}
					case 1:
						return false;
					case 2:
						// On a transport error, WWWFail is OR-ed into any existing flags and the
						// stage becomes Failed. Nothing from the reply is read.
						if (www.error != null)
						{
							self_.BAS_ErrorCode = self_.BAS_ErrorCode | BASErrorCode.WWWFail;
							self_.openBoxFinishStatus = OpenBoxFinishStatus.Error;
							ShopManager.instance.openBoxStage = OpenBoxStage.Failed;
						}
						else
						{
							// Splits on the single '\n' character, so a "\r" left by CRLF replies
							// stays at the end of each line and breaks exact comparisons such as
							// the status check.
							lines = www.text.Split("\n"[0]);
							lineIndex = 0;
							if (lines.Length > 0)
							{
								// A status other than "0" marks an error, but the rest of the
								// reply is still parsed and hashed below.
								if (lines[lineIndex] == "0")
								{
									self_.openBoxFinishStatus = OpenBoxFinishStatus.OK;
									if (!getItemsOnly)
									{
										ShopManager.instance.lastOpenedBoxID = boxID;
									}
								}
								else
								{
									self_.openBoxFinishStatus = OpenBoxFinishStatus.Error;
									ShopManager.instance.openBoxStage = OpenBoxStage.Failed;
								}
							}
							else
							{
								self_.openBoxFinishStatus = OpenBoxFinishStatus.Error;
								ShopManager.instance.openBoxStage = OpenBoxStage.Failed;
							}
							lineIndex = 1;
							if (lines.Length >= 1)
							{
								checkString = string.Empty;
								lineIndex = 1;
								// The server's list fully replaces the owned-item flags:
								// everything is cleared first, then only listed indexes are set.
								for (i = 0; i < self_.basPlayer.items.Length; i++)
								{
									self_.basPlayer.items[i] = false;
								}
								count = 0;
								if (lines.Length >= lineIndex + 1)
								{
									// A missing line leaves count at 0. A non-numeric line also
									// yields 0, because TryParse writes 0 on failure.
									int.TryParse(lines[lineIndex++], out count);
								}
								// The count joins the hash input even when it defaulted. For
								// example, a reply "0\n2\n3\n7" builds "\n2\n3\n7" here and in the
								// loop.
								checkString += "\n" + count;
								if (count > 0)
								{
									for (i = 0; i < count; i++)
									{
										// Stops early if the reply ends before count indexes have
										// been read.
										if (lines.Length < lineIndex + 1)
										{
											break;
										}
										itemIndex = 0;
										// An unparseable line is consumed but left out of
										// checkString. A parsed index outside the items array is
										// hashed but not flagged.
										if (int.TryParse(lines[lineIndex++], out itemIndex))
										{
											if (itemIndex >= 0 && itemIndex < self_.basPlayer.items.Length)
											{
												self_.basPlayer.items[itemIndex] = true;
											}
											checkString += "\n" + itemIndex;
										}
									}
								}
								// Slots not filled below stay -1.
								for (i = 0; i < ShopManager.instance.boxItemsIndexes.Length; i++)
								{
									ShopManager.instance.boxItemsIndexes[i] = -1;
								}
								count = 0;
								if (lines.Length >= lineIndex + 1)
								{
									int.TryParse(lines[lineIndex++], out count);
								}
								checkString += "\n" + count;
								// boxItemsCount keeps the count exactly as received, even if it is
								// larger than the number of slots filled below.
								ShopManager.instance.boxItemsCount = count;
								if (count > 0)
								{
									i = 0;
									// Reads at most one index per slot. i advances even when a
									// line fails to parse, so that slot keeps -1.
									while (i < count && i < ShopManager.instance.boxItemsIndexes.Length)
									{
										if (lines.Length < lineIndex + 1)
										{
											break;
										}
										itemIndex = 0;
										if (int.TryParse(lines[lineIndex++], out itemIndex))
										{
											ShopManager.instance.boxItemsIndexes[i] = itemIndex;
											checkString += "\n" + itemIndex;
										}
										i++;
									}
								}
								nextItem = -1;
								if (lines.Length >= lineIndex + 1)
								{
									// nextItem stays -1 only when the line is absent. A present
									// but non-numeric line gives 0.
									int.TryParse(lines[lineIndex++], out nextItem);
								}
								self_.basPlayer.nextItem = nextItem;
								checkString += "\n" + nextItem;
								// winIndex is read and hashed only when opening, so the hash input
								// differs between the two modes.
								if (!getItemsOnly)
								{
									winIndex = -10;
									if (lines.Length >= lineIndex + 1)
									{
										int.TryParse(lines[lineIndex++], out winIndex);
									}
									checkString += "\n" + winIndex;
									ShopManager.instance.winIndex = winIndex;
								}
								// The server's hash must equal StaticVariables.Sha1Sum over
								// checkString wrapped on both sides by self_.sw.
								hash = StaticVariables.Sha1Sum(self_.sw + checkString + self_.sw);
								// A missing or mismatched hash line clears every owned flag and
								// ends as Failed without calling AddProItems. Box indexes and
								// nextItem already written keep their parsed values.
								if (lineIndex >= lines.Length || lines[lineIndex++] != hash)
								{
									for (i = 0; i < self_.basPlayer.items.Length; i++)
									{
										self_.basPlayer.items[i] = false;
									}
									self_.openBoxFinishStatus = OpenBoxFinishStatus.Error;
									ShopManager.instance.openBoxStage = OpenBoxStage.Failed;
									return false;
								}
								// After a valid hash, a contents-only query becomes ReadyToOpen.
								// An open with winIndex below zero, including the -10 default when
								// the line was absent, becomes Failed.
								if (getItemsOnly)
								{
									ShopManager.instance.openBoxStage = OpenBoxStage.ReadyToOpen;
								}
								else if (winIndex < 0)
								{
									ShopManager.instance.openBoxStage = OpenBoxStage.Failed;
								}
								else
								{
									// A valid win spends one key. An index past the items array is
									// not flagged, but the key is still deducted.
									self_.basPlayer.keyCount--;
									if (winIndex < self_.basPlayer.items.Length)
									{
										self_.basPlayer.items[winIndex] = true;
									}
									ShopManager.instance.openBoxStage = OpenBoxStage.Opening;
									// Finds the first roulette slot showing the won item and
									// restarts the roulette fields on it. If no slot matches,
									// boxRouletteWinIndex keeps -10.
									for (i = 0; i < ShopManager.instance.boxItemsCount; i++)
									{
										if (ShopManager.instance.boxItemsIndexes[i] == winIndex)
										{
											ShopManager.instance.boxRouletteWinIndex = i;
											ShopManager.instance.boxRouletteRand = 4;
											ShopManager.instance.boxRouletteTimer = 0;
											ShopManager.instance.boxRouletteWinTimer = 0;
											ShopManager.instance.boxRouletteDecell = 0;
											break;
										}
									}
								}
								// Runs on every path that passes the hash check, in both modes.
								self_.AddProItems(self_.basPlayer, true);
							}
						}
						// Moves to state 1 and returns false, so enumeration ends after this
						// single response.
						YieldDefault(1);
						return false;
				}
			}
		}
	}

	/// <summary>
	/// Holds the new team's tag, coloured tag and name. The request uses the current player's
	/// stored login.
	/// </summary>
	[System.Serializable]
	internal sealed class CreateTeamGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal string tag;

		internal string tagColors;

		internal string name;

		internal BASManager self_;

		public CreateTeamGenerator(string tag, string tagColors, string name, BASManager self_)
		{
			this.tag = tag;
			this.tagColors = tagColors;
			this.name = name;
			this.self_ = self_;
		}

		public override System.Collections.Generic.IEnumerator<WWW> GetEnumerator()
		{
			return new BASManager.CreateTeamGenerator.Enumerator(tag, tagColors, name, self_);
		}

		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Result of the local check. Any non-zero value stops the operation before a request
			/// is sent.
			/// </summary>
			internal CreateTeamErrorCode errorCode;

			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal CBASTeam team;

			internal CBASTeamPlayer teamPlayer;

			internal string tag;

			internal string tagColors;

			internal string name;

			internal BASManager self_;

			public Enumerator(string tag, string tagColors, string name, BASManager self_)
			{
				this.tag = tag;
				this.tagColors = tagColors;
				this.name = name;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						self_.BAS_ErrorCode = BASErrorCode.NoError;
						// The check sees the tag in its original case. Only the lowercased copy
						// made below is sent.
						errorCode = self_.CheckTeamCreationData(tag, tagColors, name);
						if (errorCode != 0)
						{
							self_.createTeamFinishStatus = CreateTeamFinishStatus.Error;
							Debug.Log("Checking Create Team Data Wrong");
							return false;
						}
						self_.createTeamFinishStatus = CreateTeamFinishStatus.Creating;
						self_.wwwTimer = 0;
						tag = tag.ToLower();
						// Operation 6.
						url = self_.basSystemPath + "?o=6&rnd=" + Random.Range(1, 100000) + "_" + Random.Range(1, 100000) + "&ver=" + self_.version;
						form = new WWWForm();
						form.AddField("login", self_.basPlayer.login);
						form.AddField("password_sha1", self_.basPlayer.passwordSha1);
						form.AddField("tag", tag);
						form.AddField("tag_colors", tagColors);
						form.AddField("name", name);
						form.AddBinaryData("binary", new byte[1] { 0 });
						www = new WWW(url, form);
						return Yield(2, www);
					case 1:
						return false;
					case 2:
						if (www.error != null)
						{
							self_.BAS_ErrorCode = self_.BAS_ErrorCode | BASErrorCode.WWWFail;
							Debug.Log("Team Creation ERROR");
							self_.createTeamFinishStatus = CreateTeamFinishStatus.Error;
						}
						else
						{
							Debug.Log("Team Creation finish: " + www.text);
							// The reply is compared as whole text: "0" is OK, "1" is TagInUse, "2"
							// is TooManyTeams, and anything else, including a trailing newline, is
							// Error.
							if (www.text == "0")
							{
								self_.createTeamFinishStatus = CreateTeamFinishStatus.OK;
								team = null;
								teamPlayer = null;
								// On success, a local team is built without reloading from the
								// server. It holds the player as an active Owner, and its date
								// fields are set to the literal text "Today".
								team = new CBASTeam();
								teamPlayer = new CBASTeamPlayer();
								team.tagColors = tagColors;
								team.name = name;
								team.createDateTime = "Today";
								teamPlayer.nickColors = self_.basPlayer.nickColors;
								teamPlayer.rank = TeamPlayerRank.Owner;
								teamPlayer.status = TeamPlayerStatus.Active;
								teamPlayer.joinDateTime = "Today";
								team.players.Add(teamPlayer);
								team.SortPlayers();
								// The same team instance goes into both lists, so later edits
								// through one list are visible through the other.
								self_.basPlayer.teamsBelong.Add(team);
								self_.basPlayer.teamsOwned.Add(team);
							}
							else
							{
								if (www.text == "1")
								{
									self_.createTeamFinishStatus = CreateTeamFinishStatus.TagInUse;
								}
								else
								{
									if (www.text == "2")
									{
										self_.createTeamFinishStatus = CreateTeamFinishStatus.TooManyTeams;
									}
									else
									{
										self_.createTeamFinishStatus = CreateTeamFinishStatus.Error;
									}
								}
							}
						}
						YieldDefault(1);
						return false;
				}
			}
		}
	}

	/// <summary>
	/// Holds the requested nick and tag strings (the "...Colors" versions). Only the nick is
	/// checked locally before sending.
	/// </summary>
	[System.Serializable]
	internal sealed class UpdateUserPanelInfoGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal string newNickColors;

		internal string newTagColors;

		internal BASManager self_;

		public UpdateUserPanelInfoGenerator(string newNickColors, string newTagColors, BASManager self_)
		{
			this.newNickColors = newNickColors;
			this.newTagColors = newTagColors;
			this.self_ = self_;
		}

		public override System.Collections.Generic.IEnumerator<WWW> GetEnumerator()
		{
			return new BASManager.UpdateUserPanelInfoGenerator.Enumerator(newNickColors, newTagColors, self_);
		}

		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal UpdateUserPanelInfoErrorCode errorCode;

			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal string newNickColors;

			internal string newTagColors;

			internal BASManager self_;

			public Enumerator(string newNickColors, string newTagColors, BASManager self_)
			{
				this.newNickColors = newNickColors;
				this.newTagColors = newTagColors;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						self_.BAS_ErrorCode = BASErrorCode.NoError;
						// The check receives the stored login and the new nick. newTagColors is
						// not checked here.
						errorCode = self_.CheckUpdateUserPanelInfoData(self_.basPlayer.login, newNickColors);
						if (errorCode != 0)
						{
							self_.updateUserPanelInfoFinishStatus = UpdateUserPanelInfoFinishStatus.Error;
							Debug.Log("Checking Data Wrong");
							return false;
						}
						self_.updateUserPanelInfoFinishStatus = UpdateUserPanelInfoFinishStatus.Updating;
						self_.wwwTimer = 0;
						// Operation 8.
						url = self_.basSystemPath + "?o=8&rnd=" + Random.Range(1, 100000) + "_" + Random.Range(1, 100000) + "&ver=" + self_.version;
						form = new WWWForm();
						form.AddField("login", self_.basPlayer.login);
						form.AddField("password_sha1", self_.basPlayer.passwordSha1);
						form.AddField("new_nick_colors", newNickColors);
						form.AddField("new_tag_colors", newTagColors);
						form.AddBinaryData("binary", new byte[1] { 0 });
						www = new WWW(url, form);
						return Yield(2, www);
					case 1:
						return false;
					case 2:
						if (www.error != null)
						{
							self_.BAS_ErrorCode = self_.BAS_ErrorCode | BASErrorCode.WWWFail;
							Debug.Log("Update User Panel ERROR");
							self_.updateUserPanelInfoFinishStatus = UpdateUserPanelInfoFinishStatus.Error;
						}
						else
						{
							Debug.Log("Result Update User Panel finish: " + www.text);
							// Only an exact "0" reply applies the change locally.
							if (www.text == "0")
							{
								self_.updateUserPanelInfoFinishStatus = UpdateUserPanelInfoFinishStatus.OK;
								// The new nick is written in three places: the player record,
								// StaticVariables.nick, and every team list through
								// ChangeInTeamArrays in Nick mode with false. The current tag is
								// also replaced.
								self_.basPlayer.nickColors = newNickColors;
								StaticVariables.nick = newNickColors;
								self_.basPlayer.currentTagColors = newTagColors;
								self_.basPlayer.ChangeInTeamArrays(newNickColors, ChangeMode.Nick, false);
							}
							else
							{
								self_.updateUserPanelInfoFinishStatus = UpdateUserPanelInfoFinishStatus.Error;
							}
						}
						YieldDefault(1);
						return false;
				}
			}
		}
	}

	/// <summary>
	/// Holds the team's new coloured tag and name. No local check runs before the request.
	/// </summary>
	[System.Serializable]
	internal sealed class UpdateTeamInfoGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal string newTagColors;

		internal string newName;

		internal BASManager self_;

		public UpdateTeamInfoGenerator(string newTagColors, string newName, BASManager self_)
		{
			this.newTagColors = newTagColors;
			this.newName = newName;
			this.self_ = self_;
		}

		public override System.Collections.Generic.IEnumerator<WWW> GetEnumerator()
		{
			return new BASManager.UpdateTeamInfoGenerator.Enumerator(newTagColors, newName, self_);
		}

		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal string newTagColors;

			internal string newName;

			internal BASManager self_;

			public Enumerator(string newTagColors, string newName, BASManager self_)
			{
				this.newTagColors = newTagColors;
				this.newName = newName;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						self_.BAS_ErrorCode = BASErrorCode.NoError;
						self_.updateTeamInfoFinishStatus = UpdateTeamInfoFinishStatus.Updating;
						self_.wwwTimer = 0;
						// Operation 12.
						url = self_.basSystemPath + "?o=12&rnd=" + Random.Range(1, 100000) + "_" + Random.Range(1, 100000) + "&ver=" + self_.version;
						form = new WWWForm();
						form.AddField("login", self_.basPlayer.login);
						form.AddField("password_sha1", self_.basPlayer.passwordSha1);
						form.AddField("new_tag_colors", newTagColors);
						form.AddField("new_name", newName);
						form.AddBinaryData("binary", new byte[1] { 0 });
						www = new WWW(url, form);
						return Yield(2, www);
					case 1:
						return false;
					case 2:
						if (www.error != null)
						{
							self_.BAS_ErrorCode = self_.BAS_ErrorCode | BASErrorCode.WWWFail;
							Debug.Log("Update Team Info ERROR");
							self_.updateTeamInfoFinishStatus = UpdateTeamInfoFinishStatus.Error;
						}
						else
						{
							Debug.Log("Result Update Team Info finish: " + www.text);
							if (www.text == "0")
							{
								self_.updateTeamInfoFinishStatus = UpdateTeamInfoFinishStatus.OK;
								// Applies the tag first and then the name. Both use false, the
								// same flag the nick update passes.
								self_.basPlayer.ChangeInTeamArrays(newTagColors, ChangeMode.Tag, false);
								self_.basPlayer.ChangeInTeamArrays(newName, ChangeMode.TeamName, false);
							}
							else
							{
								self_.updateTeamInfoFinishStatus = UpdateTeamInfoFinishStatus.Error;
							}
						}
						YieldDefault(1);
						return false;
				}
			}
		}
	}

	/// <summary>
	/// Holds the coloured tag of the team to leave. An empty string fails immediately without a
	/// request.
	/// </summary>
	[System.Serializable]
	internal sealed class LeaveTheTeamGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal string tagColors;

		internal BASManager self_;

		public LeaveTheTeamGenerator(string tagColors, BASManager self_)
		{
			this.tagColors = tagColors;
			this.self_ = self_;
		}

		public override System.Collections.Generic.IEnumerator<WWW> GetEnumerator()
		{
			return new BASManager.LeaveTheTeamGenerator.Enumerator(tagColors, self_);
		}

		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal string tagColors;

			internal BASManager self_;

			public Enumerator(string tagColors, BASManager self_)
			{
				this.tagColors = tagColors;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						self_.BAS_ErrorCode = BASErrorCode.NoError;
						// Only the empty string is rejected here. A null tag passes this test.
						if (tagColors == string.Empty)
						{
							self_.updateUserPanelLeaveTheTeamFinishStatus = UpdateUserPanelLeaveTheTeamFinishStatus.Error;
							return false;
						}
						self_.updateUserPanelLeaveTheTeamFinishStatus = UpdateUserPanelLeaveTheTeamFinishStatus.Updating;
						self_.wwwTimer = 0;
						// Operation 9.
						url = self_.basSystemPath + "?o=9&rnd=" + Random.Range(1, 100000) + "_" + Random.Range(1, 100000) + "&ver=" + self_.version;
						form = new WWWForm();
						form.AddField("login", self_.basPlayer.login);
						form.AddField("password_sha1", self_.basPlayer.passwordSha1);
						form.AddField("tag_colors", tagColors);
						form.AddBinaryData("binary", new byte[1] { 0 });
						www = new WWW(url, form);
						return Yield(2, www);
					case 1:
						return false;
					case 2:
						if (www.error != null)
						{
							self_.BAS_ErrorCode = self_.BAS_ErrorCode | BASErrorCode.WWWFail;
							Debug.Log("Leave The Team ERROR");
							self_.updateUserPanelLeaveTheTeamFinishStatus = UpdateUserPanelLeaveTheTeamFinishStatus.Error;
						}
						else
						{
							Debug.Log("Result Leave The Team finish: " + www.text);
							if (www.text == "0")
							{
								self_.updateUserPanelLeaveTheTeamFinishStatus = UpdateUserPanelLeaveTheTeamFinishStatus.OK;
								// Passes true, as the player-removal path does, whereas the update
								// paths pass false.
								self_.basPlayer.ChangeInTeamArrays(tagColors, ChangeMode.Tag, true);
							}
							else
							{
								self_.updateUserPanelLeaveTheTeamFinishStatus = UpdateUserPanelLeaveTheTeamFinishStatus.Error;
							}
						}
						YieldDefault(1);
						return false;
				}
			}
		}
	}

	/// <summary>
	/// Holds the coloured nick of the player to remove and the coloured tag of their team. Both
	/// must be non-empty.
	/// </summary>
	[System.Serializable]
	internal sealed class RemovePlayerGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal string nickColors;

		internal string tagColors;

		internal BASManager self_;

		public RemovePlayerGenerator(string nickColors, string tagColors, BASManager self_)
		{
			this.nickColors = nickColors;
			this.tagColors = tagColors;
			this.self_ = self_;
		}

		public override System.Collections.Generic.IEnumerator<WWW> GetEnumerator()
		{
			return new BASManager.RemovePlayerGenerator.Enumerator(nickColors, tagColors, self_);
		}

		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal string nickColors;

			internal string tagColors;

			internal BASManager self_;

			public Enumerator(string nickColors, string tagColors, BASManager self_)
			{
				this.nickColors = nickColors;
				this.tagColors = tagColors;
				this.self_ = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						self_.BAS_ErrorCode = BASErrorCode.NoError;
						if (nickColors == string.Empty || tagColors == string.Empty)
						{
							self_.removePlayerFinishStatus = RemovePlayerFinishStatus.Error;
							return false;
						}
						self_.removePlayerFinishStatus = RemovePlayerFinishStatus.Removing;
						self_.wwwTimer = 0;
						// Operation 10.
						url = self_.basSystemPath + "?o=10&rnd=" + Random.Range(1, 100000) + "_" + Random.Range(1, 100000) + "&ver=" + self_.version;
						form = new WWWForm();
						form.AddField("login", self_.basPlayer.login);
						form.AddField("password_sha1", self_.basPlayer.passwordSha1);
						form.AddField("nick_colors", nickColors);
						form.AddField("tag_colors", tagColors);
						form.AddBinaryData("binary", new byte[1] { 0 });
						www = new WWW(url, form);
						return Yield(2, www);
					case 1:
						return false;
					case 2:
						if (www.error != null)
						{
							self_.BAS_ErrorCode = self_.BAS_ErrorCode | BASErrorCode.WWWFail;
							Debug.Log("Remove The Player ERROR");
							self_.removePlayerFinishStatus = RemovePlayerFinishStatus.Error;
						}
						else
						{
							Debug.Log("Result Remove The Team finish: " + www.text);
							if (www.text == "0")
							{
								self_.removePlayerFinishStatus = RemovePlayerFinishStatus.OK;
								// Only the nick is passed to the local update. tagColors is sent
								// to the server but not used locally.
								self_.basPlayer.ChangeInTeamArrays(nickColors, ChangeMode.Nick, true);
							}
							else
							{
								self_.removePlayerFinishStatus = RemovePlayerFinishStatus.Error;
							}
						}
						YieldDefault(1);
						return false;
				}
			}
		}
	}

	[System.Serializable]
	internal sealed partial class DeleteTeamGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		/// <summary>
		/// Coloured tag of the team to delete, passed unchanged to each Enumerator.
		/// </summary>
		internal string tagColors;

		internal BASManager self_;

		/// <summary>
		/// Stores the arguments only. Nothing is sent until the result of GetEnumerator is
		/// advanced.
		/// </summary>
		public DeleteTeamGenerator(string tagColors, BASManager self_)
		{
			this.tagColors = tagColors;
			this.self_ = self_;
		}

		/// <summary>
		/// Like the other generators, this returns a new Enumerator on every call.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<WWW> GetEnumerator()
		{
			return new BASManager.DeleteTeamGenerator.Enumerator(tagColors, self_);
		}

		[System.Serializable]
		internal sealed partial class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal string tagColors;

			internal BASManager self_;

			/// <summary>
			/// Copies the generator's arguments so that each enumeration keeps its own copy of the
			/// state.
			/// </summary>
			public Enumerator(string tagColors, BASManager self_)
			{
				this.tagColors = tagColors;
				this.self_ = self_;
			}
		}
	}
}
