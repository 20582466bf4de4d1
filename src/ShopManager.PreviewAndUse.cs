/*
 * Draws the shop's item preview pane and applies a chosen item to the player's loadout. It is
 * called from GUI code, since it reads Event.current and issues GUI and GUILayout calls.
 * ChangeItemPreview picks a branch from the item's type and from comparisons with specific ID
 * fields. Each branch switches the preview scene objects (stadium, camera, ball, hero and two
 * default-look heroes) on or off, places the camera, or draws 2D textures and controls instead.
 * For 3D-previewed types it then resets hero and ball physics and restarts the item's effect,
 * driven by previewTimer, the item's previewTime and lastPreviewItemID, which is written at the
 * end of every call. UseItem stores the item in the player's matching current slot and then calls
 * SavePrefs.
 */
using UnityEngine;
using System.Xml.Serialization;

public partial class ShopManager : MonoBehaviour
{
	/// <summary>
	/// When isSmall is true, the 2D images are drawn at position and scaled to 83%; otherwise they
	/// use a fixed rectangle at (16, 79). Control buttons and info boxes are skipped in small mode.
	/// </summary>
	public virtual void ChangeItemPreview(int itemID, bool isSmall, Vector2 position)
	{
		// posRect is only assigned inside the Repaint checks below, so on other event types it
		// keeps its all-zero default when later GUI.Label calls read it.
		var posRect= default(Rect);
		// Out-of-range IDs, including -1, skip every item branch and fall through to the YourItems
		// or Off handling at the bottom.
		if (itemID >= 0 && itemID < items.Length)
		{
			// Secret items are only revealed in the YourItems menu; elsewhere the 3D scene is
			// switched off and a closed background image is drawn in its place.
			if (items[itemID].isSecret && menuState != ShopMenuState.YourItems)
			{
				previewStadium.SetActive(false);
				previewCamera.gameObject.SetActive(false);
				previewBallObject.SetActive(false);
				previewHeroObject.SetActive(false);
				previewHeroDLRedObject.SetActive(false);
				previewHeroDLBlueObject.SetActive(false);
				// Graphics.DrawTexture inside GUI code only produces output during Repaint events,
				// so the drawing is limited to that event type.
				if (Event.current.type.Equals(EventType.Repaint))
				{
					// Width gets +0.5 in small mode and -0.5 otherwise. In small mode the rect
					// moves to position and both sides shrink to 83%; for a 400-pixel-wide texture
					// that is 400.5 × 0.83 = 332.415.
					posRect = new Rect(16, 79, secretClosed.width + (isSmall? 0.5f: -0.5f), secretClosed.height);
					if (isSmall)
					{
						posRect.x = position.x;
						posRect.y = position.y;
						posRect.width *= 0.83f;
						posRect.height *= 0.83f;
					}
					Graphics.DrawTexture(posRect, secretBG, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
					Graphics.DrawTexture(posRect, secretClosed, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
				}
			}
			else
			{
				// Shot effects show the ball instead of the hero. Outside the icon generator the
				// camera keeps its x and z, drops to y = -9999 and aims at the ball; the icon
				// generator uses a fixed position and rotation with a 20° field of view.
				if (items[itemID].type == ItemType.ShotEffect)
				{
					previewStadium.SetActive(true);
					previewCamera.gameObject.SetActive(true);
					previewBallObject.SetActive(true);
					previewHeroObject.SetActive(false);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);
					if (menuState != ShopMenuState.IconGenerator)
					{
						previewCamera.fieldOfView = 45;
						previewCamera.transform.position = new Vector3(previewCamera.transform.position.x, -9999f, previewCamera.transform.position.z);
						previewCamera.transform.LookAt(previewBallObject.transform);
					}
					else
					{
						previewCamera.fieldOfView = 20;
						previewCamera.transform.position = new Vector3(3, -9998.3f, 9.5f);
						previewCamera.transform.eulerAngles = new Vector3(0, 320, -35);
					}
					
					
				}
				else if (items[itemID].type == ItemType.Visual)
				{
					previewStadium.SetActive(true);
					previewCamera.gameObject.SetActive(true);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(true);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);
					if (menuState != ShopMenuState.IconGenerator)
					{
						previewCamera.fieldOfView = 18;
						previewCamera.transform.position = new Vector3(previewCamera.transform.position.x, -9998.3f, previewCamera.transform.position.z);
						previewCamera.transform.LookAt(new Vector3(0, -9999.5f, 12));
					}
					else
					{
						previewCamera.fieldOfView = 18;
						previewCamera.transform.position = new Vector3(0, -9998.3f, 7);
					}
					
				}
				else if (items[itemID].type == ItemType.Celebration)
				{
					// Celebration has no icon-generator variant: the camera always keeps its x and
					// z and uses a 30° view.
					previewStadium.SetActive(true);
					previewCamera.gameObject.SetActive(true);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(true);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);
					previewCamera.fieldOfView = 30;
					previewCamera.transform.position = new Vector3(previewCamera.transform.position.x, -9998f, previewCamera.transform.position.z);
					previewCamera.transform.LookAt(new Vector3(0, -9999, 12));
				}
				else if (items[itemID].type == ItemType.DefaultLook)
				{
					// Default looks show the red and blue default-look heroes together, with the
					// camera placed higher, at y = -9996.3.
					previewStadium.SetActive(true);
					previewCamera.gameObject.SetActive(true);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(false);
					previewHeroDLRedObject.SetActive(true);
					previewHeroDLBlueObject.SetActive(true);
					if (menuState != ShopMenuState.IconGenerator)
					{
						previewCamera.fieldOfView = 18;
						previewCamera.transform.position = new Vector3(previewCamera.transform.position.x, -9996.3f, previewCamera.transform.position.z);
						previewCamera.transform.LookAt(new Vector3(0, -9999.5f, 12));
					}
					else
					{
						previewCamera.fieldOfView = 18;
						previewCamera.transform.position = new Vector3(0, -9998.3f, 7);
					}
					
				}
				else if (items[itemID].type == ItemType.Main && itemID == shirtNumberID)
				{
					previewStadium.SetActive(true);
					previewCamera.gameObject.SetActive(true);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(true);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);
					if (menuState != ShopMenuState.IconGenerator)
					{
						previewCamera.fieldOfView = 18;
						previewCamera.transform.position = new Vector3(previewCamera.transform.position.x, -9998.3f, previewCamera.transform.position.z);
						previewCamera.transform.LookAt(new Vector3(0, -9999.5f, 12));
						// Outside YourItems, an empty number text on the first shirt-number object
						// is started at 1, so the preview never shows a blank shirt.
						if (menuState != ShopMenuState.YourItems && ((ItemShirtNumberScript)shirtNumberPreviewObjects[0].GetComponent(typeof(ItemShirtNumberScript))).objects[0].GetComponent<TextMesh>().text== string.Empty)
							((ItemShirtNumberScript)shirtNumberPreviewObjects[0].GetComponent(typeof(ItemShirtNumberScript))).StartNumber(-1, 1);
					}
					else
					{
						previewCamera.fieldOfView = 18;
						previewCamera.transform.position = new Vector3(0, -9998.3f, 7);
					}
					
				}
				else if (items[itemID].type == ItemType.Main && itemID == fullscreenID)
				{
					// The screen-size terms cancel, so the size does not depend on resolution:
					// width is 0.42 × 960 + 4 - 4 = 403.2 and height is 0.5 × 600 + 5 - 4 = 301.
					previewStadium.SetActive(false);
					previewCamera.gameObject.SetActive(false);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(false);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);
					if (Event.current.type.Equals(EventType.Repaint))
						Graphics.DrawTexture(new Rect(-434, -101,  0.42f * (960f/Screen.width) * Screen.width + 4 - 4, 0.5f * (600f/Screen.height) * Screen.height + 5 - 4), itemFullscreenImage, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
				}
				else if (items[itemID].type == ItemType.Badge)
				{
					// Badges clear any running preview effects first, then show the stadium and
					// camera with no hero, ball or default-look objects.
					DeactivateAllPreviewEffects();
					previewStadium.SetActive(true);
					previewCamera.gameObject.SetActive(true);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(false);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);
					if (menuState != ShopMenuState.IconGenerator)
					{
						previewCamera.fieldOfView = 18;
						previewCamera.transform.position = new Vector3(previewCamera.transform.position.x, -9998.3f, previewCamera.transform.position.z);
						previewCamera.transform.LookAt(new Vector3(0, -9999.5f, 12));
					}
					else
					{
						previewCamera.fieldOfView = 18;
						previewCamera.transform.position = new Vector3(0, -9998.3f, 7);
					}
				}
				else if (items[itemID].type == ItemType.Main && itemID >= pro1ID && itemID <= pro4ID)
				{
					previewStadium.SetActive(false);
					previewCamera.gameObject.SetActive(false);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(false);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);

