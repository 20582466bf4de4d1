/*
 * Runs the manager's team and account requests as hand-written generator state machines that yield
 * each WWW request. On the first MoveNext, each enumerator checks its input, clears BAS_ErrorCode
 * and sets its finish status to an in-progress value. It then posts a WWWForm to basSystemPath and
 * yields the WWW in state 2. Most of these forms carry the player's login and password hash. When
 * stepped again in state 2, it reads the reply text, maps it onto the matching finish-status field
 * of the manager, updates basPlayer, and then moves to state 1, where MoveNext returns false.
 * Callers learn the outcome by reading those status fields, not from the yielded values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;
using UnityEngine.UI;
using Open.Nat;

public partial class BASManager : MonoBehaviour {
	internal sealed partial class DeleteTeamGenerator : Boo.Lang.GenericGenerator<WWW> {
		internal sealed partial class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator {
			/// <summary>
			/// State 0, the fresh enumerator, matches no case and falls through to build and send
			/// the request. State 2 runs on the next call, after the yielded WWW, and handles the
			/// reply. State 1 only reports the end.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					// A transport error sets the WWWFail bit on top of the cleared code and marks
					// the delete as failed without reading the text.
					if (www.error != null) {
						self_.BAS_ErrorCode |= BASErrorCode.WWWFail;
						Debug.Log("Delete Team ERROR");
						self_.deleteTeamFinishStatus = DeleteTeamFinishStatus.Error;
					} else {
						Debug.Log("Result Delete Team finish: " + www.text);
						// Only the exact text "0" counts as success. A reply such as "0\n" or "1"
						// is treated as an error.
						if (www.text == "0") {
							self_.deleteTeamFinishStatus = DeleteTeamFinishStatus.OK;
							// On success, the local team arrays are updated for this tag through
							// ChangeInTeamArrays in Tag mode, so the local state changes only
							// after the server accepts.
							self_.basPlayer.ChangeInTeamArrays(tagColors, ChangeMode.Tag, true);
						} else {
							self_.deleteTeamFinishStatus = DeleteTeamFinishStatus.Error;
						}
					}
					// Moving to state 1 makes any later MoveNext return false at once instead of
					// handling the reply twice.
					YieldDefault(1);
					return false;
				}
				// The error code is cleared before validation, so a WWWFail left by an earlier
				// request does not carry into this one.
				self_.BAS_ErrorCode = default(BASErrorCode);
				// Only an empty tag is rejected here. No request is sent, the status becomes Error
				// and enumeration ends while still in state 0.
				if (tagColors == string.Empty) {
					self_.deleteTeamFinishStatus = DeleteTeamFinishStatus.Error;
					return false;
				}
				self_.deleteTeamFinishStatus = DeleteTeamFinishStatus.Deleting;
				self_.wwwTimer = 0;
				// rnd joins two draws from Random.Range(1, 100000), each 1 to 99999, for example
				// "4821_77310", so repeated requests get different URLs.
				url = self_.basSystemPath + "?o=11&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + self_.version;
				form = new WWWForm();
				form.AddField("login", self_.basPlayer.login);
				form.AddField("password_sha1", self_.basPlayer.passwordSha1);
				form.AddField("tag_colors", tagColors);
				// Adding binary data makes WWWForm send the body as multipart form data.
				form.AddBinaryData("binary", new byte[1]);
				www = new WWW(url, form);
				// Yield(2, www) stores state 2 and hands the request to whoever steps the
				// enumerator.
				return Yield(2, www);
			}
		}
	}

	/// <summary>
	/// Holds the invite arguments and creates a new enumerator for each GetEnumerator call, so
	/// every iteration sends its own invite request.
	/// </summary>
	[Serializable]
	internal sealed class InvitePlayerGenerator : Boo.Lang.GenericGenerator<WWW> {
		internal string inviteNick;

		internal string tagColors;

		internal BASManager manager;

		public InvitePlayerGenerator(string inviteNick, string tagColors, BASManager self_) {
			this.inviteNick = inviteNick;
			this.tagColors = tagColors;
			manager = self_;
		}

		public override IEnumerator<WWW> GetEnumerator() => new InvitePlayerEnumerator(inviteNick, tagColors, manager);

		[Serializable]
		internal sealed class InvitePlayerEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal string[] lines;

			internal string inviteNick;

			internal string tagColors;

			internal BASManager manager;

			public InvitePlayerEnumerator(string inviteNick, string tagColors, BASManager self_) {
				this.inviteNick = inviteNick;
				this.tagColors = tagColors;
				manager = self_;
			}

			public override bool MoveNext() {
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						if (www.error == null)
						{
							Debug.Log("Result Invite Player finish: " + www.text);
							lines = www.text.Split("\n".ToCharArray());
							// The two-line log is diagnostic only and does not affect the status.
							if (lines.Length >= 2)
							{
								Debug.Log("Result Invite Player info from server:" + lines[0] + " | " + lines[1] + " | " + lines.Length);
							}
							if (lines.Length <= 0)
							{
								manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.Error;
							}
							else if (lines[0] == "0")
							{
								manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.OK;
								manager.basPlayer.AddPlayerToArrays(lines[1], tagColors);
							}
							else
							{
								// Codes 2 to 6 each map to their own status. Any other text, such
								// as "1" or "", gives Error.
								switch (lines[0])
								{
									case "2":
										manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.LoginBanned;
										break;
									case "3":
										manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.LoginNotActive;
										break;
									case "4":
										manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.LoginNotExists;
										break;
									case "5":
										manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.AlreadyInTeam;
										break;
									case "6":
										manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.AlreadyInvited;
										break;
									default:
										manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.Error;
										break;
								}
							}
						}
						else
						{
							manager.BAS_ErrorCode |= BASErrorCode.WWWFail;
							Debug.Log("Invite Player ERROR");
							manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.Error;
						}
						YieldDefault(1);
						return false;
				}
				manager.BAS_ErrorCode = default(BASErrorCode);
				// An empty nick ends enumeration with Error and sends no request.
				if (inviteNick == string.Empty)
				{
					manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.Error;
					return false;
				}
				manager.invitePlayerFinishStatus = InvitePlayerFinishStatus.Inviting;
				manager.wwwTimer = 0;
				url = manager.basSystemPath + "?o=13&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + manager.version;
				form = new WWWForm();
				form.AddField("login", manager.basPlayer.login);
				form.AddField("password_sha1", manager.basPlayer.passwordSha1);
				// The nick is lower-cased before StaticVariables.ColorsToHTML is applied, so "Bob"
				// and "bob" send the same value.
				form.AddField("invite_nick", StaticVariables.ColorsToHTML(inviteNick.ToLower(), true));
				form.AddField("tag_colors", tagColors);
				form.AddBinaryData("binary", new byte[1]);
				www = new WWW(url, form);
				return Yield(2, www);
			}
		}
	}

	/// <summary>
	/// Fetches the player's state in one reply. It reads a temporary password, team invitations,
	/// owned items, keys and pro data, and then checks a checksum over part of that data.
	/// </summary>
	[Serializable]
	internal sealed class GetInformationFromServerGenerator : Boo.Lang.GenericGenerator<WWW> {
		internal bool generatePasswordTmp;

		internal BASManager manager;

		public GetInformationFromServerGenerator(bool generatePasswordTmp, BASManager self_) {
			this.generatePasswordTmp = generatePasswordTmp;
			manager = self_;
		}

		public override IEnumerator<WWW> GetEnumerator() => new GetInformationFromServerEnumerator(generatePasswordTmp, manager);

		[Serializable]
		internal sealed class GetInformationFromServerEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal string[] lines;

			/// <summary>
			/// index is a cursor into lines. Every read advances it, so the order of reads below
			/// must match the order of lines in the reply.
			/// </summary>
			internal int index;

			internal int invitationCount;

			internal int playerCount;

			internal CBASTeam team;

			internal CBASTeamPlayer player;

			internal string value;

			internal int upgradeCount;

			internal int i;

			internal int j;

			internal CBASTeamUpgrade upgrade;

			internal int itemCount;

			/// <summary>
			/// checkData collects the item count, item ids, key count, pro level and expiry text,
			/// each preceded by "\n", for the checksum comparison.
			/// </summary>
			internal string checkData;

			internal int itemId;

			internal string proExpDateTimeText;

			internal string checksum;

			internal bool generatePasswordTmp;

			internal BASManager manager;

			public GetInformationFromServerEnumerator(bool generatePasswordTmp, BASManager self_) {
				this.generatePasswordTmp = generatePasswordTmp;
				manager = self_;
			}

			public override bool MoveNext() {
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						if (www.error == null)
						{
							lines = www.text.Split("\n".ToCharArray());
							index = 0;
							if (lines.Length > 0)
							{
								if (lines[index] == "0")
								{
									manager.getInformationFromServerFinishStatus = GetInformationFromServerFinishStatus.OK;
								}
								else
								{
									manager.getInformationFromServerFinishStatus = GetInformationFromServerFinishStatus.Error;
								}
							}
							else
							{
								manager.getInformationFromServerFinishStatus = GetInformationFromServerFinishStatus.Error;
							}
							// With fewer than three lines, only the status is set and the player
							// data is left as it was.
							if (lines.Length >= 3)
							{
								if (lines[1] != string.Empty)
								{
									// An empty second line keeps the current temporary password.
									manager.basPlayer.passwordTmp = lines[1];
								}
								index = 2;
								invitationCount = 0;
								// A failed parse leaves invitationCount at 0, so the invitation
								// list is just cleared.
								int.TryParse(lines[index++], out invitationCount);
								manager.basPlayer.teamInvitations.Clear();
								if (invitationCount > 0)
								{
									playerCount = 0;
									team = null;
									player = null;
									value = null;
									upgradeCount = 0;
									i = 0;
									// Each invitation is laid out as tag, name and creation time,
									// then an upgrade count and that many upgrade ids, then a
									// player count and four lines per player: nick, rank, status
									// and join time.
									while (i < invitationCount)
									{
										if (lines.Length < index + 3)
										{
											// A reply cut short stops here with the invitations
											// parsed so far. The items, keys and pro fields keep
											// their earlier values, and the state stays 2.
											return false;
										}
										team = new CBASTeam();
										team.tagColors = lines[index++];
										team.name = lines[index++];
										team.createDateTime = lines[index++];
										if (lines.Length >= index + 1)
										{
											upgradeCount = 0;
											int.TryParse(lines[index++], out upgradeCount);
											j = 0;
											while (j < upgradeCount)
											{
												upgrade = new CBASTeamUpgrade();
												upgrade.upgradeID = 0;
												int.TryParse(lines[index++], out upgrade.upgradeID);
												team.teamUpgrades.Add(upgrade);
												j++;
											}
										}
										if (lines.Length < index + 1)
										{
											return false;
										}
										playerCount = 0;
										int.TryParse(lines[index++], out playerCount);
										if (playerCount > 0)
										{
											for (j = 0; j < playerCount; j++)
											{
												// A player is read only when enough lines remain.
												// Otherwise that slot is skipped without moving the
												// cursor.
												if (lines.Length >= index + 3)
												{
													player = new CBASTeamPlayer();
													player.nickColors = lines[index++];
													value = lines[index++];
													// A rank or status text other than the listed ones
													// leaves the CBASTeamPlayer field at whatever value
													// it had when created.
													if (value == "OWNER")
													{
														player.rank = TeamPlayerRank.Owner;
													}
													else if (value == "PLAYER")
													{
														player.rank = TeamPlayerRank.Player;
													}
													value = lines[index++];
													if (value == "INVITATION")
													{
														player.status = TeamPlayerStatus.Invitation;
													}
													else if (value == "ACTIVE")
													{
														player.status = TeamPlayerStatus.Active;
													}
													player.joinDateTime = lines[index++];
													team.players.Add(player);
												}
											}
											// Players are sorted once per team, after all of them
											// are added.
											team.SortPlayers();
										}
										manager.basPlayer.teamInvitations.Add(team);
										i++;
									}
								}
								// All item flags are cleared first, so only ids in this reply end
								// up owned.
								for (i = 0; i < manager.basPlayer.items.Length; i++)
								{
									manager.basPlayer.items[i] = false;
								}
								itemCount = 0;
								if (lines.Length >= index + 1)
								{
									int.TryParse(lines[index++], out itemCount);
								}
								checkData = string.Empty;
								// Example: with 2 items, ids 5 and 9, 3 keys, pro level 1 and
								// expiry text X, checkData becomes "\n2\n5\n9\n3\n1\nX".
								checkData = checkData + "\n" + itemCount;
								if (itemCount > 0)
								{
									for (i = 0; i < itemCount; i++)
									{
										if (lines.Length >= index + 1)
										{
											itemId = 0;
											if (int.TryParse(lines[index++], out itemId))
											{
												// An id outside the items array sets no flag, but it
												// is still added to checkData so the checksum covers
												// the reply as sent. An id that fails to parse is
												// left out of both.
												if (itemId >= 0 && itemId < manager.basPlayer.items.Length)
												{
													manager.basPlayer.items[itemId] = true;
												}
												checkData = checkData + "\n" + itemId;
											}
										}
									}
								}
								// AddProItems runs after the reply's item flags are set and before
								// the pro level is read from this reply.
								manager.AddProItems(manager.basPlayer, true);
								manager.basPlayer.keyCount = 0;
								int.TryParse(lines[index++], out manager.basPlayer.keyCount);
								checkData = checkData + "\n" + manager.basPlayer.keyCount;
								manager.basPlayer.proLevel = 0;
								int.TryParse(lines[index++], out manager.basPlayer.proLevel);
								checkData = checkData + "\n" + manager.basPlayer.proLevel;
								proExpDateTimeText = lines[index++];
								manager.basPlayer.proExpDateTime = StaticVariables.StrDateTimeToTime(proExpDateTimeText);
								checkData = checkData + "\n" + proExpDateTimeText;
								manager.it = 0;
								// After the expiry line is read, index - 2 points at the pro-level
								// line, so it receives the same value as proLevel.
								int.TryParse(lines[index - 2], out manager.it);
								// The expected checksum is the Sha1Sum of manager.sw placed on
								// both sides of checkData.
								checksum = StaticVariables.Sha1Sum(manager.sw + checkData + manager.sw);
								if (index < lines.Length)
								{
									// A matching checksum line keeps all the parsed values and
									// ends the enumeration normally.
									if (lines[index++] == checksum)
									{
										YieldDefault(1);
										return false;
									}
								}
								// A missing or different checksum resets it, every item flag, pro
								// level, keys and box count, and sets loginFinishStatus, not the
								// info status, to Error.
								manager.it = 0;
								for (i = 0; i < manager.basPlayer.items.Length; i++)
								{
									manager.basPlayer.items[i] = false;
								}
								manager.basPlayer.proLevel = 0;
								manager.basPlayer.keyCount = 0;
								manager.basPlayer.boxCount = 0;
								manager.loginFinishStatus = LoginFinishStatus.Error;
								return false;
							}
						}
						else
						{
							manager.BAS_ErrorCode |= BASErrorCode.WWWFail;
							manager.getInformationFromServerFinishStatus = GetInformationFromServerFinishStatus.Error;
						}
						YieldDefault(1);
						return false;
				}
				Debug.Log("GetInformationFromServer(" + generatePasswordTmp + ")");
				manager.getInfoTimer = 0;
				manager.BAS_ErrorCode = default(BASErrorCode);
				manager.getInformationFromServerFinishStatus = GetInformationFromServerFinishStatus.Getting;
				url = manager.basSystemPath + "?o=14&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + manager.version;
				form = new WWWForm();
				form.AddField("login", manager.basPlayer.login);
				form.AddField("password_sha1", manager.basPlayer.passwordSha1);
				form.AddField("generate_password_tmp", (!generatePasswordTmp) ? 0 : 1);
				form.AddBinaryData("binary", new byte[1]);
				www = new WWW(url, form);
				return Yield(2, www);
			}
		}
	}

	/// <summary>
	/// Sends the player's answer to a team invitation identified by tagColors and updates the local
	/// invitation and team lists to match.
	/// </summary>
	[Serializable]
	internal sealed class TeamInvitationConfirmGenerator : Boo.Lang.GenericGenerator<WWW> {
		internal string tagColors;

		internal bool accepted;

		internal BASManager manager;

		public TeamInvitationConfirmGenerator(string tagColors, bool accepted, BASManager self_) {
			this.tagColors = tagColors;
			this.accepted = accepted;
			manager = self_;
		}

		public override IEnumerator<WWW> GetEnumerator() => new TeamInvitationConfirmEnumerator(tagColors, accepted, manager);

		[Serializable]
		internal sealed class TeamInvitationConfirmEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator {
			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal string tagColors;

			internal bool accepted;

			internal BASManager manager;

			public TeamInvitationConfirmEnumerator(string tagColors, bool accepted, BASManager self_) {
				this.tagColors = tagColors;
				this.accepted = accepted;
				manager = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
				case 1:
					return false;
				case 2:
					if (www.error != null) {
						manager.BAS_ErrorCode |= BASErrorCode.WWWFail;
						Debug.Log("TeamInvitationConfirm ERROR");
						manager.teamInvitationsFinishStatus = TeamInvitationsFinishStatus.Error;
					} else {
						Debug.Log("Result TeamInvitationConfirm finish: " + www.text);
						if (www.text == "0") {
							manager.teamInvitationsFinishStatus = TeamInvitationsFinishStatus.OK;
							// On success, an accepted invitation is moved to the player's teams
							// through TeamInvsToBelong. A declined one is changed in the arrays in
							// TagInv mode.
							if (accepted) {
								manager.basPlayer.TeamInvsToBelong(tagColors);
							} else {
								manager.basPlayer.ChangeInTeamArrays(tagColors, ChangeMode.TagInv, true);
							}
						} else if (www.text == "2") {
							// "2" is the only specific refusal code here and maps to TooManyTeams,
							// with the local lists left unchanged.
							manager.teamInvitationsFinishStatus = TeamInvitationsFinishStatus.TooManyTeams;
						} else {
							manager.teamInvitationsFinishStatus = TeamInvitationsFinishStatus.Error;
						}
					}
					YieldDefault(1);
					return false;
				}
				manager.BAS_ErrorCode = default(BASErrorCode);
				if (tagColors == string.Empty) {
					manager.teamInvitationsFinishStatus = TeamInvitationsFinishStatus.Error;
					return false;
				}
				manager.teamInvitationsFinishStatus = TeamInvitationsFinishStatus.Updating;
				manager.wwwTimer = 0;
				url = manager.basSystemPath + "?o=15&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + manager.version;
				form = new WWWForm();
				form.AddField("login", manager.basPlayer.login);
				form.AddField("password_sha1", manager.basPlayer.passwordSha1);
				form.AddField("tag_colors", tagColors);
				// The accepted flag is sent as 1 or 0.
				form.AddField("accepted", (!accepted) ? 0 : 1);
				form.AddBinaryData("binary", new byte[1]);
				www = new WWW(url, form);
				return Yield(2, www);
			}
		}
	}

	/// <summary>
	/// Asks the server to send a reset code to an email, after CheckPasswordResetData accepts the
	/// address. The reply "0" means sent and "1" means the address is unknown.
	/// </summary>
	[Serializable]
	internal sealed class SendPasswordResetCodeGenerator : Boo.Lang.GenericGenerator<WWW> {
		internal string email;

		internal BASManager manager;

		public SendPasswordResetCodeGenerator(string email, BASManager self_) {
			this.email = email;
			manager = self_;
		}

		public override IEnumerator<WWW> GetEnumerator() => new SendPasswordResetCodeEnumerator(email, manager);

		[Serializable]
		internal sealed class SendPasswordResetCodeEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal PasswordResetErrorCode errorCode;

			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal string email;

			internal BASManager manager;

			public SendPasswordResetCodeEnumerator(string email, BASManager self_) {
				this.email = email;
				manager = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
					case 1:
						return false;
					case 2:
						if (www.error == null) {
							Debug.Log("Result SendPasswordResetCode finish: " + www.text);
							if (www.text == "0") {
								manager.passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.OK;
							} else if (www.text == "1") {
								manager.passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.EMailNotExists;
							} else {
								manager.passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.Error;
							}
						} else {
							manager.BAS_ErrorCode |= BASErrorCode.WWWFail;
							Debug.Log("SendPasswordResetCode ERROR");
							manager.passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.Error;
						}
						YieldDefault(1);
						return false;
				}
				manager.BAS_ErrorCode = default(BASErrorCode);
				// Any non-default result from CheckPasswordResetData ends the enumeration with
				// Error before any request is made.
				errorCode = manager.CheckPasswordResetData(email);
				if (errorCode != default(PasswordResetErrorCode)) {
					manager.passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.Error;
					Debug.Log("Checking Data Wrong");
					return false;
				}
				manager.passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.Generating;
				manager.wwwTimer = 0;
				// The email is lower-cased only after validation and is sent that way.
				email = email.ToLower();
				url = manager.basSystemPath + "?o=16&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + manager.version;
				form = new WWWForm();
				form.AddField("email", email);
				form.AddBinaryData("binary", new byte[1]);
				www = new WWW(url, form);
				return Yield(2, www);
			}
		}
	}

	/// <summary>
	/// Changes the password either with the old password or with a reset code, chosen by whether
	/// resetCode is empty, and stores the new hash locally when the old-password path succeeds.
	/// </summary>
	[Serializable]
	internal sealed class ChangePasswordGenerator : Boo.Lang.GenericGenerator<WWW> {
		internal string resetCode;

		internal string oldPassword;

		internal string newPassword;

		internal string newPasswordConfirmation;

		internal BASManager manager;

		public ChangePasswordGenerator(string resetCode, string oldPassword, string newPassword, string newPasswordConfirmation, BASManager self_) {
			this.resetCode = resetCode;
			this.oldPassword = oldPassword;
			this.newPassword = newPassword;
			this.newPasswordConfirmation = newPasswordConfirmation;
			manager = self_;
		}

		public override IEnumerator<WWW> GetEnumerator() => new ChangePasswordEnumerator(resetCode, oldPassword, newPassword, newPasswordConfirmation, manager);

		[Serializable]
		internal sealed class ChangePasswordEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal PasswordChangeErrorCode errorCode;

			internal string url;

			internal WWWForm form;

			internal WWW www;

			internal string resetCode;

			internal string oldPassword;

			internal string newPassword;

			internal string newPasswordConfirmation;

			internal BASManager manager;

			public ChangePasswordEnumerator(string resetCode, string oldPassword, string newPassword, string newPasswordConfirmation, BASManager self_) {
				this.resetCode = resetCode;
				this.oldPassword = oldPassword;
				this.newPassword = newPassword;
				this.newPasswordConfirmation = newPasswordConfirmation;
				manager = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
					case 1:
						return false;
					case 2:
						if (www.error == null) {
							Debug.Log("Result ChangePassword finish: " + www.text);
							if (www.text == "0") {
								manager.passwordChangeFinishStatus = PasswordChangeFinishStatus.OK;
								// The local hash is replaced only for a logged-in player who sent
								// both an old and a new password. A reset-code change therefore
								// does not touch the stored hash.
								if (manager.basPlayer.loginStatus == LoginStatus.Logged && oldPassword != string.Empty && newPassword != string.Empty) {
									manager.basPlayer.passwordSha1 = StaticVariables.Sha1Sum(newPassword);
									// The new hash is saved under "BAS_password" and flushed with
									// PlayerPrefs.Save, so it persists across restarts.
									PlayerPrefs.SetString("BAS_password", manager.basPlayer.passwordSha1);
									PlayerPrefs.Save();
								}
							} else if (www.text == "1") {
								// "1" and "2" separate a wrong old password from a wrong reset
								// code. Any other text gives Error.
								manager.passwordChangeFinishStatus = PasswordChangeFinishStatus.OldPasswordWrong;
							} else if (www.text == "2") {
								manager.passwordChangeFinishStatus = PasswordChangeFinishStatus.ResetCodeWrong;
							} else {
								manager.passwordChangeFinishStatus = PasswordChangeFinishStatus.Error;
							}
						} else {
							manager.BAS_ErrorCode |= BASErrorCode.WWWFail;
							Debug.Log("ChangePassword ERROR");
							manager.passwordChangeFinishStatus = PasswordChangeFinishStatus.Error;
						}
						YieldDefault(1);
						return false;
				}
				manager.BAS_ErrorCode = default(BASErrorCode);
				errorCode = default(PasswordChangeErrorCode);
				// An empty resetCode selects the old-password checks. Otherwise the reset-code
				// checks run on the code and the new password pair.
				if (resetCode == string.Empty) {
					errorCode = manager.CheckPasswordChangeData(oldPassword, newPassword, newPasswordConfirmation);
				} else {
					errorCode = manager.CheckPasswordResetChangeData(resetCode, newPassword, newPasswordConfirmation);
				}
				if (errorCode != default(PasswordChangeErrorCode)) {
					manager.passwordChangeFinishStatus = PasswordChangeFinishStatus.Error;
					Debug.Log("Checking Data Wrong");
					return false;
				}
				manager.passwordChangeFinishStatus = PasswordChangeFinishStatus.Changing;
				manager.wwwTimer = 0;
				url = manager.basSystemPath + "?o=17&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + manager.version;
				form = new WWWForm();
				// The login field is empty unless the player is logged in, which lets the
				// reset-code path work while logged out.
				form.AddField("login", (manager.basPlayer.loginStatus != LoginStatus.Logged) ? string.Empty : manager.basPlayer.login);
				form.AddField("reset_code", resetCode);
				form.AddField("old_password", oldPassword);
				form.AddField("new_password", newPassword);
				form.AddField("new_password_confirmation", newPasswordConfirmation);
				form.AddBinaryData("binary", new byte[1]);
				www = new WWW(url, form);
				return Yield(2, www);
			}
		}
	}
}
