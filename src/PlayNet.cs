/*
 * Draws the menu's dialog screens with Unity's immediate-mode GUI: room creation, password entry,
 * joining a room from a link, connection waits, errors, nickname or login choice, and the
 * replay-save prompt. Buttons act in the same call that draws them, and most move the flow on by
 * setting menuState. Shared fields carry state between screens, chiefly roomLinkGUID,
 * selectedServer, errorMessage, enteredPassword and lastCurrentHostData. The two connecting
 * screens watch errorMessage on Repaint and switch to the error screen once it is set. Screen
 * changes also call the page's ShowDiv function to show or hide divLoad.
 */
using UnityEngine;

using System;
using System.IO;

public partial class Menu : MonoBehaviour
{
	public virtual void MenuCreateRoom()
	{
		// filterNumber values 0 and 13 are replaced by 1 before the sports selector is drawn.
		// Every other value passes through unchanged.
		if(StaticVariables.filterNumber==0)		StaticVariables.filterNumber = 1;
		if(StaticVariables.filterNumber==13)	StaticVariables.filterNumber = 1;
		
		int newFilterMask = GlobalManager.instance.ServiceSportsList(new Rect(Screen.width*0.5f-347, Screen.height*0.5f-168-30-10, 700, 120), new Vector2(56,5), StaticVariables.filterNumber,true,true,true,true);
		
		// ServiceSportsList returns the selection every call. Scene and server-list updates
		// therefore run only when it differs from the stored value, not on every GUI event.
		if(StaticVariables.filterNumber != newFilterMask)
		{
			StaticVariables.filterNumber = newFilterMask;
			ChangeSceneObject();
			PrepareMasterServerList();
		}


		// The area grows by extraHeight and stays centred. With 80, the area is 320 high and its
		// top is at half the screen height minus 160. The box is 20 larger each way and shifted up
		// and left by 10, which frames the area with a 10 pixel margin.
		int extraHeight = 80;

		GUI.Box(new Rect (Screen.width*0.5f-190-10,Screen.height*0.5f-(120+extraHeight*0.5f+10),400,240+extraHeight+20),string.Empty);
	    
		GUILayout.BeginArea(new Rect (Screen.width*0.5f-190,Screen.height*0.5f-(120+extraHeight*0.5f),380,240+extraHeight));
		GUILayout.Label("Create Room","LabelTitle");

		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		// roomName is rebuilt on every call, so nothing edited elsewhere survives here. When
		// logged in, the " ^0" separator goes between tag and nick only if the tag colours are
		// non-empty.
		if(BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged)
			roomName = StaticVariables.ColorsToHTML( BASManager.instance.basPlayer.currentTagColors + (BASManager.instance.basPlayer.currentTagColors != string.Empty ? " ^0" : string.Empty) + BASManager.instance.basPlayer.nickColors, true);
		else
			roomName = StaticVariables.ColorsToHTML(StaticVariables.nick, true);
		GUILayout.Label("Room Name: "+roomName);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Password (optional):");
		GUILayout.FlexibleSpace();
		roomPassword = GUILayout.TextField(roomPassword,StaticVariables.maxLengthPassword,GUILayout.Width(220));
		GUILayout.EndHorizontal();
		
		GUILayout.Space(10);
		
		// Beginners who are not admins are forced into a fast, non-expert room. A name starting
		// with "EXPERT " in any case is cleared, and the empty name later disables the Create
		// button.
		if(StaticVariables.isBeginner && BASManager.instance.basPlayer.rank != Rank.Admin)
		{
			roomIsPro = false;
			roomIsFast = true;
			
			if(roomName.ToUpper().StartsWith("EXPERT "))
				roomName = string.Empty;
		}
		
		// This condition is the exact complement of the one above and the one below. A player sees
		// either the Expert/Everyone toggle or the Beginners/Everyone toggle, never both.
		if(!StaticVariables.isBeginner || BASManager.instance.basPlayer.rank == Rank.Admin)
		{
			string private1Text = "Room: ";
			if(roomIsPro)		private1Text += "Expert";
			else 				private1Text += "Everyone";
			
			if(GUILayout.Button(StaticVariables.ColorsToHTML(private1Text,false),GUILayout.Height(30)))
				roomIsPro = !roomIsPro;
			GUILayout.Space(5);			
		}
		// Rooms created from this screen are always listed, since the flag is forced to true on
		// every draw.
		roomShowOnList = true;
		
		if(StaticVariables.isBeginner && BASManager.instance.basPlayer.rank != Rank.Admin)
		{
			GUILayout.Space(5);
			
			string private1Text = "Room: ";
			if(roomIsBeginner)	private1Text += "Beginners";
			else 				private1Text += "Everyone";
			
			if(GUILayout.Button(StaticVariables.ColorsToHTML(private1Text,false),GUILayout.Height(30)))
				roomIsBeginner = !roomIsBeginner;
			// The flags are set again after the toggle, so a click cannot leave a beginner's room
			// marked expert or non-fast.
			roomIsFast = true;
			roomIsPro = false;			
		}
		
		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Max Players: ");
		GUILayout.FlexibleSpace();
		GUILayout.Label(string.Empty+roomMaxPlayers);
		GUILayout.Space(5);
		
		// Player count is clamped to the range from 2 to maxPlayersMax. At 2, the left arrow
		// leaves 2. At the maximum, the right arrow leaves it unchanged.
		if(GUILayout.Button(arrowLeft))	
		{
			roomMaxPlayers--;
			if(roomMaxPlayers < 2)
				roomMaxPlayers = 2;
		}
		if(GUILayout.Button(arrowRight))	
		{
			roomMaxPlayers++;
			if(roomMaxPlayers > StaticVariables.maxPlayersMax)
				roomMaxPlayers = StaticVariables.maxPlayersMax;
		}
		GUILayout.Space(190);
		GUILayout.EndHorizontal();		

		GUILayout.Space(10);
		GUILayout.Label(StaticVariables.ColorsToHTML("^4True sportsman respects his opponents!\nHelp new players and gain their respect.",false));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		
		if(GUILayout.Button("Cancel",GUILayout.Height(30)))	
		{
			menuState = prevMenuState;
			Application.ExternalCall("ShowDiv","divLoad",1);
			
			SavePlayerPrefs();
		}
		// GUI.enabled is turned off only around the Create button while the name is empty. It is
		// restored right after so that later controls stay clickable.
		if(roomName == string.Empty)
			GUI.enabled = false;
		if(GUILayout.Button("Create",GUILayout.Height(30)))
		{
			// Ranking is cleared before CreateRoom runs, so the new room starts unranked.
			BASManager.instance.isRanking = false;
			
			CreateRoom();
			
			SavePlayerPrefs();
		}
		GUI.enabled = true;
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	
	public virtual void MenuEnterPassword()
	{
		bool enterPressed = false;
		
		GUI.Box (new Rect (Screen.width*0.5f-190-10,Screen.height*0.5f-70-10,400,160),string.Empty);
	    
		GUILayout.BeginArea(new Rect (Screen.width*0.5f-190,Screen.height*0.5f-70,380,140));
		GUILayout.Label("Password Required","LabelTitle");
		
		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Password:");
		GUILayout.Space(10);
		// Enter is read on KeyUp before the text field is drawn. It counts only when the named
		// password field has focus, so Enter pressed elsewhere does nothing.
		if(Event.current.type == EventType.KeyUp) 
			if(Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return) 
				if(GUI.GetNameOfFocusedControl()=="passwordField")
					enterPressed = true;
		
		// The name must be set immediately before the TextField so that it attaches to that field
		// and GetNameOfFocusedControl can report it.
		GUI.SetNextControlName("passwordField");
		enteredPassword = GUILayout.TextField(enteredPassword,StaticVariables.maxLengthPassword, GUILayout.Width(250));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.Space(20);
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Cancel",GUILayout.Height(30)))	
		{
			menuState = MenuState.ServerList;
			
			// When the dialog came from a room link, cancelling drops the link and the selection
			// and rebuilds the server list. That prevents the link from being retried.
			if(roomLinkGUID != string.Empty)
			{
				roomLinkGUID = string.Empty;
				selectedServer = -1;
				PrepareMasterServerList();
			}
			Application.ExternalCall("ShowDiv","divLoad",1);
		}
		if(enteredPassword == string.Empty)
			GUI.enabled = false;
		if(GUILayout.Button("OK",GUILayout.Height(30)) || enterPressed)
		{	
			// The link path only switches to the connecting screen, which performs the join there.
			// Otherwise the last chosen host is joined directly.
			if(roomLinkGUID != string.Empty)
			{
				BASManager.instance.isRanking = false;
				
				menuState = MenuState.LinkConnecting;
				Application.ExternalCall("ShowDiv","divLoad",0);
			}
			else
			{
				BASManager.instance.isRanking = false;

				JoinRoom(lastCurrentHostData);
			}				
		}
		GUI.enabled = true;
		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();	
	}
	
	
	public virtual void MenuLinkConnecting()
	{
		GUI.Box (new Rect (Screen.width*0.5f-190-10,Screen.height*0.5f-70-10,400,160),string.Empty);
	    
		GUILayout.BeginArea(new Rect (Screen.width*0.5f-190,Screen.height*0.5f-70,380,140));
		
		GUILayout.Space(40);
		
		GUILayout.Label("Connecting...","LabelTitle");
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();	
		if(GUILayout.Button("Cancel",GUILayout.Height(30),GUILayout.Width(150)))	
		{
			// Cancelling both disconnects and clears connectingInProgress, so a later connection
			// attempt is not blocked by a stale flag.
			Network.Disconnect();
			
			GlobalManager.instance.connectingInProgress = false;
			
			menuState = MenuState.ServerList;	
			Application.ExternalCall("ShowDiv","divLoad",1);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();
		
		
		// These checks run only on Repaint, once per frame, rather than on every layout and input
		// event of the same frame.
		if(Event.current.type.Equals(EventType.Repaint))
		{		
			if(roomLinkGUID != string.Empty)
			{
				// A selectedServer of 0 or more means the linked room was resolved, so it is
				// joined. The value -2 with masterServerTimer at -1 is treated as the room no
				// longer being listed.
				if(selectedServer >= 0)
				{
					BASManager.instance.isRanking = false;
					
					JoinRoom(lastCurrentHostData);
				}
				else if(selectedServer == -2 && masterServerTimer == -1)
				{
					BASManager.instance.isRanking = false;
					
					roomLinkGUID = string.Empty;
					errorMessage = "This server doesn't exist anymore. Try another one.";
					menuState = MenuState.Error;
					Application.ExternalCall("ShowDiv","divLoad",0);
				}
			}
			// Any error message, whether from the branch above or set elsewhere, sends the flow to
			// the error screen.
			if(errorMessage != string.Empty)
			{
				menuState = MenuState.Error;
				Application.ExternalCall("ShowDiv","divLoad",0);
			}
		}
	}
	
	
	public virtual void MenuConnecting()
	{
		// The background is drawn only during Repaint, since drawing has no effect in other event
		// types.
		if(Event.current.type.Equals(EventType.Repaint))
		{		
			StaticVariables.DrawBG(GlobalManager.instance.menuBG);
		}
		
		GUI.Box (new Rect (Screen.width*0.5f-190-10,Screen.height*0.5f-70-10,400,160),string.Empty);
	    
		GUILayout.BeginArea(new Rect (Screen.width*0.5f-190,Screen.height*0.5f-70,380,140));
		
		GUILayout.Space(40);
		
		GUILayout.Label("Connecting...","LabelTitle");
		
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();	
		if(GUILayout.Button("Cancel",GUILayout.Height(30),GUILayout.Width(150)))	
		{
			Network.Disconnect();
			menuState = MenuState.ServerList;	
			
			Application.ExternalCall("ShowDiv","divLoad",1);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();
		
		
		if(Event.current.type.Equals(EventType.Repaint))
		{
			if(errorMessage != string.Empty)
			{
				menuState = MenuState.Error;
				Application.ExternalCall("ShowDiv","divLoad",0);
			}
		}
	}
	
	
	public virtual void MenuError()
	{
		bool updateVersion = false;
		
		// The sentinels "UPDATE" and "Wrong Files" are rewritten into display text on each call,
		// and updateVersion is worked out from them.
		if(errorMessage == "UPDATE")
		{
			errorMessage = "There is a new version of the game!";
			
			updateVersion = true;
		}
		else if(errorMessage == "Wrong Files")
		{
			errorMessage = "Missing files. Please reinstall the game.";
			
			updateVersion = false;
		}
		
		GUI.Box (new Rect (Screen.width*0.5f-190-10,Screen.height*0.5f-80-10,400,180),string.Empty);
	    
		GUILayout.BeginArea(new Rect (Screen.width*0.5f-190,Screen.height*0.5f-80,380,160));
		if(updateVersion)
			GUILayout.Label("New Update!","LabelTitle");
		else
			GUILayout.Label("Connection Failed","LabelTitle");
		
		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();	
		GUILayout.Label(errorMessage,"LabelWrap");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();		
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();	
		if(updateVersion)
		{
			if(GUILayout.Button("Update Now!",GUILayout.Width(150),GUILayout.Height(30)))	
			{
				Application.Quit();
			}
			// The sentinel is restored every call. Without this, the next call would see the
			// display text, leave updateVersion false and show "Connection Failed".
			errorMessage = "UPDATE";
		}
		else
		{
			// While the Old School message is shown, ownership is checked on every call. Once
			// PlayerHasItem reports the item, the dialog closes back to the server list without a
			// click.
			if(errorMessage.Contains("Old School"))
			{
				if(GUILayout.Button("Buy Old School DLC",GUILayout.Width(150),GUILayout.Height(30)))	
				{
					GlobalManager.instance.OpenSteamBallStoreItemID(ShopManager.oldSchoolID);
				}
				
				if(ShopManager.instance.PlayerHasItem(-1, ShopManager.oldSchoolID))
				{
					ListRefresh();
					enteredPassword = string.Empty;
					
					menuState = MenuState.ServerList;
					errorMessage = string.Empty;
				}
			}
			
			if(GUILayout.Button("OK",GUILayout.Width(150),GUILayout.Height(30)))	
			{
				// An invalid password returns to the password dialog with an empty field and the
				// focus flag set. Any other message except the missing-files one goes back to a
				// refreshed server list.
				if(errorMessage == "Invalid password.")
				{
					setPasswordFieldFocus = true;	
					
					enteredPassword = string.Empty;
					
					menuState = MenuState.EnterPassword;
					errorMessage = string.Empty;
				}
				else if(errorMessage == "Missing files. Please reinstall the game.")
				{
					Application.Quit();				
				}
				else
				{
					ListRefresh();	
					enteredPassword = string.Empty;
					
					menuState = MenuState.ServerList;
					
					Application.ExternalCall("ShowDiv","divLoad",1);
					
					errorMessage = string.Empty;					
				}
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();		
		
		GUILayout.EndArea();	
	}
	
	
	public virtual void MenuPlayerName()
	{
		GUI.Box (new Rect (Screen.width*0.5f-190-10, Screen.height*0.5f-75-10, 400, 170),string.Empty);
	    
		GUILayout.BeginArea(new Rect (Screen.width*0.5f-190,Screen.height*0.5f-75,380,150));
		
		if(BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged)
		{		
			GUILayout.Label("Your Nickname","LabelTitle");
			
			GUILayout.Space(10);
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Nickname:");
			GUILayout.Space(10);
			// The nick is validated right after each edit, so the stored value is always the
			// ValidateNick result.
			StaticVariables.nick = GUILayout.TextField(StaticVariables.nick,StaticVariables.maxLengthNick, GUILayout.Width(250));
			StaticVariables.nick = StaticVariables.ValidateNick(StaticVariables.nick, false);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.Space(20);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();	
			if(GUILayout.Button("Play Now!",GUILayout.Width(150),GUILayout.Height(30)))	
			{
				// Whether a password step is needed comes from roomLinkHasPassword. Both branches
				// leave the actual join to the password or link-connecting screens.
				if(roomLinkHasPassword)
				{
					setPasswordFieldFocus = true;	
					
					enteredPassword = string.Empty;
					
					menuState = MenuState.EnterPassword;
					Application.ExternalCall("ShowDiv","divLoad",0);
				}
				else
				{
					menuState = MenuState.LinkConnecting;
					Application.ExternalCall("ShowDiv","divLoad",0);
				}
			}
			GUILayout.Space(15);
			GUILayout.Label("or",GUILayout.Height(30));
			GUILayout.Space(15);
			if(GUILayout.Button("Login", GUILayout.Width(150), GUILayout.Height(30)))
			{
				// Login clears the stored credentials, turns auto-login on and marks the login
				// menu as just opened before switching to it.
				menuState = MenuState.BAS_AccLoginMain;
				menuJustOpened = true;
				BAS_LoginLogin = string.Empty;
				BAS_LoginPassword = string.Empty;
				BAS_AutoLogin = true;
				Application.ExternalCall("ShowDiv","divLoad",0);
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		else
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Your are logged as: " + StaticVariables.ColorsToHTML(BASManager.instance.basPlayer.nickColors, false), "LabelTitle");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.Space(10);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();	
			if(GUILayout.Button("Play Now!",GUILayout.Width(150),GUILayout.Height(30)))	
			{
				if(roomLinkHasPassword)
				{
					setPasswordFieldFocus = true;	
					
					enteredPassword = string.Empty;
					
					menuState = MenuState.EnterPassword;
					Application.ExternalCall("ShowDiv","divLoad",0);
				}
				else
				{
					menuState = MenuState.LinkConnecting;
					Application.ExternalCall("ShowDiv","divLoad",0);
				}
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label("or", GUILayout.Height(30));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if(GUILayout.Button("Logout", GUILayout.Width(150),GUILayout.Height(30)))
			{
				// After logout, keyboard focus is dropped from whatever control held it. The next
				// call then draws the not-logged-in branch.
				BASManager.instance.Logout();
				GUI.FocusControl(string.Empty);
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		
		GUILayout.EndArea();	
	}
	
	
	public virtual void MenuSaveReplayConfirmation()
	{
		// In the web player, only a Cancel button is offered. The tall box and the 260 pixel space
		// leave room in the centre of the screen. Cancel shows divLoad and divSaveSpecial through
		// the page.
		if(Application.isWebPlayer)
		{
			GUI.Box (new Rect (Screen.width*0.5f-190-10,Screen.height*0.5f-70-10,400,520),string.Empty);
		    
			GUILayout.BeginArea(new Rect (Screen.width*0.5f-190,Screen.height*0.5f-70,380,500));
			GUILayout.Label("Save Replay","LabelTitle");
			
			GUILayout.Space(10);
			GUILayout.BeginHorizontal();
			GUILayout.Label("Do you want to save the replay?");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
	        GUILayout.Space(260);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if(GUILayout.Button("Cancel",GUILayout.Height(30),GUILayout.Width(160)))
			{
				menuState = MenuState.Main;
								
				Application.ExternalCall("ShowDiv","divLoad",1);			
				Application.ExternalCall("ShowDiv","divSaveSpecial",1);						
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();			
			
			GUILayout.EndArea();	
		}
		else
		{
			GUI.Box (new Rect (Screen.width*0.5f-190-10,Screen.height*0.5f-70-10,400,160),string.Empty);
		    
			GUILayout.BeginArea(new Rect (Screen.width*0.5f-190,Screen.height*0.5f-70,380,140));
			GUILayout.Label("Save Replay","LabelTitle");
			
			GUILayout.Space(10);
			GUILayout.BeginHorizontal();
			GUILayout.Label("Do you want to save the replay?");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
	        
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if(GUILayout.Button("Cancel",GUILayout.Height(30),GUILayout.Width(160)))
				menuState = MenuState.Main;
			if(GUILayout.Button("Save",GUILayout.Height(30),GUILayout.Width(160)))
			{
				menuState = MenuState.SaveReplayDialog;
								
				string newFileName = string.Empty;
				
				// The file name is a zero-padded timestamp laid out as
				// year_month_day-hour_minute_second, so an hour of 9 becomes "09". Year is four
				// digits, so "00" does not shorten it.
				newFileName = DateTime.Now.Year.ToString("00")+"_"+DateTime.Now.Month.ToString("00")+"_"+DateTime.Now.Day.ToString("00");
				newFileName += "-";
				newFileName += DateTime.Now.Hour.ToString("00")+"_"+DateTime.Now.Minute.ToString("00")+"_"+DateTime.Now.Second.ToString("00");
				
				// If the saved folder no longer exists, the browser's default path is used and
				// stored back, so later saves start there.
				if(!System.IO.Directory.Exists(GlobalManager.instance.defFilePath))
				{
					UniFileBrowser.use.SetDefaultPath();
					GlobalManager.instance.defFilePath = UniFileBrowser.use.filePath;
				}
				UniFileBrowser.use.filePath = GlobalManager.instance.defFilePath;
				UniFileBrowser.use.defaultFileName = newFileName+".b3r";
				UniFileBrowser.use.SetFileWindowSize(new Vector2(500,500));
				
				// The close callback is registered before the save window opens, so closing
				// without saving reaches SaveReplayCancel and a chosen path reaches
				// SaveReplayToDisk.
				UniFileBrowser.use.SendWindowCloseMessage(SaveReplayCancel);
				UniFileBrowser.use.SaveFileWindow(SaveReplayToDisk);
				UniFileBrowser.use.SetWindowTitle("Save Replay");
			}	
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();			
			
			GUILayout.EndArea();	
		}
	}
}
