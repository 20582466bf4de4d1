/*
 * Draws Unity immediate-mode GUI screens on Menu for three tasks: inviting a player to an owned
 * team, accepting or rejecting received team invitations, and requesting a password reset code.
 * Each form screen starts a BASManager coroutine and switches menuState to a matching "Finish"
 * screen in the same click. The Finish screen reads a BASManager status field on every GUI pass to
 * choose its message and the screen its button returns to. Typed text, list selections and the
 * menuJustOpened focus flag live in Menu fields, so they survive from one GUI pass to the next.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class Menu : MonoBehaviour
{
	public virtual void MenuBasAccUserPanelTeamManageInvitePlayer()
	{
		string errorColor = BASManager.instance.errorColor;
		bool enterPressed = false;
		// Passes the stored login through StaticVariables.RemoveNewLines on every pass before
		// drawing. The emptiness check and the value sent to InvitePlayer both use that result.
		BAS_UserPanelTeamManageInviteLogin = StaticVariables.RemoveNewLines(BAS_UserPanelTeamManageInviteLogin);
		// The box is 20 px wider and taller than the layout area and starts 10 px further up and
		// left, which gives a frame margin. For example, at a screen width of 1024 the box starts
		// at x = 342 and the area at x = 352.
		GUI.Box(new Rect(Screen.width * 0.5f - 160f - 10f, Screen.height * 0.5f - 70f - 10f, (float)340, (float)160), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 160f, Screen.height * 0.5f - 70f, (float)320, (float)140));
		// Enter is read before the text field is drawn because a focused TextField can consume the
		// key event, which changes Event.current.type to Used.
		if (Event.current.type == EventType.KeyDown)
		{
			if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return)
			{
				enterPressed = true;
			}
		}
		GUILayout.Label("Invite Player", "LabelTitle");
		GUILayout.Space((float)10);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Login/Nick:");
		GUILayout.FlexibleSpace();
		GUI.SetNextControlName("loginField");
		BAS_UserPanelTeamManageInviteLogin = GUILayout.TextField(BAS_UserPanelTeamManageInviteLogin, BASManager.instance.maxLoginLength, (GUILayoutOption[])new GUILayoutOption[2]
		{
			GUILayout.Width((float)200),
			GUILayout.Height((float)27)
		});
		// menuJustOpened is cleared only on a Repaint event. This keeps the focus request alive
		// through the Layout pass until the frame in which it is actually drawn.
		if (menuJustOpened)
		{
			GUI.FocusControl("loginField");
			if (Event.current.type == EventType.Repaint)
			{
				menuJustOpened = false;
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Cancel", (GUILayoutOption[])new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}))
		{
			menuState = MenuState.BAS_AccUserPanelTeamManage;
		}
		// An empty login disables the Invite button. The GUI.enabled test in the next condition
		// also stops Enter from submitting an empty login.
		if (BAS_UserPanelTeamManageInviteLogin.Length == 0)
		{
			GUI.enabled = false;
		}
		if (GUILayout.Button("Invite", (GUILayoutOption[])new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}) || (GUI.enabled && enterPressed == true))
		{
			// The screen switches to the result view before the coroutine starts, so the next pass
			// already shows the InvitePlayerFinish screen.
			menuState = MenuState.BAS_AccUserPanelTeamManageInvitePlayerFinish;
			// The team chosen on the manage screen is looked up by BAS_UserPanelTeamManage in
			// teamsOwned, and its tagColors identify the team to InvitePlayer.
			CBASTeam cBASTeam = (BASManager.instance.basPlayer.teamsOwned[BAS_UserPanelTeamManage] as CBASTeam);
			StartCoroutine(BASManager.instance.InvitePlayer(BAS_UserPanelTeamManageInviteLogin, cBASTeam.tagColors));
		}
		// GUI.enabled is restored so controls drawn later, here and in other screens, are not left
		// greyed out.
		GUI.enabled = true;
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	public virtual void MenuBasAccUserPanelTeamManageInvitePlayerFinish()
	{
		bool enterPressed = false;
		// Enter is captured first, before any control can consume the key event, so Enter acts
		// like the button below.
		if (Event.current.type == EventType.KeyDown)
		{
			if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return)
			{
				enterPressed = true;
			}
		}
		string errorColor = BASManager.instance.errorColor;
		GUI.Box(new Rect(Screen.width * 0.5f - 240f - 10f, Screen.height * 0.5f - 120f - 10f, (float)500, (float)260), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 240f, Screen.height * 0.5f - 120f, (float)480, (float)240));
		GUILayout.Label("Invite Player", "LabelTitle");
		GUILayout.Space((float)10);
		string buttonLabel = "OK";
		// This local shadows the menuState field and holds where the button will go. By default it
		// returns to the invite form so another login can be tried; only OK sends the player back
		// to team management.
		MenuState menuState = MenuState.BAS_AccUserPanelTeamManageInvitePlayer;
		if (BASManager.instance.invitePlayerFinishStatus == InvitePlayerFinishStatus.Inviting)
		{
			GUILayout.Label("Please wait...");
			buttonLabel = "Cancel";
		}
		else if (BASManager.instance.invitePlayerFinishStatus == InvitePlayerFinishStatus.LoginBanned)
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("This user has been banned.", errorColor));
		}
		else if (BASManager.instance.invitePlayerFinishStatus == InvitePlayerFinishStatus.LoginNotActive)
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("This user is not active yet.", errorColor));
		}
		else if (BASManager.instance.invitePlayerFinishStatus == InvitePlayerFinishStatus.LoginNotExists)
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("This user does not exist.", errorColor));
		}
		else if (BASManager.instance.invitePlayerFinishStatus == InvitePlayerFinishStatus.AlreadyInTeam)
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("This user is already in your team.", errorColor));
		}
		else if (BASManager.instance.invitePlayerFinishStatus == InvitePlayerFinishStatus.AlreadyInvited)
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("This user is already invited to the team.", errorColor));
		}
		else if (BASManager.instance.invitePlayerFinishStatus == InvitePlayerFinishStatus.OK)
		{
			GUILayout.Label("Done!");
			menuState = MenuState.BAS_AccUserPanelTeamManage;
		}
		else
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("Error: Something went wrong. Try again later.", errorColor));
		}
		GUILayout.FlexibleSpace();
		// The button is hidden only while the request is Inviting and wwwTimer is still below
		// buttonTime. For example, with a buttonTime of 5, a wwwTimer of 2 hides it and a wwwTimer
		// of 6 shows "Cancel".
		if (BASManager.instance.invitePlayerFinishStatus != InvitePlayerFinishStatus.Inviting || !(BASManager.instance.wwwTimer < BASManager.instance.buttonTime))
		{
			if (GUILayout.Button(buttonLabel, (GUILayoutOption[])new GUILayoutOption[1]
			{
				GUILayout.Height((float)30)
			}) || enterPressed)
			{
				// this. is required because the local variable named menuState hides the field.
				this.menuState = menuState;
			}
		}
		GUILayout.Space((float)10);
		GUILayout.EndArea();
	}
	public virtual void MenuBasAccTeamInvitations()
	{
		string errorColor = BASManager.instance.errorColor;
		GUI.Box(new Rect(Screen.width * 0.5f - 370f - 10f, Screen.height * 0.5f - 190f - 10f, (float)760, (float)400), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 370f, Screen.height * 0.5f - 190f, (float)740, (float)380));
		GUILayout.Label("Team Invitations", "LabelTitle");
		GUILayout.Space((float)10);
		// With no invitations, only the notice and the Back button are drawn.
		if (BASManager.instance.basPlayer.teamInvitations.length > 0)
		{
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			GUILayout.Label("Team Invitations: ", (GUILayoutOption[])new GUILayoutOption[1]
			{
				GUILayout.Width((float)150)
			});
			BAS_TeamInvitationsScroll = GUILayout.BeginScrollView(BAS_TeamInvitationsScroll, false, true, (GUILayoutOption[])new GUILayoutOption[2]
			{
				GUILayout.Width((float)150),
				GUILayout.Height((float)140)
			});
			// The previous team index is saved so a change of team can be detected after the
			// SelectionGrid call.
			int bAS_TeamInvitations = BAS_TeamInvitations;
			BAS_TeamInvitations = GUILayout.SelectionGrid(BAS_TeamInvitations, BASManager.instance.basPlayer.ArrayToStringArray("teamInvitations", 0, false, string.Empty, false), 1, "ListPosition2", (GUILayoutOption[])new GUILayoutOption[1]
			{
				GUILayout.Width((float)125)
			});
			// When a different team is picked, the player selection goes back to 0 so it indexes
			// into the new team's player list.
			if (bAS_TeamInvitations != BAS_TeamInvitations)
			{
				BAS_TeamInvitationsPlayers = 0;
			}
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			// This gap keeps room in the layout for the team detail area that is drawn by absolute
			// position at x = 160 with a width of 210.
			GUILayout.Space((float)215);
			// A negative index means no team is selected, so the players list and both detail
			// panels are skipped.
			if (BAS_TeamInvitations >= 0)
			{
				GUILayout.BeginVertical();
				GUILayout.Label("Players:", (GUILayoutOption[])new GUILayoutOption[1]
				{
					GUILayout.Width((float)150)
				});
				BAS_TeamInvitationsPlayersScroll = GUILayout.BeginScrollView(BAS_TeamInvitationsPlayersScroll, false, true, (GUILayoutOption[])new GUILayoutOption[2]
				{
					GUILayout.Width((float)150),
					GUILayout.Height((float)140)
				});
				BAS_TeamInvitationsPlayers = GUILayout.SelectionGrid(BAS_TeamInvitationsPlayers, BASManager.instance.basPlayer.ArrayToStringArray("teamInvitationsPlayers", BAS_TeamInvitations, false, string.Empty, false), 1, "ListPosition2", (GUILayoutOption[])new GUILayoutOption[1]
				{
					GUILayout.Width((float)125)
				});
				GUILayout.EndScrollView();
				GUILayout.EndVertical();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			if (BAS_TeamInvitations >= 0)
			{
				CBASTeam cBASTeam = BASManager.instance.basPlayer.teamInvitations[BAS_TeamInvitations] as CBASTeam;
				// Rect values for a nested BeginArea are relative to the enclosing 740x380 area,
				// not to the screen.
				GUILayout.BeginArea(new Rect((float)160, (float)80, (float)210, (float)240));
				GUILayout.Label(RuntimeServices.op_Addition("Tag: ", StaticVariables.ColorsToHTML(cBASTeam.tagColors, false, false, true)));
				GUILayout.Label(RuntimeServices.op_Addition("Name: ", StaticVariables.ColorsToHTML(cBASTeam.name, true)));
				GUILayout.Label(RuntimeServices.op_Addition("Owner: ", StaticVariables.ColorsToHTML(cBASTeam.GetPlayerOwnerString(), false)));
				GUILayout.Label(RuntimeServices.op_Addition("Created: ", StaticVariables.ColorsToHTML(cBASTeam.createDateTime, true)));
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("Accept", (GUILayoutOption[])new GUILayoutOption[2]
				{
					GUILayout.Width((float)75),
					GUILayout.Height((float)30)
				}))
				{
					// Accept and Reject lead to the same result screen; only the boolean passed to
					// TeamInvitationConfirm differs.
					menuState = MenuState.BAS_AccTeamInvitationsFinish;
					StartCoroutine(BASManager.instance.TeamInvitationConfirm(cBASTeam.tagColors, true));
				}
				if (GUILayout.Button("Reject", (GUILayoutOption[])new GUILayoutOption[2]
				{
					GUILayout.Width((float)75),
					GUILayout.Height((float)30)
				}))
				{
					menuState = MenuState.BAS_AccTeamInvitationsFinish;
					StartCoroutine(BASManager.instance.TeamInvitationConfirm(cBASTeam.tagColors, false));
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				GUILayout.BeginArea(new Rect((float)530, (float)80, (float)210, (float)240));
				// The player details come from the selected team's players at
				// BAS_TeamInvitationsPlayers. That index was reset to 0 whenever the team
				// selection changed.
				CBASTeamPlayer cBASTeamPlayer = cBASTeam.players[BAS_TeamInvitationsPlayers] as CBASTeamPlayer;
				GUILayout.Label(RuntimeServices.op_Addition("Nick: ", StaticVariables.ColorsToHTML(cBASTeamPlayer.nickColors, false, false, true)));
				GUILayout.Label(RuntimeServices.op_Addition("Team Rank: ", StaticVariables.ColorsToHTML(cBASTeamPlayer.RankString(), false)));
				GUILayout.Label(RuntimeServices.op_Addition("Team Status: ", StaticVariables.ColorsToHTML(cBASTeamPlayer.StatusString(), false)));
				GUILayout.Label(RuntimeServices.op_Addition("Joined: ", StaticVariables.ColorsToHTML(cBASTeamPlayer.joinDateTime, false)));
				GUILayout.EndArea();
			}
		}
		else
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label("You don't have any team invitations at the moment.");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Back", (GUILayoutOption[])new GUILayoutOption[2]
		{
			GUILayout.Width((float)250),
			GUILayout.Height((float)30)
		}))
		{
			// Besides returning to the main menu, this calls the "ShowDiv" JavaScript function of
			// the hosting web page with "divLoad" and 1 through Application.ExternalCall.
			menuState = MenuState.Main;
			Application.ExternalCall("ShowDiv", new object[2]
			{
				"divLoad",
				1
			});
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	public virtual void MenuBasAccTeamInvitationsFinish()
	{
		string errorColor = BASManager.instance.errorColor;
		GUI.Box(new Rect(Screen.width * 0.5f - 240f - 10f, Screen.height * 0.5f - 120f - 10f, (float)500, (float)260), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 240f, Screen.height * 0.5f - 120f, (float)480, (float)240));
		GUILayout.Label("Team Invitations", "LabelTitle");
		GUILayout.Space((float)10);
		string buttonLabel = "OK";
		// Every outcome, including errors, returns to the invitations list; the OK branch sets the
		// same value.
		MenuState menuState = MenuState.BAS_AccTeamInvitations;
		if (BASManager.instance.teamInvitationsFinishStatus == TeamInvitationsFinishStatus.Updating)
		{
			GUILayout.Label("Please wait...");
			buttonLabel = "Cancel";
		}
		else if (BASManager.instance.teamInvitationsFinishStatus == TeamInvitationsFinishStatus.OK)
		{
			GUILayout.Label("Done!");
			menuState = MenuState.BAS_AccTeamInvitations;
		}
		else if (BASManager.instance.teamInvitationsFinishStatus == TeamInvitationsFinishStatus.TooManyTeams)
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("You belong to too many teams! Leave one team and accept again.", errorColor));
		}
		else
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("Error: Something went wrong. Try again later.", errorColor));
		}
		GUILayout.FlexibleSpace();
		// This uses the same rule as the other result screens: the button is hidden while Updating
		// until wwwTimer reaches buttonTime. Only a mouse click triggers it, because this screen
		// has no Enter check.
		if (BASManager.instance.teamInvitationsFinishStatus != TeamInvitationsFinishStatus.Updating || !(BASManager.instance.wwwTimer < BASManager.instance.buttonTime))
		{
			if (GUILayout.Button(buttonLabel, (GUILayoutOption[])new GUILayoutOption[1]
			{
				GUILayout.Height((float)30)
			}))
			{
				this.menuState = menuState;
				// After a successful update, both selection indices go back to the first entry and
				// menuJustOpened is set again before the list is shown.
				if (BASManager.instance.teamInvitationsFinishStatus == TeamInvitationsFinishStatus.OK)
				{
					BAS_TeamInvitations = 0;
					BAS_TeamInvitationsPlayers = 0;
					menuJustOpened = true;
				}
			}
		}
		GUILayout.Space((float)10);
		GUILayout.EndArea();
	}
	public virtual void MenuBasAccPasswordReset()
	{
		// The error flags are recomputed on every pass from the cleaned, lowercased e-mail, so the
		// icon and the button state follow each keystroke.
		PasswordResetErrorCode passwordResetErrorCode = 0;
		string errorColor = BASManager.instance.errorColor;
		bool enterPressed = false;
		BAS_PasswordResetEMail = StaticVariables.RemoveNewLines(BAS_PasswordResetEMail);
		passwordResetErrorCode = BASManager.instance.CheckPasswordResetData(BAS_PasswordResetEMail.ToLower());
		GUI.Box(new Rect(Screen.width * 0.5f - 210f - 10f, Screen.height * 0.5f - 100f - 10f, (float)440, (float)240), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 210f, Screen.height * 0.5f - 100f, (float)420, (float)220));
		// Enter is read before the e-mail TextField is drawn, for the same reason as on the invite
		// screen.
		if (Event.current.type == EventType.KeyDown)
		{
			if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return)
			{
				enterPressed = true;
			}
		}
		GUILayout.Label("Reset Your Password", "LabelTitle");
		GUILayout.Space((float)10);
		GUILayout.BeginHorizontal();
		GUILayout.Label("E-Mail:");
		GUI.SetNextControlName("emailField");
		GUILayout.FlexibleSpace();
		BAS_PasswordResetEMail = GUILayout.TextField(BAS_PasswordResetEMail, BASManager.instance.maxEMailLength, (GUILayoutOption[])new GUILayoutOption[2]
		{
			GUILayout.Width((float)200),
			GUILayout.Height((float)27)
		});
		// The e-mail field gets focus while menuJustOpened is set, and the flag is cleared on the
		// Repaint pass.
		if (menuJustOpened)
		{
			GUI.FocusControl("emailField");
			if (Event.current.type == EventType.Repaint)
			{
				menuJustOpened = false;
			}
		}
		// Two flags are tested bitwise, so either one marks the e-mail as invalid and shows
		// noIcon.
		if ((passwordResetErrorCode & PasswordResetErrorCode.EMailTooShort) != 0 || (passwordResetErrorCode & PasswordResetErrorCode.EMailWrong) != 0)
		{
			GUILayout.Label(new GUIContent(noIcon), (GUILayoutOption[])new GUILayoutOption[1]
			{
				GUILayout.Width((float)30)
			});
			// With an empty field, the invalid icon is still shown but no message text appears.
			// TooShort takes priority when both flags are set.
			if (BAS_PasswordResetEMail.Length > 0)
			{
				if ((passwordResetErrorCode & PasswordResetErrorCode.EMailTooShort) != 0)
				{
					GUILayout.Label(StaticVariables.AddHTMLColor("Too short", errorColor), (GUILayoutOption[])new GUILayoutOption[1]
					{
						GUILayout.Width((float)130)
					});
				}
				else if ((passwordResetErrorCode & PasswordResetErrorCode.EMailWrong) != 0)
				{
					GUILayout.Label(StaticVariables.AddHTMLColor("Wrong e-mail", errorColor), (GUILayoutOption[])new GUILayoutOption[1]
					{
						GUILayout.Width((float)130)
					});
				}
			}
			else
			{
				// A blank label with the same 130 px width keeps the row layout the same whether
				// or not a message is shown.
				GUILayout.Label(string.Empty, (GUILayoutOption[])new GUILayoutOption[1]
				{
					GUILayout.Width((float)130)
				});
			}
		}
		else
		{
			GUILayout.Label(new GUIContent(okIcon), (GUILayoutOption[])new GUILayoutOption[1]
			{
				GUILayout.Width((float)30)
			});
			// The valid branch also reserves the 130 px message column so the icon does not move.
			GUILayout.Label(string.Empty, (GUILayoutOption[])new GUILayoutOption[1]
			{
				GUILayout.Width((float)130)
			});
		}
		GUILayout.Space((float)5);
		GUILayout.EndHorizontal();
		// Any error flag, not only the e-mail ones, disables Generate Code, and so does an empty
		// field. The GUI.enabled check then blocks Enter in the same way.
		if (passwordResetErrorCode != 0 || BAS_PasswordResetEMail.Length == 0)
		{
			GUI.enabled = false;
		}
		if (GUILayout.Button("Generate Code", (GUILayoutOption[])new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}) || (GUI.enabled && enterPressed == true))
		{
			menuState = MenuState.BAS_AccPasswordResetSendCodeFinish;
			// The e-mail is lowercased here exactly as in CheckPasswordResetData, so the value
			// that was checked is the value sent.
			StartCoroutine(BASManager.instance.SendPasswordResetCode(BAS_PasswordResetEMail.ToLower()));
		}
		GUI.enabled = true;
		GUILayout.Space((float)20);
		if (GUILayout.Button("Enter the code and change the password", (GUILayoutOption[])new GUILayoutOption[1]
		{
			GUILayout.Height((float)30)
		}))
		{
			// All code and password fields are cleared before the change-password screen opens, so
			// no earlier entries carry over.
			menuState = MenuState.BAS_AccPasswordResetChangePassword;
			BAS_PasswordResetCode = string.Empty;
			BAS_PasswordResetOldPwd = string.Empty;
			BAS_PasswordResetNewPwd = string.Empty;
			BAS_PasswordResetNewPwdConfirmation = string.Empty;
		}
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Back", (GUILayoutOption[])new GUILayoutOption[2]
		{
			GUILayout.Width((float)250),
			GUILayout.Height((float)30)
		}))
		{
			menuState = MenuState.BAS_AccLoginMain;
			// This re-arms menuJustOpened, the flag these screens use to focus their field on
			// first draw.
			menuJustOpened = true;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	public virtual void MenuBasAccPasswordResetSendCodeFinish()
	{
		bool enterPressed = false;
		if (Event.current.type == EventType.KeyDown)
		{
			if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return)
			{
				enterPressed = true;
			}
		}
		string errorColor = BASManager.instance.errorColor;
		GUI.Box(new Rect(Screen.width * 0.5f - 240f - 10f, Screen.height * 0.5f - 120f - 10f, (float)500, (float)260), string.Empty);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 240f, Screen.height * 0.5f - 120f, (float)480, (float)240));
		GUILayout.Label("Password Reset Code Generating", "LabelTitle");
		GUILayout.Space((float)10);
		string buttonLabel = "OK";
		// Every outcome returns to the reset form. From there the player can retry or open the
		// code-entry screen.
		MenuState menuState = MenuState.BAS_AccPasswordReset;
		if (BASManager.instance.passwordResetGenerateCodeFinishStatus == PasswordResetGenerateCodeFinishStatus.Generating)
		{
			GUILayout.Label("Please wait...");
			buttonLabel = "Cancel";
		}
		else if (BASManager.instance.passwordResetGenerateCodeFinishStatus == PasswordResetGenerateCodeFinishStatus.OK)
		{
			GUILayout.Label("Done! Now go to your e-mail address and copy the reset code\n(check the spam folder too).");
			menuState = MenuState.BAS_AccPasswordReset;
		}
		else if (BASManager.instance.passwordResetGenerateCodeFinishStatus == PasswordResetGenerateCodeFinishStatus.EMailNotExists)
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("This e-mail is not used by any user. Try another one.", errorColor));
		}
		else
		{
			GUILayout.Label(StaticVariables.AddHTMLColor("Error: you can't generate the code at the moment. Try again later.", errorColor));
		}
		GUILayout.FlexibleSpace();
		// While Generating, the button stays hidden until wwwTimer reaches buttonTime and then
		// appears as "Cancel". Cancel only changes menuState; nothing here stops the running
		// coroutine.
		if (BASManager.instance.passwordResetGenerateCodeFinishStatus != PasswordResetGenerateCodeFinishStatus.Generating || !(BASManager.instance.wwwTimer < BASManager.instance.buttonTime))
		{
			if (GUILayout.Button(buttonLabel, (GUILayoutOption[])new GUILayoutOption[1]
			{
				GUILayout.Height((float)30)
			}) || enterPressed)
			{
				// This assigns the field, not the local target chosen above, which the local
				// shadows.
				this.menuState = menuState;
			}
		}
		GUILayout.Space((float)10);
		GUILayout.EndArea();
	}
}