					if (Event.current.type.Equals(EventType.Repaint))
					{
						posRect = new Rect(16, 79, proShopImage.width + (isSmall? 0.5f: -0.5f), proShopImage.height);
						if (isSmall)
						{
							posRect.x = position.x;
							posRect.y = position.y;
							posRect.width *= 0.83f;
							posRect.height *= 0.83f;
						}
						Graphics.DrawTexture(posRect, proShopImage, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
					}
					
					// The PRO tier icon is picked by itemID - pro1ID, so pro1ID maps to index 0.
					// Its y offset scales by 0.81 in small mode, while the other offsets use 0.83.
					GUI.Label(new Rect(posRect.x + 80* (!isSmall? 1 : 0.83f), posRect.y + 79* (!isSmall? 1 : 0.81f), 100, 50), new GUIContent(BASManager.instance.proIcons[itemID - pro1ID]));
					
					// Lays out every isPro item in a grid six wide at a 65-pixel pitch (53.95 when
					// small). w counts only pro items: the eighth one (w = 7) lands in column 1,
					// row 1. A 62-pixel rarity frame is drawn just up-left of each 64-pixel icon
					// label.
					var w = 0;
					for (var t = 0; t < items.Length; t++)
						if (items[t].isPro)
						{
							if (Event.current.type.Equals(EventType.Repaint))
								Graphics.DrawTexture(new Rect(posRect.x + 10f* (!isSmall? 1 : 0.83f) + (w %6) * 65* (!isSmall? 1 : 0.83f) - 1 - 1, posRect.y + 165* (!isSmall? 1 : 0.83f) + 2 + (w / 6) * 65* (!isSmall? 1 : 0.83f) - 1, 62* (!isSmall? 1 : 0.83f), 62* (!isSmall? 1 : 0.83f)), rarity[items[t].rarity], new Rect(0, 0, 1, 1), 0, 0, 0, 0);
							GUI.Label(new Rect(posRect.x + 10f* (!isSmall? 1 : 0.83f) + (w %6) * 65* (!isSmall? 1 : 0.83f), posRect.y + 165* (!isSmall? 1 : 0.83f) + (w / 6) * 65* (!isSmall? 1 : 0.83f), 64* (!isSmall? 1 : 0.83f), 64* (!isSmall? 1 : 0.83f)), new GUIContent(instance.items[t].icon));
							w++;
						}
					
					// The layout space pushes the following GUILayout rows below the preview
					// image.
					GUILayout.Space(315);
					// The active-PRO panel appears only outside small mode, for a player whose
					// proLevel is above zero and whose expiry is still later than the server time.
					if (BASManager.instance.basPlayer.proLevel > 0 && BASManager.instance.basPlayer.proExpDateTime > BASManager.instance.serverTime && !isSmall)
					{
						GUI.Box(new Rect(90, 315, 250, 60), string.Empty, "BoxBlack");
						GUI.Box(new Rect(90, 315, 250, 60), string.Empty, "BoxBlack");
						GUI.Box(new Rect(90, 315, 250, 60), string.Empty, "BoxBlack");
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						GUILayout.Label(StaticVariables.ColorsToHTML("^4Your ", false));
							
						GUILayout.BeginVertical();
							GUILayout.Space(7);
							// proLevel is 1-based here: level 1 reads proIcons[0].
							GUILayout.Label(new GUIContent(BASManager.instance.proIcons[BASManager.instance.basPlayer.proLevel - 1]));
						GUILayout.EndVertical();
							
						// The remaining time is the expiry minus the server time, cast to float
						// before it is formatted.
						GUILayout.Label(StaticVariables.ColorsToHTML(" ^4will end in " + StaticVariables.ToProEndTimeString((float)(BASManager.instance.basPlayer.proExpDateTime - BASManager.instance.serverTime)), false));
						GUILayout.FlexibleSpace();
						GUILayout.Space(400);
						GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						GUILayout.Space(145);
						// Opening PRO options copies the current saved settings into the selected*
						// fields and resets the color-code scroll to 0, so editing starts from the
						// stored values.
						if (GUILayout.Button("PRO Options", GUILayout.Height(30), GUILayout.Width(150)))
						{
							menuState = ShopMenuState.ProOptions;
							selectedProCC = BASManager.instance.proCC;
							selectedProGoalMessage = BASManager.instance.proGoalMessage;
							selectedProHudNumber = BASManager.instance.proHudNumber;
							selectedCCScrollPosition = 0;
						}
						GUILayout.EndHorizontal();
					}
					
				}
				else if (items[itemID].type == ItemType.Main && (itemID == goldenKeyID || itemID == goldenBoxID || itemID == mysticBoxID || itemID == greenBoxID || itemID == emotionalBoxID || itemID == stickerBoxID || itemID == teamBoxID || itemID == darkBoxID || itemID == shinyBoxID || itemID == monsterBoxID || itemID == whiteBoxID || itemID == oldSchoolID))
				{
					previewStadium.SetActive(false);
					previewCamera.gameObject.SetActive(false);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(false);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);
					if (Event.current.type.Equals(EventType.Repaint))
					{
						posRect = new Rect(16, 79, goldenKey.width + (isSmall? 0.5f: -0.5f), goldenKey.height);
						if (isSmall)
						{
							posRect.x = position.x;
							posRect.y = position.y;
							posRect.width *= 0.83f;
							posRect.height *= 0.83f;
						}
						Graphics.DrawTexture(posRect, goldenBG, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						if (itemID == goldenKeyID)
							Graphics.DrawTexture(posRect, goldenKey, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == goldenBoxID)
							Graphics.DrawTexture(posRect, goldenBox, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == mysticBoxID)
							Graphics.DrawTexture(posRect, mysticBox, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == greenBoxID)
							Graphics.DrawTexture(posRect, greenBox, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == emotionalBoxID)
							Graphics.DrawTexture(posRect, emotionalBox, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == stickerBoxID)
							Graphics.DrawTexture(posRect, stickerBox, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == teamBoxID)
							Graphics.DrawTexture(posRect, teamBox, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == darkBoxID)
							Graphics.DrawTexture(posRect, darkBox, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == shinyBoxID)
							Graphics.DrawTexture(posRect, shinyBox, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == monsterBoxID)
							Graphics.DrawTexture(posRect, monsterBox, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == whiteBoxID)
							Graphics.DrawTexture(posRect, whiteBox, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
						else if (itemID == oldSchoolID)
							Graphics.DrawTexture(posRect, oldSchool, new Rect(-0.125f, 0, 1.25f, 1), 0, 0, 0, 0);
					}
					
					GUILayout.Space(335);
					// The open button needs a logged-in player who owns the item, checked through
					// PlayerHasItem(-1, itemID). The key and the old-school item are excluded.
					// Clicking it starts the OpenBox coroutine and switches the menu to the
					// OpenBox state.
					if (!isSmall && BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && PlayerHasItem(-1, itemID) && itemID != goldenKeyID && itemID != oldSchoolID)
					{
						GUILayout.BeginHorizontal();
						GUILayout.Space(145);
						if (GUILayout.Button("Open The Box", "ButtonOrange3", GUILayout.Height(30), GUILayout.Width(150)))
						{
							StartCoroutine(BASManager.instance.OpenBox(BASManager.instance.basPlayer.login, BASManager.instance.basPlayer.passwordSha1, true, itemID));
							menuState = ShopMenuState.OpenBox;
						}
						
						GUILayout.EndHorizontal();
					}
					
					// A logged-in player viewing the key gets a purchase button instead of an open
					// button.
					if (!isSmall && BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && itemID == goldenKeyID)
					{
						GUILayout.BeginHorizontal();
						GUILayout.Space(145);
						if (GUILayout.Button("Buy a key", "ButtonOrange3", GUILayout.Height(30), GUILayout.Width(150)))
							GlobalManager.instance.OpenSteamBallStoreMainItems();
						
						GUILayout.EndHorizontal();
					}
					
				}
				else if (items[itemID].type == ItemType.Main && itemID == nickID)
				{
					previewStadium.SetActive(false);
					previewCamera.gameObject.SetActive(false);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(false);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);
					if (Event.current.type.Equals(EventType.Repaint))
					{
						posRect = new Rect(16, 79, nickChangeImage.width + (isSmall? 0.5f: -0.5f), nickChangeImage.height);
						if (isSmall)
						{
							posRect.x = position.x;
							posRect.y = position.y;
							posRect.width *= 0.83f;
							posRect.height *= 0.83f;
						}
						Graphics.DrawTexture(posRect, nickChangeImage, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
					}
					
					GUILayout.Space(315);
					// The nick-change item only carries this note in the player's own item list,
					// and only in full-size mode.
					if (menuState == ShopMenuState.YourItems && !isSmall)
					{
						GUI.Box(new Rect(80, 330, 270, 35), string.Empty, "BoxBlack");
						GUI.Box(new Rect(80, 330, 270, 35), string.Empty, "BoxBlack");
						GUI.Box(new Rect(80, 330, 270, 35), string.Empty, "BoxBlack");
						GUILayout.Space(20);
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						GUILayout.Label(StaticVariables.ColorsToHTML("^0Go to USER PANEL to change your nick!", false));
						GUILayout.FlexibleSpace();
						GUILayout.Space(400);
						GUILayout.EndHorizontal();
					}
					
				}
				else if (items[itemID].type == ItemType.Emotion)
				{
					previewStadium.SetActive(true);
					previewCamera.gameObject.SetActive(true);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(true);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);
					previewCamera.fieldOfView = 18;
					previewCamera.transform.position = new Vector3(previewCamera.transform.position.x, -9998.3f, previewCamera.transform.position.z);
					previewCamera.transform.LookAt(new Vector3(0, -9999.5f, 12));
					StartEmotion(-1, itemID);
				}
				else
				{
					previewStadium.SetActive(false);
					previewCamera.gameObject.SetActive(false);
					previewBallObject.SetActive(false);
					previewHeroObject.SetActive(false);
					previewHeroDLRedObject.SetActive(false);
					previewHeroDLBlueObject.SetActive(false);
				}
				
			}
			
			
			// The restart logic covers only the types that show the 3D hero or ball. Because &&
			// binds tighter than ||, a changed selection restarts at once. For an unchanged
			// selection, a restart waits until previewTimer reaches the item's previewTime, and
			// Visual and DefaultLook items repeat only when jumpOnPreview is set.
			if (items[itemID].type == ItemType.ShotEffect || items[itemID].type == ItemType.Visual || items[itemID].type == ItemType.Celebration || items[itemID].type == ItemType.DefaultLook || items[itemID].type == ItemType.Emotion || (items[itemID].type == ItemType.Main && itemID == shirtNumberID))
				if (itemID != lastPreviewItemID || (items[itemID].type != ItemType.Visual && items[itemID].type != ItemType.DefaultLook || items[itemID].jumpOnPreview) && (previewTimer >= items[itemID].previewTime))
				{
					// Resetting the timer here starts the wait until the next repeat.
					previewTimer = 0;
					if (items[itemID].type == ItemType.DefaultLook)
					{
						// The two default-look heroes are placed side by side at x = ±0.7, at
						// slightly different heights, with rotation and both velocities cleared.
						previewHeroDLRedObject.transform.position = new Vector3( -0.7f, -10000.14f, 12);
						previewHeroDLRedObject.transform.rotation = Quaternion.identity;
						previewHeroDLRedObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
						previewHeroDLRedObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
						previewHeroDLBlueObject.transform.position = new Vector3( 0.7f, -10000.16f, 12);
						previewHeroDLBlueObject.transform.rotation = Quaternion.identity;
						previewHeroDLBlueObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
						previewHeroDLBlueObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
						// The look is only restyled when the selection changes, not on every timed
						// repeat.
						if (itemID != lastPreviewItemID)
						{
							DeactivateAllPreviewEffects();
							ChangeDefaultLook(itemID, true);
						}
						
					}
					else
					{
						previewHeroObject.transform.position = new Vector3(0, -10000.14f, 12);
						previewHeroObject.transform.rotation = Quaternion.identity;
						previewHeroObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
						previewHeroObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
						// The ball returns to its start point only on a selection change and when
						// the menu is not Off. On repeats of the same shot effect it keeps its
						// position and only has its velocity reset and reapplied.
						if (itemID != lastPreviewItemID && menuState != ShopMenuState.Off)
							previewBallObject.transform.position = new Vector3(0, -9999.72f, 9);
						previewBallObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
						previewBallObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
						if (items[itemID].jumpOnPreview)
						{
							// The jump velocity is also stored in velocityToSync, with
							// velocitySync raised, next to being set on the hero's rigidbody.
							velocityToSync = new Vector3(0, 5, 0);
							previewHeroObject.GetComponent<Rigidbody>().velocity = velocityToSync;
							velocitySync = true;
						}
						
						if (items[itemID].type == ItemType.ShotEffect)
						{
							// Both paths end at a known velocity: the ball was just zeroed, so the
							// VelocityChange force leaves it at exactly (0, 6, 6) in the icon
							// generator, against (0, 10, 10) otherwise.
							if (menuState != ShopMenuState.IconGenerator)
								previewBallObject.GetComponent<Rigidbody>().velocity = new Vector3(0, 10, 10);
							else
								previewBallObject.GetComponent<Rigidbody>().AddForce(new Vector3(0, 6, 6), ForceMode.VelocityChange);
							
						}
						
						// Reads as (not Visual and resetOnPreview) or selection changed. Visual
						// items therefore restart their effect only when first selected, while
						// others with resetOnPreview restart on every timed repeat.
						if (items[itemID].type != ItemType.Visual && items[itemID].resetOnPreview || itemID != lastPreviewItemID)
						{
							DeactivateAllPreviewEffects();
							StartCoroutine(ActivateEffect(-1, itemID, items[itemID].type, true));
						}
						
						// Each repeat advances the shown shirt number and wraps after 99. "7"
						// becomes 8, "99" becomes 1, and text that does not parse restarts at 1.
						if (items[itemID].type == ItemType.Main && itemID == shirtNumberID && menuState != ShopMenuState.YourItems)
						{
							var result = 0;
							if (System.Int32.TryParse(((ItemShirtNumberScript)shirtNumberPreviewObjects[0].GetComponent(typeof(ItemShirtNumberScript))).objects[0].GetComponent<TextMesh>().text, out result))
							{
								result++;
								if (result > 99)
									result = 1;
								
								((ItemShirtNumberScript)shirtNumberPreviewObjects[0].GetComponent(typeof(ItemShirtNumberScript))).StartNumber(-1, result);
							}
							else
								((ItemShirtNumberScript)shirtNumberPreviewObjects[0].GetComponent(typeof(ItemShirtNumberScript))).StartNumber(-1, 1);
							
						}
						
					}
					
				}
				
			
		}
		else if (menuState == ShopMenuState.YourItems)
		{
			previewStadium.SetActive(false);
			previewCamera.gameObject.SetActive(false);
			previewBallObject.SetActive(false);
			previewHeroObject.SetActive(false);
			previewHeroDLRedObject.SetActive(false);
			previewHeroDLBlueObject.SetActive(false);
			if (menuState != ShopMenuState.Off)
			{
				GUI.Box(new Rect(15, 77, 405, 304), string.Empty, "PreviewBox");
				GUI.Box(new Rect(15, 77, 405, 304), string.Empty, "PreviewBox");
				GUI.Box(new Rect(15, 77, 405, 304), string.Empty, "PreviewBox");
				if (Event.current.type.Equals(EventType.Repaint))
					Graphics.DrawTexture(new Rect(153, 165, noItemIcon.width, noItemIcon.height), noItemIcon, new Rect(0, 0, 1, 1), 0, 0, 0, 0);
				
			}
			
			
		}
		else if (menuState == ShopMenuState.Off && GameManager.instance!= null)
		{
			previewStadium.SetActive(false);
			previewCamera.gameObject.SetActive(false);
			previewBallObject.SetActive(false);
			previewHeroObject.SetActive(false);
			previewHeroDLRedObject.SetActive(false);
			previewHeroDLBlueObject.SetActive(false);
		}
		
		
		
		
		// Stored on every call, even for invalid IDs. After a -1, the next valid item therefore
		// counts as a changed selection and gets a full restart.
		lastPreviewItemID = itemID;
	}
	
	
	/// <summary>
	/// Applies the item to the matching current-slot field on the player. A default look goes
	/// through ChangeDefaultLook with false, where the preview passes true. Main items and unlisted
	/// types change nothing.
	/// </summary>
	public virtual void UseItem(int itemID)
	{
		if (itemID >= 0 && itemID < items.Length)
		{
			if (items[itemID].type == ItemType.Celebration)
				BASManager.instance.basPlayer.currentCelebrationID = itemID;
			else if (items[itemID].type == ItemType.ShotEffect)
				BASManager.instance.basPlayer.currentShotEffectID = itemID;
			else if (items[itemID].type == ItemType.Visual)
				BASManager.instance.basPlayer.currentVisualID = itemID;
			else if (items[itemID].type == ItemType.DefaultLook)
				ChangeDefaultLook(itemID, false);
			else if (items[itemID].type == ItemType.Badge)
				BASManager.instance.basPlayer.currentBadgeID = itemID;
			else if (items[itemID].type == ItemType.Emotion)
				BASManager.instance.basPlayer.currentEmotionID = itemID;
			
		}
		
		// Prefs are saved on every call, even when the ID is out of range or nothing was assigned.
		SavePrefs();
	}
}
