/*
 * Refreshes the logged-in account from the server and fills basPlayer from the reply. The
 * coroutine posts the login and password hash, waits for the answer and splits it on ';' into
 * numbered fields. If field 0 is "0", it reads the following in order: counters and limits, team
 * invitations, the teams the player belongs to and owns, each team's member rows, achievements,
 * and the temporary password. Later steps use lists built by earlier ones, so the order of the
 * blocks matters. A network error only sets a flag; any other unsuccessful reply also switches the
 * player to anonymous mode.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public partial class BASManager : MonoBehaviour
{
	//Learning data from the server
	public virtual IEnumerator GetInformationFromServer(Boolean generatePasswordTmp)
	{
		// Cleared first because the failures below are OR'ed into it, so only this request's flags
		// remain.
		BAS_ErrorCode = BASErrorCode.None;
		
		// The two random numbers give each request a different URL, while ver carries the client
		// version.
		String url = basSystemPath + "?o=4" + "&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version; 
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("login", basPlayer.login);
		wwwForm.AddField("password_sha1", basPlayer.passwordSha1);
		// A one-byte binary field makes Unity send the form as multipart data rather than
		// url-encoded data.
		wwwForm.AddBinaryData("binary",new byte[1]); 
		
		WWW www = new WWW(url, wwwForm);
		
		// Execution stops here until the download finishes, so the caller must run this through
		// StartCoroutine.
		yield return www;
		
		if(www.error != null)
		{
			BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.WWWFail;
		}
		else
		{
			// Fields are separated by ';', and fields that hold lists separate their rows with
			// "<br />".
			String[] stringArray = www.text.Split(';');
			
			// Any status other than "0", or fewer than five fields, goes to the error branch at
			// the end.
			if(stringArray.Length >= 5 && stringArray[0] == "0")
			{
				// Convert.ToInt32 throws on non-numeric text, which ends the coroutine at that
				// point.
				basPlayer.userMessages = Convert.ToInt32(stringArray[1]);
				basPlayer.teamInvitations = Convert.ToInt32(stringArray[2]);
				
				basPlayer.passwordMinLength = Convert.ToInt32(stringArray[5]);
				basPlayer.passwordMaxLength = Convert.ToInt32(stringArray[6]);
				basPlayer.emailMaxLength = Convert.ToInt32(stringArray[7]);
				
				//Invitation for users arrays: interleave rows
				Int32 arrayLength = 0;
				if(stringArray.Length >= 9)
				{
					String[] teamNamesString =stringArray[8].Split(new String[]{"<br />"}, StringSplitOptions.None);
					String[] teamTagsString =stringArray[9].Split(new String[]{"<br />"}, StringSplitOptions.None);
					
					// Invitations are rebuilt only when both columns have the same number of rows;
					// otherwise teamsInvitations keeps its previous contents.
					if(teamNamesString.Length == teamTagsString.Length)
					{
						arrayLength = teamNamesString.Length;
						basPlayer.teamsInvitations = new CBASTeam[arrayLength];
					
						for(int i=0; i < arrayLength; i++)
						{
							basPlayer.teamsInvitations[i] = new CBASTeam();
							basPlayer.teamsInvitations[i].name = teamNamesString[i];
							basPlayer.teamsInvitations[i].tagColors = teamTagsString[i];
						}
					}
				}
				
				
				//Teams belong info: two set of arrays, TeamID, TeamName, TeamTag, TeamOwner, TeamCreateDate, TeamJoinDate, TeamInvitations
				//two dimension array is not in use because should not be two dimension arrays initializes in field in every object
				arrayLength = 0;
				if(stringArray.Length >= 11)
				{
					String[] teamTagsString =stringArray[10].Split(new String[]{"<br />"}, StringSplitOptions.None);
					String[] teamNamesString =stringArray[11].Split(new String[]{"<br />"}, StringSplitOptions.None);
					String[] teamOwnerID =stringArray[12].Split(new String[]{"<br />"}, StringSplitOptions.None);
					String[] teamCreateDate =stringArray[13].Split(new String[]{"<br />"}, StringSplitOptions.None);
					String[] teamInvitations =stringArray[14].Split(new String[]{"<br />"}, StringSplitOptions.None);
					
					if(teamInvitations.Length > 0)
					{
						// A trailing "<br />" leaves an empty last element, for example "1<br
						// />0<br />" splits into "1", "0", "". Dropping it keeps the flags aligned
						// with the team rows.
						if(teamInvitations[teamInvitations.Length - 1] == "")
							teamInvitations = teamInvitations.Take(teamInvitations.Length - 1).ToArray();
					}
					
					//Interleave rows
					arrayLength = teamTagsString.Length - 1; //-1 for "" work around, the last row is empty
					// Both lists are new objects, and a team with an invitation flag is added to
					// both, so the two lists share that CBASTeam instance.
					basPlayer.teamsBelong = new List<CBASTeam>();
					basPlayer.teamsBelongInv = new List<CBASTeam>();
					
					for(int i=0; i < arrayLength; i++)
					{
						CBASTeam team = new CBASTeam();
						
						// The id used for matching teams later is parsed from field 12.
						team.id = StaticVariables.ParseFloat(teamOwnerID[i]);
						team.name = teamNamesString[i];
						team.tagColors = teamTagsString[i];
						team.createDateTime = teamCreateDate[i];
						team.SetIsUser(basPlayer);
						
						//players and invitations are not set here
						
						basPlayer.teamsBelong.Add(team);
						
						if(teamInvitations[i] == "1")
							basPlayer.teamsBelongInv.Add(team);
					}
				}
				
				//Teams owned info: two set of arrays, TeamID, TeamName, TeamTag, TeamOwner, TeamCreateDate, TeamJoinDate, TeamInvitations
				//two dimension array is not in use because should not be two dimension arrays initializes in field in every object
				arrayLength = 0;
				
				if(stringArray.Length >= 16)
				{
					String[] teamTagsString =stringArray[15].Split(new String[]{"<br />"}, StringSplitOptions.None);
					String[] teamNamesString =stringArray[16].Split(new String[]{"<br />"}, StringSplitOptions.None);
					String[] teamOwnerID =stringArray[17].Split(new String[]{"<br />"}, StringSplitOptions.None);
					String[] teamCreateDate =stringArray[18].Split(new String[]{"<br />"}, StringSplitOptions.None);
					
					//Interleave rows
					arrayLength = teamTagsString.Length - 1; //-1 for "" work around, the last row is empty
					basPlayer.teamsOwned = new List<CBASTeam>();
					
					for(int i=0; i < arrayLength; i++)
					{
						CBASTeam team = new CBASTeam();
						
						team.id = StaticVariables.ParseFloat(teamOwnerID[i]);
						team.name = teamNamesString[i];
						team.tagColors = teamTagsString[i];
						team.createDateTime = teamCreateDate[i];
						team.SetIsUser(basPlayer);
						//invitations are empty in owned teams
						
						basPlayer.teamsOwned.Add(team);
					}
				}
				
				//Remove each team belong from teamsOwned array
				for(int i=0; i < basPlayer.teamsBelong.Count; i++)
				{
					// Removes owned teams whose id is also in teamsBelong, so a team appears in
					// only one of the two lists. The break limits each belonging team to at most
					// one removal.
					for(int j=0; j < basPlayer.teamsOwned.Count; j++)
					{
						if(basPlayer.teamsBelong[i].id == basPlayer.teamsOwned[j].id)
						{
							basPlayer.teamsOwned.RemoveAt(j);
							j--;
							break;
						}
					}
				}
				
				
				if(stringArray.Length >= 23)
				{
					//Getting teams informations
					Int32 arrayStart = 19;
					// Fields 19 to 23 hold member rows. arrayTeamsType selects the target list: 0
					// is teamsBelong, 1 teamsOwned, 2 teamsBelongInv, 3 teamsOwnedInv. For type 4
					// no branch matches, so the fifth field fills nothing.
					Int32 arrayRows = 5;
					arrayLength = 0;
					Byte arrayTeamsType = 0;
					
					//field 19 to 23
					for(int j=arrayStart; j< (arrayStart + arrayRows); j++)
					{
						String[] teamInfoString = stringArray[j].Split(new String[]{"<br />"}, StringSplitOptions.None);
						
						// As above, this drops the empty element left by the trailing separator.
						if(teamInfoString.Length > 1)
							teamInfoString = teamInfoString.Take(teamInfoString.Length - 1).ToArray();
						
						if(teamInfoString.Length <= 0)
						{
							continue;
						}
						else
						{
							Boolean arrayTeamsoInvSet = false;
							List<CBASTeam> arrayTeamso = new List<CBASTeam>();
							
							if(arrayTeamsType == 0)
							{
								arrayTeamso = basPlayer.teamsBelong;
							}
							else if(arrayTeamsType == 1)
							{
								arrayTeamso = basPlayer.teamsOwned;
							}
							else if(arrayTeamsType == 2)
							{
								arrayTeamso = basPlayer.teamsBelongInv;
								arrayTeamsoInvSet = true;
							}
							else if(arrayTeamsType == 3)
							{
								arrayTeamso = basPlayer.teamsOwnedInv;
								arrayTeamsoInvSet = true;
							}
							
							for(int x=0; x < arrayTeamso.Count; x++)
							{
								String curTagColors = null;
								
								if(arrayTeamsoInvSet)
								{
									curTagColors = basPlayer.teamsBelong[x].tagColors;
								}
								else
								{
									curTagColors = arrayTeamso[x].tagColors;
								}
								
								// Each member record is six columns: team tag colours, nick, rank
								// code, status code, a fourth value, and a fifth value. A record
								// belongs to a team when its first column equals that team's tag
								// colours. Integer division ignores a partial record; 13 elements
								// give two records.
								for(int i=0; i < (teamInfoString.Length / 6); i++)
								{
									if(teamInfoString[i * 6] == curTagColors)
									{
										// The local player's own record is not added as an
										// ordinary member. In owned teams, column 5 becomes
										// otherInvitations; in the invitation lists, the player is
										// added as inactive with the extra flag set. The continue
										// then skips the generic add.
										if(teamInfoString[i * 6 +1] == StaticVariables.nick)
										{
											//Teams Owned array is larger by 1 because user is in teamsBelong array too
											if(arrayTeamsType == 1)
											{
												arrayTeamso[x].otherInvitations = Convert.ToInt32(teamInfoString[i * 6 + 5]);
											}
											
											else if(arrayTeamsType == 2)
											{
												TeamPlayerRank rank = TeamPlayerRank.Pariah;
												// Rank codes map 2 to Owner, 1 to Leader and 0 to
												// Member; any other number stays Pariah.
												if(Convert.ToInt32(teamInfoString[i * 6 + 2]) == 2)
												{
													rank = TeamPlayerRank.Owner;
												}
												else if(Convert.ToInt32(teamInfoString[i * 6 + 2]) == 1)
												{
													rank = TeamPlayerRank.Leader;
												}
												else if(Convert.ToInt32(teamInfoString[i * 6 + 2]) == 0)
												{
													rank = TeamPlayerRank.Member;
												}
												
												arrayTeamso[x].AddPlayer(StaticVariables.nick, basPlayer.nickColors, rank, TeamPlayerStatus.Inactive, teamInfoString[i * 6 + 3], true);	
											}
											
											else if(arrayTeamsType == 3)
											{
												TeamPlayerRank rank = TeamPlayerRank.Pariah;
												if(Convert.ToInt32(teamInfoString[i * 6 + 2]) == 2)
												{
													rank = TeamPlayerRank.Owner;
												}
												else if(Convert.ToInt32(teamInfoString[i * 6 + 2]) == 1)
												{
													rank = TeamPlayerRank.Leader;
												}
												else if(Convert.ToInt32(teamInfoString[i * 6 + 2]) == 0)
												{
													rank = TeamPlayerRank.Member;
												}
												
												arrayTeamso[x].AddPlayer(StaticVariables.nick, basPlayer.nickColors, rank, TeamPlayerStatus.Inactive, teamInfoString[i * 6 + 3], true);
												
												//Use of "UnaffectedTeamPoints" field
												arrayTeamso[x].UnaffectedTeamPoints = Convert.ToInt32(teamInfoString[i * 6 + 4]);
											}
											
										continue;
										}
										
										//Adding a team player
										TeamPlayerRank rankp = TeamPlayerRank.Pariah;
										if(Convert.ToInt32(teamInfoString[i * 6 + 2]) == 2)
										{
											rankp = TeamPlayerRank.Owner;
										}
										else if(Convert.ToInt32(teamInfoString[i * 6 + 2]) == 1)
										{
											rankp = TeamPlayerRank.Leader;
										}
										else if(Convert.ToInt32(teamInfoString[i * 6 + 2]) == 0)
										{
											rankp = TeamPlayerRank.Member;
										}
										
										TeamPlayerStatus statusp = TeamPlayerStatus.Pariah;
										// Status codes map 2 to Active, 1 to Inactive and 0 to
										// Invited; any other number stays Pariah.
										if(Convert.ToInt32(teamInfoString[i * 6 + 3]) == 2)
										{
											statusp = TeamPlayerStatus.Active;
										}
										else if(Convert.ToInt32(teamInfoString[i * 6 + 3]) == 1)
										{
											statusp = TeamPlayerStatus.Inactive;
										}
										else if(Convert.ToInt32(teamInfoString[i * 6 + 3]) == 0)
										{
											statusp = TeamPlayerStatus.Invited;
										}
										
										// For other players, column 5 is passed where the local
										// branch passes basPlayer.nickColors, and column 4 goes
										// last.
										arrayTeamso[x].AddPlayer(teamInfoString[i * 6 + 1], teamInfoString[i * 6 + 5], rankp, statusp, teamInfoString[i * 6 + 4]);	
									}
								}
							}
						}
						
						arrayTeamsType++;
					}
				}
				
				//Get achievements
				if(stringArray.Length >= 27)
				{
					//Clear achievements before getting
					basPlayer.achievements = new List<CbasUserAchievement>();
					
					// Fields 24 to 26 are parallel columns: achievement id, progress and percent.
					// They are used only when all three have the same row count.
					String[] achievemevementsIDArray = stringArray[24].Split(
							new String[]{ "<br />" }, StringSplitOptions.None);
					
					String[] achievemevementsProgressArray = stringArray[25].Split(
							new String[]{ "<br />" }, StringSplitOptions.None);
					
					String[] achievemevementsProcentArray = stringArray[26].Split(
							new String[]{ "<br />" }, StringSplitOptions.None);
					
					if(achievemevementsIDArray.Length == achievemevementsProgressArray.Length &&
						achievemevementsProgressArray.Length == achievemevementsProcentArray.Length)
					{
						for(int i=0; i < achievemevementsIDArray.Length; i++)
						{
							//Fix for server difference in achievements length
							if(achievemevementsIDArray[i] == "" || achievemevementsIDArray[i].Length < 5)
							{
								break;
							}
							
							// The first two characters are a prefix and the rest is the id. For
							// example, "CA123" gives the id "123" with the flag true. The loop
							// stops at the first id shorter than five characters, which includes
							// the empty trailing row.
							basPlayer.achievements.Add(
								new CbasUserAchievement(achievemevementsIDArray[i].Substring(2),
									(UInt32)StaticVariables.ParseFloat(achievemevementsProgressArray[i]),
									(UInt32)StaticVariables.ParseFloat(achievemevementsProcentArray[i]),
									achievemevementsIDArray[i].Substring(0, 2) == "CA", basPlayer));
						}
					}
				}
				
				//Get password reset code. password reser code seems to be usefull only for direct data sending
				//Generate password for web mode only
				Byte viewsMax = (Byte)(StaticVariables.ParseFloat(stringArray[29]) % 1000);
				// Field 29 packs two counts as current*1000 + max. For example, 3005 gives max 5
				// (3005 % 1000) and current 3 (3.005 truncated).
				Byte viewsCurrent =(Byte)(StaticVariables.ParseFloat(stringArray[29]) / 1000f);
				
				// Field 33 set to "1" marks the client as a web client.
				StaticVariables.webClient = (stringArray[33] == "1");
				
				// A temporary password with the length given in field 31 is made when field 30 is
				// not "0" and views remain, or when the caller asks for one; otherwise it is
				// cleared. For example, max 5 with current 3 generates one.
				if((stringArray[30] != "0" && viewsMax != 0 && viewsCurrent < viewsMax) ||
					generatePasswordTmp)
				{
					StaticVariables.passwordTmp = StaticVariables.GenerateRandomString_AZaz09(Convert.ToInt32(stringArray[31]));
				}
				else
				{
					StaticVariables.passwordTmp = String.Empty;
				}


			}
			else
			{
				// A malformed or failed reply marks the error and also drops the player to
				// anonymous mode, which a network failure alone does not do.
				BAS_ErrorCode = BAS_ErrorCode | BASErrorCode.BarelyServerWrongResponse;
				
				basPlayer.Switch_ToAnnonymousMode();
			}
		}
	}
}
