/*
 * Coroutines that post forms to a server script for team management, tag availability checks, user
 * panel and team edits, invitations and password reset, plus the synchronous checks that validate
 * their input first. Every coroutine clears BAS_ErrorCode and sets its own finish-status field,
 * which callers poll while the request runs; most also reset wwwTimer. The reply text is a short
 * numeric code that the coroutine maps to a status value. Only on success is the local basPlayer
 * data changed, so it matches the server only after an OK status. The methods returning
 * IEnumerator must be run as Unity coroutines so that yield return www waits for the response.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public partial class BASManager : MonoBehaviour
{
	/// <summary>
	/// Validates locally, sends the team creation request and, on reply "0", adds a new team owned
	/// by the current player to the player's local lists.
	/// </summary>
	public virtual IEnumerator CreateTeam(string tag, string tagColors, string name)
	{
		BAS_ErrorCode = BASErrorCode.None;
		// The returned error code is only compared against None; callers see Error in the status
		// but not which check failed.
		CreateTeamErrorCode errorCode = CheckTeamCreationData(tag, tagColors, name);
			
		// When validation fails, no request is sent and the status goes straight to Error.
		if(errorCode != CreateTeamErrorCode.None)
		{
			createTeamFinishStatus = CreateTeamFinishStatus.Error;
			Debug.Log("Checking Create Team Data Wrong");
			yield break;
		}
		
		// The Creating status is set before the yield, so a caller polling the status sees the
		// request as in progress until the reply arrives.
		createTeamFinishStatus = CreateTeamFinishStatus.Creating;
		wwwTimer = 0;
		
		tag = tag.ToLower();
		
		// Random.Range with ints excludes the maximum, so each random part is between 1 and 99999;
		// this gives each call a different URL, while the o value selects the server operation.
		String url = basSystemPath + "?o=6" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("login", basPlayer.login);
		wwwForm.AddField("password_sha1", basPlayer.passwordSha1);
		wwwForm.AddField("tag", tag);
		wwwForm.AddField("tag_colors", tagColors);
		wwwForm.AddField("name", name);
		// A one-byte binary field is added to every form in this class, which makes WWWForm encode
		// the body as multipart form data.
		wwwForm.AddBinaryData("binary",new byte[1]);
		WWW www = new WWW(url, wwwForm); 
		
		yield return www;
		
		// A transport failure ORs WWWFail into BAS_ErrorCode, which was cleared at the start of
		// the call, so the flag belongs to this request.
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
			
			Debug.Log("Team Creation ERROR");
			
			createTeamFinishStatus = CreateTeamFinishStatus.Error;
		}
		else
		{
			Debug.Log("Team Creation finish: " + www.text);
			
			// Reply codes: "0" created, "1" tag already taken, "2" player has too many teams; any
			// other text counts as Error.
			if(www.text == "0")
			{
				createTeamFinishStatus = CreateTeamFinishStatus.OK;
				
				//Setting and refres in local structures
				CBASTeam teamTmp = null;
				CBASTeamPlayer playerTmp = null;
				
				// The local team is built from the submitted values instead of being reloaded from
				// the server, so fields the server might assign are not filled here.
				teamTmp = new CBASTeam();
				playerTmp = new CBASTeamPlayer();
				
				teamTmp.tagColors = tagColors;
				teamTmp.name = name;
				teamTmp.createDateTime = "Today";
				
				playerTmp.nickColors = basPlayer.nickColors;
				// The creator is stored as the Owner with Active status, and the team goes into
				// both teamsBelong and teamsOwned.
				playerTmp.rank = TeamPlayerRank.Owner;
				playerTmp.status = TeamPlayerStatus.Active;
				playerTmp.joinDateTime = "Today";
				
				teamTmp.players.Add(playerTmp);
				teamTmp.SortPlayers();
				
				basPlayer.teamsBelong.Add(teamTmp);
				basPlayer.teamsOwned.Add(teamTmp);
			}
			else if(www.text == "1")
			{
				createTeamFinishStatus = CreateTeamFinishStatus.TagInUse;
			}
			else if(www.text == "2")
			{
				createTeamFinishStatus = CreateTeamFinishStatus.TooManyTeams;
			}
			else
			{
				createTeamFinishStatus = CreateTeamFinishStatus.Error;
			}
		}
	}
	
	/// <summary>
	/// Returns false for null; the pattern allows lowercase ASCII letters, digits, underscore and
	/// the listed punctuation, with no uppercase letters and no caret. Because of the * quantifier,
	/// an empty string matches and returns true.
	/// </summary>
	public virtual Boolean CheckTeamTag(String tag)
	{
		String pattern = @"^[a-z0-9_\\\(\)\[\]\{\}\'\~\/\`\:\;\|\$\-\!\@\#\%\&\*\?\,\.\+\=\""]*$";
		
		if(tag != null && Regex.IsMatch(tag, pattern))
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Accepts the same set as the plain tag check plus uppercase letters and the caret; null fails
	/// and the empty string passes.
	/// </summary>
	public virtual Boolean CheckTeamTagColors(String tagColors)
	{
		String pattern = @"^[a-zA-Z0-9_\\\(\)\[\]\{\}\'\~\/\`\:\;\|\^\$\-\!\@\#\%\&\*\?\,\.\+\=\""]*$";
		
		if(tagColors != null && Regex.IsMatch(tagColors, pattern))
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Team names may contain only ASCII letters, digits and spaces, so "Red Team 2" passes and
	/// "Red-Team" fails; the empty string passes.
	/// </summary>
	public virtual Boolean CheckTeamName(String name)
	{
		String pattern = @"^[a-zA-Z0-9 ]*$";
		
		if(name != null && Regex.IsMatch(name, pattern))
			return true;
		
		return false;
	}
	
	//Check Create Team Data
	public virtual CreateTeamErrorCode CheckTeamCreationData(String tag, String tagColors, String name)
	{
		// Each failed check ORs in its own flag, so several problems can be reported together;
		// None means every check passed.
		CreateTeamErrorCode createTeamErrorCode = CreateTeamErrorCode.None;
		
		// The plain tag must equal what StaticVariables.ColorsToHTML returns for the lowercased
		// colored tag, which keeps the two forms consistent. tagColors must not be null, because
		// ToLower is called on it.
		if(tag != StaticVariables.ColorsToHTML(tagColors.ToLower(), true)) createTeamErrorCode = createTeamErrorCode | CreateTeamErrorCode.TagsDontMatch;
		
		if(!CheckTeamTag(tag)) createTeamErrorCode = createTeamErrorCode | CreateTeamErrorCode.TagWrong;
		if(!CheckTeamTagColors(tagColors)) createTeamErrorCode = createTeamErrorCode | CreateTeamErrorCode.TagColorsWrong;
		if(!CheckTeamName(name)) createTeamErrorCode = createTeamErrorCode | CreateTeamErrorCode.NameWrong;
			
		return createTeamErrorCode;
	}
		
	/// <summary>
	/// Asks the server whether a tag is free; there is no local validation and wwwTimer is not
	/// reset here.
	/// </summary>
	public virtual IEnumerator CheckTagAvailability(String tag)
	{
		BAS_ErrorCode = BASErrorCode.None;
		tagAvaCheckStatus = TagAvaCheckStatus.Checking;
		
		// The tag being checked is recorded before the yield so that the response can be matched
		// to the latest request.
		checkingTag = tag;
			
		String url = basSystemPath + "?o=7" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("tag", tag);
		wwwForm.AddBinaryData("binary",new byte[1]);
		WWW www = new WWW(url, wwwForm); 
		
		yield return www;
		
		// If another call changed checkingTag while this request was running, this stale reply is
		// dropped and the newer call alone sets the status.
		if(checkingTag != tag)
		{
			//Ignoring response if currently checking tag has changed
			yield break;
		}
		
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
			
			Debug.Log("Tag Checking ERROR");
			
			tagAvaCheckStatus = TagAvaCheckStatus.Checked_ERROR;
		}
		else
		{
			Debug.Log("Tag check: " + www.text);
			
			// The codes run the other way from the other operations here: "1" means the tag is
			// available and "0" means it is taken.
			if(www.text == "1")
			{
				tagAvaCheckStatus = TagAvaCheckStatus.Checked_OK;
			}
			else if(www.text == "0")
			{
				tagAvaCheckStatus = TagAvaCheckStatus.Checked_NOTOK;
			}
			else
			{
				tagAvaCheckStatus = TagAvaCheckStatus.Checked_ERROR;
			}
		}
	}
	
	public virtual IEnumerator UpdateUserPanelInfo(String newNickColors, String newTagColors)
	{
		BAS_ErrorCode = BASErrorCode.None;
		// Only the new nick is validated against the login; newTagColors is sent without any local
		// check.
		UpdateUserPanelInfoErrorCode errorCode = CheckUpdateUserPanelInfoData(basPlayer.login, newNickColors);
			
		if(errorCode != UpdateUserPanelInfoErrorCode.None)
		{
			updateUserPanelInfoFinishStatus = UpdateUserPanelInfoFinishStatus.Error;
			Debug.Log("Checking Data Wrong");
			yield break;
		}
		
		updateUserPanelInfoFinishStatus = UpdateUserPanelInfoFinishStatus.Updating;
		wwwTimer = 0;
		
		String url = basSystemPath + "?o=8" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("login", basPlayer.login);
		wwwForm.AddField("password_sha1", basPlayer.passwordSha1);
		wwwForm.AddField("new_nick_colors", newNickColors);
		wwwForm.AddField("new_tag_colors", newTagColors);
		wwwForm.AddBinaryData("binary",new byte[1]);
		WWW www = new WWW(url, wwwForm); 
		
		yield return www;
		
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
			
			Debug.Log("Update User Panel ERROR");
			
			updateUserPanelInfoFinishStatus = UpdateUserPanelInfoFinishStatus.Error;
		}
		else
		{
			Debug.Log("Result Update User Panel finish: " + www.text);
			
			// On success the new nick is written to basPlayer, to StaticVariables.nick and to the
			// team lists, so every local copy shows the new colors.
			if(www.text == "0")
			{
				updateUserPanelInfoFinishStatus = UpdateUserPanelInfoFinishStatus.OK;
				
				//Update local structures
				basPlayer.nickColors = newNickColors;
				StaticVariables.nick = newNickColors;
				
				basPlayer.currentTagColors = newTagColors;
				
				basPlayer.ChangeInTeamArrays(newNickColors, ChangeMode.Nick, false);
			}
			else
			{
				updateUserPanelInfoFinishStatus = UpdateUserPanelInfoFinishStatus.Error;
			}
		}
	}
	
	public virtual UpdateUserPanelInfoErrorCode CheckUpdateUserPanelInfoData(String login, String newNickColors)
	{
		UpdateUserPanelInfoErrorCode errorCode = UpdateUserPanelInfoErrorCode.None;
		
		// The login must equal ColorsToHTML of the lowercased colored nick; newNickColors must not
		// be null.
		if(login != StaticVariables.ColorsToHTML(newNickColors.ToLower(), true)) errorCode = errorCode | UpdateUserPanelInfoErrorCode.NicksDontMatch;

		return errorCode;
	}
	
	/// <summary>
	/// Sends new team tag colors and name; this operation does no local validation, so bad values
	/// are caught only by the server.
	/// </summary>
	public virtual IEnumerator UpdateTeamInfo(String newTagColors, String newName)
	{
		BAS_ErrorCode = BASErrorCode.None;
		
		updateTeamInfoFinishStatus = UpdateTeamInfoFinishStatus.Updating;
		wwwTimer = 0;
		
		String url = basSystemPath + "?o=12" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("login", basPlayer.login);
		wwwForm.AddField("password_sha1", basPlayer.passwordSha1);
		wwwForm.AddField("new_tag_colors", newTagColors);
		wwwForm.AddField("new_name", newName);
		wwwForm.AddBinaryData("binary",new byte[1]);
		WWW www = new WWW(url, wwwForm); 
		
		yield return www;
		
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
			
			Debug.Log("Update Team Info ERROR");
			
			updateTeamInfoFinishStatus = UpdateTeamInfoFinishStatus.Error;
		}
		else
		{
			Debug.Log("Result Update Team Info finish: " + www.text);
			
			if(www.text == "0")
			{
				updateTeamInfoFinishStatus = UpdateTeamInfoFinishStatus.OK;
				
				//Update local structures
				basPlayer.ChangeInTeamArrays(newTagColors, ChangeMode.Tag, false);
				basPlayer.ChangeInTeamArrays(newName, ChangeMode.TeamName, false);
			}
			else
			{
				updateTeamInfoFinishStatus = UpdateTeamInfoFinishStatus.Error;
			}
		}
	}
	
	public virtual IEnumerator LeaveTheTeam(String tagColors)
	{
		BAS_ErrorCode = BASErrorCode.None;
		// The empty string is rejected locally, so no request is sent and the status becomes
		// Error.
		if(tagColors == String.Empty)
		{
			updateUserPanelLeaveTheTeamFinishStatus = UpdateUserPanelLeaveTheTeamFinishStatus.Error;
			yield break;
		}
		
		updateUserPanelLeaveTheTeamFinishStatus = UpdateUserPanelLeaveTheTeamFinishStatus.Updating;
		wwwTimer = 0;
		
		String url = basSystemPath + "?o=9" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("login", basPlayer.login);
		wwwForm.AddField("password_sha1", basPlayer.passwordSha1);
		wwwForm.AddField("tag_colors", tagColors);
		wwwForm.AddBinaryData("binary",new byte[1]);
		WWW www = new WWW(url, wwwForm); 
		
		yield return www;
		
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
			
			Debug.Log("Leave The Team ERROR");
			
			updateUserPanelLeaveTheTeamFinishStatus = UpdateUserPanelLeaveTheTeamFinishStatus.Error;
		}
		else
		{
			Debug.Log("Result Leave The Team finish: " + www.text);
			
			if(www.text == "0")
			{
				updateUserPanelLeaveTheTeamFinishStatus = UpdateUserPanelLeaveTheTeamFinishStatus.OK;
				
				//Update local structures
				basPlayer.ChangeInTeamArrays(tagColors, ChangeMode.Tag, true);
			}
			else
			{
				updateUserPanelLeaveTheTeamFinishStatus = UpdateUserPanelLeaveTheTeamFinishStatus.Error;
			}
		}
	}
	
	public virtual IEnumerator RemovePlayer(String nickColors, String tagColors)
	{
		BAS_ErrorCode = BASErrorCode.None;
		
		// Both the player's colored nick and the team's colored tag are required; if either is an
		// empty string, no request is sent.
		if(nickColors == String.Empty || tagColors == String.Empty)
		{
			removePlayerFinishStatus = RemovePlayerFinishStatus.Error;
			yield break;
		}
		
		removePlayerFinishStatus = RemovePlayerFinishStatus.Removing;
		wwwTimer = 0;
		
		String url = basSystemPath + "?o=10" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("login", basPlayer.login);
		wwwForm.AddField("password_sha1", basPlayer.passwordSha1);
		wwwForm.AddField("nick_colors", nickColors);
		wwwForm.AddField("tag_colors", tagColors);
		wwwForm.AddBinaryData("binary",new byte[1]);
		WWW www = new WWW(url, wwwForm); 
		
		yield return www;
		
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
			
			Debug.Log("Remove The Player ERROR");
			
			removePlayerFinishStatus = RemovePlayerFinishStatus.Error;
		}
		else
		{
			Debug.Log("Result Remove The Team finish: " + www.text);
			
			if(www.text == "0")
			{
				removePlayerFinishStatus = RemovePlayerFinishStatus.OK;
				
				//Update local structures
				basPlayer.ChangeInTeamArrays(nickColors, ChangeMode.Nick, true);
			}
			else
			{
				removePlayerFinishStatus = RemovePlayerFinishStatus.Error;
			}
		}
	}
	
	/// <summary>
	/// Deletes the team with the given colored tag on the server and, only after reply "0", updates
	/// the local team lists.
	/// </summary>
	public virtual IEnumerator DeleteTeam(String tagColors)
	{
		BAS_ErrorCode = BASErrorCode.None;
		
		if(tagColors == String.Empty)
		{
			deleteTeamFinishStatus = DeleteTeamFinishStatus.Error;
			yield break;
		}
		
		deleteTeamFinishStatus = DeleteTeamFinishStatus.Deleting;
		wwwTimer = 0;
		
		String url = basSystemPath + "?o=11" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("login", basPlayer.login);
		wwwForm.AddField("password_sha1", basPlayer.passwordSha1);
		wwwForm.AddField("tag_colors", tagColors);
		wwwForm.AddBinaryData("binary",new byte[1]);
		WWW www = new WWW(url, wwwForm); 
		
		yield return www;
		
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
			
			Debug.Log("Delete Team ERROR");
			
			deleteTeamFinishStatus = DeleteTeamFinishStatus.Error;
		}
		else
		{
			Debug.Log("Result Delete Team finish: " + www.text);
			
			if(www.text == "0")
			{
				deleteTeamFinishStatus = DeleteTeamFinishStatus.OK;
				
				//Update local structures
				basPlayer.ChangeInTeamArrays(tagColors, ChangeMode.Tag, true);
			}
			else
			{
				deleteTeamFinishStatus = DeleteTeamFinishStatus.Error;
			}
		}
	}
	
	public virtual IEnumerator InvitePlayer(String inviteNick, String tagColors)
	{
		BAS_ErrorCode = BASErrorCode.None;
		
		if(inviteNick == String.Empty)
		{
			invitePlayerFinishStatus = InvitePlayerFinishStatus.Error;
			yield break;
		}
		
		invitePlayerFinishStatus = InvitePlayerFinishStatus.Inviting;
		wwwTimer = 0;
		
		String url = basSystemPath + "?o=13" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("login", basPlayer.login);
		wwwForm.AddField("password_sha1", basPlayer.passwordSha1);
		// The invited nick is sent as ColorsToHTML of its lowercased text, the same conversion the
		// tag and nick checks use, while tagColors is sent unchanged.
		wwwForm.AddField("invite_nick", StaticVariables.ColorsToHTML(inviteNick.ToLower(), true));
		wwwForm.AddField("tag_colors", tagColors);
		wwwForm.AddBinaryData("binary",new byte[1]);
		WWW www = new WWW(url, wwwForm); 
		
		yield return www;
		
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
			
			Debug.Log("Invite Player ERROR");
			
			invitePlayerFinishStatus = InvitePlayerFinishStatus.Error;
		}
		else
		{
			Debug.Log("Result Invite Player finish: " + www.text);
			
			// The reply has several lines: the first holds the status code and, on success, the
			// second holds the player data that is added locally.
			String[] splitStr = www.text.Split("\n".ToCharArray());
			
			if(splitStr.Length >= 2)
			{
				Debug.Log("Result Invite Player info from server:" + splitStr[0] + " | " + splitStr[1] + " | " + splitStr.Length);
			}
			
			if(splitStr.Length > 0)
			{
				// Example: reply "0\nX" splits into ["0", "X"], so the status is OK and
				// AddPlayerToArrays("X", tagColors) runs. Codes 2 to 6 map to the specific
				// refusals below, and "1" or anything else counts as Error.
				if(splitStr[0] == "0")
				{
					invitePlayerFinishStatus = InvitePlayerFinishStatus.OK;
					
					//Update local structures
					basPlayer.AddPlayerToArrays(splitStr[1], tagColors);
				}
				else if(splitStr[0] == "2")
				{
					invitePlayerFinishStatus = InvitePlayerFinishStatus.LoginBanned;
				}
				else if(splitStr[0] == "3")
				{
					invitePlayerFinishStatus = InvitePlayerFinishStatus.LoginNotActive;
				}
				else if(splitStr[0] == "4")
				{
					invitePlayerFinishStatus = InvitePlayerFinishStatus.LoginNotExists;
				}
				else if(splitStr[0] == "5")
				{
					invitePlayerFinishStatus = InvitePlayerFinishStatus.AlreadyInTeam;
				}
				else if(splitStr[0] == "6")
				{
					invitePlayerFinishStatus = InvitePlayerFinishStatus.AlreadyInvited;
				}
				else
				{
					invitePlayerFinishStatus = InvitePlayerFinishStatus.Error;
				}
			}
			else
			{
				invitePlayerFinishStatus = InvitePlayerFinishStatus.Error;
			}
		}
	}
	
	
	/// <summary>
	/// Accepts or declines a pending invitation to the team with the given colored tag; the choice
	/// is sent as 1 or 0.
	/// </summary>
	public virtual IEnumerator TeamInvitationConfirm(String tagColors, Boolean accepted)
	{
		BAS_ErrorCode = BASErrorCode.None;
		
		if(tagColors == String.Empty)
		{
			teamInvitationsFinishStatus = TeamInvitationsFinishStatus.Error;
			yield break;
		}
		
		teamInvitationsFinishStatus = TeamInvitationsFinishStatus.Updating;
		wwwTimer = 0;
		
		String url = basSystemPath + "?o=15" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("login", basPlayer.login);
		wwwForm.AddField("password_sha1", basPlayer.passwordSha1);
		wwwForm.AddField("tag_colors", tagColors);
		wwwForm.AddField("accepted", accepted ? 1 : 0);
		wwwForm.AddBinaryData("binary",new byte[1]);
		WWW www = new WWW(url, wwwForm); 
		
		yield return www;
		
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
			
			Debug.Log("TeamInvitationConfirm ERROR");
			
			teamInvitationsFinishStatus = TeamInvitationsFinishStatus.Error;
		}
		else
		{
			Debug.Log("Result TeamInvitationConfirm finish: " + www.text);
			
			// After reply "0", accepting moves the invitation into the player's teams through
			// TeamInvsToBelong, while declining drops it from the local invitation entries with
			// ChangeMode.TagInv.
			if(www.text == "0")
			{
				teamInvitationsFinishStatus = TeamInvitationsFinishStatus.OK;
				
				//Update local structures
				if(accepted)
				{
					basPlayer.TeamInvsToBelong(tagColors);
				}
				else
				{
					basPlayer.ChangeInTeamArrays(tagColors, ChangeMode.TagInv, true);
				}
			}
			else if(www.text == "2")
			{
				// "2" has the same meaning as in CreateTeam: accepting would put the player over
				// the team limit.
				teamInvitationsFinishStatus = TeamInvitationsFinishStatus.TooManyTeams;
			}
			else
			{
				teamInvitationsFinishStatus = TeamInvitationsFinishStatus.Error;
			}
		}
	}
	
	/// <summary>
	/// The length check and the CheckEmail check are independent, so a short and malformed address
	/// returns both flags; email must not be null.
	/// </summary>
	public virtual PasswordResetErrorCode CheckPasswordResetData(String email)
	{
		PasswordResetErrorCode passwordResetErrorCode = PasswordResetErrorCode.None;
		
		if(email.Length < minEMailLength) passwordResetErrorCode = passwordResetErrorCode | PasswordResetErrorCode.EMailTooShort;
		if(!CheckEmail(email)) passwordResetErrorCode = passwordResetErrorCode | PasswordResetErrorCode.EMailWrong;
			
		return passwordResetErrorCode;
	}
	
	public virtual IEnumerator SendPasswordResetCode(String email)
	{
		BAS_ErrorCode = BASErrorCode.None;
		
		PasswordResetErrorCode errorCode = CheckPasswordResetData(email);
		
		if(errorCode != PasswordResetErrorCode.None)
		{
			passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.Error;
			Debug.Log("Checking Data Wrong");
			yield break;
		}
		
		passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.Generating;
		wwwTimer = 0;
		
		// The address is lowercased only after it is validated, so the server always gets it in
		// lowercase.
		email = email.ToLower();
		
		String url = basSystemPath + "?o=16" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
		
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("email", email);
		wwwForm.AddBinaryData("binary",new byte[1]);
		WWW www = new WWW(url, wwwForm); 
		
		yield return www;
		
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
			
			Debug.Log("SendPasswordResetCode ERROR");
			
			passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.Error;
		}
		else
		{
			Debug.Log("Result SendPasswordResetCode finish: " + www.text);
			
			// "0" means the code was generated, "1" means no account has this address, and
			// anything else counts as Error.
			if(www.text == "0")
			{
				passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.OK;
			}
			else if(www.text == "1")
			{
				passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.EMailNotExists;
			}
			else
			{
				passwordResetGenerateCodeFinishStatus = PasswordResetGenerateCodeFinishStatus.Error;
			}
		}
	}
	
	//Check Password Change Data
	public virtual PasswordChangeErrorCode CheckPasswordChangeData(String oldPassword, String newPassword, String newPasswordConfirmation)
	{
		PasswordChangeErrorCode passwordChangeErrorCode = PasswordChangeErrorCode.None;
		
		if(newPassword != newPasswordConfirmation) passwordChangeErrorCode = passwordChangeErrorCode | PasswordChangeErrorCode.NewPasswordsDontMatch;
		
		if(oldPassword.Length < minPasswordLength) passwordChangeErrorCode = passwordChangeErrorCode | PasswordChangeErrorCode.OldPasswordTooShort;
		if(newPassword.Length < minPasswordLength) passwordChangeErrorCode = passwordChangeErrorCode | PasswordChangeErrorCode.NewPasswordTooShort;
		
		if(!CheckPassword(oldPassword)) passwordChangeErrorCode = passwordChangeErrorCode | PasswordChangeErrorCode.OldPasswordWrong;
		if(!CheckPassword(newPassword)) passwordChangeErrorCode = passwordChangeErrorCode | PasswordChangeErrorCode.NewPasswordWrong;
			
		return passwordChangeErrorCode;
	}
	
	//Check Password reset Data
	public virtual PasswordChangeErrorCode CheckPasswordResetChangeData(String resetCode, String newPassword, String newPasswordConfirmation)
	{
		PasswordChangeErrorCode passwordChangeErrorCode = PasswordChangeErrorCode.None;
		
		if(newPassword != newPasswordConfirmation) passwordChangeErrorCode = passwordChangeErrorCode | PasswordChangeErrorCode.NewPasswordsDontMatch;
		
		if(resetCode.Length != passwordResetCodeLength) passwordChangeErrorCode = passwordChangeErrorCode | PasswordChangeErrorCode.ResetCodeWrongLength;
		
		if(newPassword.Length < minPasswordLength) passwordChangeErrorCode = passwordChangeErrorCode | PasswordChangeErrorCode.NewPasswordTooShort;
		
		if(!CheckPassword(newPassword)) passwordChangeErrorCode = passwordChangeErrorCode | PasswordChangeErrorCode.NewPasswordWrong;
			
		return passwordChangeErrorCode;
	}
}
