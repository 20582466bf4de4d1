/*
 * Restores and stores per-account player preferences with PlayerPrefs, checks item ownership, and
 * applies a chosen default look either to the live match or to two preview heroes. Almost every
 * key ends with the player's login, so each account keeps its own values. The three resolution
 * keys have no login suffix and are shared. LoadPrefs and SavePrefs act only while the player is
 * logged in, and SavePrefs does nothing on a dedicated server. ChangeDefaultLook validates a look
 * through PlayerHasItem, saves it through SavePrefs, then copies material properties into
 * GameManager's shared materials and refreshes StatsManager textures.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang;
using UnityScript.Lang;

public partial class ShopManager : MonoBehaviour {

/// <summary>
/// Reads the stored width, height and refresh rate, each 0 when absent, and selects the first list
/// position whose Screen.resolutions entry (reached through resolutionIndexes) matches all three.
/// With no match the last entry is kept: 5 strings give index 4, and an empty list gives 0.
/// </summary>
public void LoadResolutionPrefs (){
	resWidth = PlayerPrefs.GetInt("resWidth", 0);
	resHeight = PlayerPrefs.GetInt("resHeight", 0);
	resRefreshRate = PlayerPrefs.GetInt("resRefreshRate", 0);

	currentSelectedResolution = ((resolutionStrings.Length) - 1);
	if (currentSelectedResolution < 0)
		currentSelectedResolution = 0;

	int i = 0;

	// resolutionIndexes must have at least as many entries as resolutionStrings, since each
	// position i is looked up in it.
	while (i < resolutionStrings.Length){
		if (Screen.resolutions[resolutionIndexes[i]].width == resWidth &&
			Screen.resolutions[resolutionIndexes[i]].height == resHeight &&
			Screen.resolutions[resolutionIndexes[i]].refreshRate == resRefreshRate){
			currentSelectedResolution = i;
			break;
		}

		i++;
	}
}

public void LoadPrefs (){
	// Nothing is read unless logged in. A default of -1 means nothing is selected.
	if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged){
		BASManager.instance.basPlayer.currentCelebrationID = PlayerPrefs.GetInt("currentCelebrationID_" + BASManager.instance.basPlayer.login, -1);
		BASManager.instance.basPlayer.currentShotEffectID = PlayerPrefs.GetInt("currentShotEffectID_" + BASManager.instance.basPlayer.login, -1);
		BASManager.instance.basPlayer.currentVisualID = PlayerPrefs.GetInt("currentVisualID_" + BASManager.instance.basPlayer.login, -1);
		BASManager.instance.basPlayer.currentShirtNumber = PlayerPrefs.GetInt("currentShirtNumber_" + BASManager.instance.basPlayer.login, -1);
		BASManager.instance.basPlayer.currentBadgeID = PlayerPrefs.GetInt("currentBadgeID_" + BASManager.instance.basPlayer.login, -1);
		BASManager.instance.basPlayer.currentEmotionID = PlayerPrefs.GetInt("currentEmotionID_" + BASManager.instance.basPlayer.login, -1);

		// Passing -1 checks the local player. The stored shirt number is dropped unless the item
		// shirtNumberID is owned.
		if (PlayerHasItem(-1, shirtNumberID) == false)
			BASManager.instance.basPlayer.currentShirtNumber = -1;

		defaultLookID = PlayerPrefs.GetInt("defaultLookID_" + BASManager.instance.basPlayer.login, -1);
		// Booleans are stored as ints, and any nonzero value reads as true.
		currentMuteEffects = ((PlayerPrefs.GetInt("currentMuteEffects_" + BASManager.instance.basPlayer.login, 0) == 0 ? false : true));

		// The forced mute is applied by MuteEffects below but never written back, because
		// SavePrefs returns early on a dedicated server.
		if (GlobalManager.instance.isDedicated)
			currentMuteEffects = true;

		MuteEffects(currentMuteEffects, true);

		// The speedometer defaults to shown when no key exists.
		showSpeedometer = ((PlayerPrefs.GetInt("showSpeedometer_" + BASManager.instance.basPlayer.login, 1) == 0 ? false : true));

		BASManager.instance.proCC = PlayerPrefs.GetString("proCC_" + BASManager.instance.basPlayer.login, String.Empty);

		// The saved country code replaces StaticVariables.countryCode only for a pro level above 0
		// and a non-empty code.
		if (BASManager.instance.basPlayer.proLevel > 0 && BASManager.instance.proCC != String.Empty)
			StaticVariables.countryCode = BASManager.instance.proCC;

		BASManager.instance.proGoalMessage = PlayerPrefs.GetString("proGoalMessage_" + BASManager.instance.basPlayer.login, String.Empty);

		BASManager.instance.proHudNumber = PlayerPrefs.GetInt("proHudNumber_" + BASManager.instance.basPlayer.login, 1);

		// The index comes before the login in the key, so index 3 for login "bob" gives
		// "mmPickedCountries_3bob". The array length decides how many keys are read, and it must
		// match the loop in SavePrefs.
		for (int i = 0; i < BASManager.instance.mmPickedCountries.Length; i++)
			BASManager.instance.mmPickedCountries[i] = ((PlayerPrefs.GetInt("mmPickedCountries_" + i + BASManager.instance.basPlayer.login, 0) == 0 ? false : true));

		// fieldPosition is tested as a bit set. The GK, DF and AT bits fill slots 0, 1 and 2 of
		// mmPickedFieldPosition, so a stored 0 clears all three.
		BASManager.instance.basPlayer.fieldPosition = (FieldPosition)PlayerPrefs.GetInt("fieldPosition_" + BASManager.instance.basPlayer.login, 0);

		if ((BASManager.instance.basPlayer.fieldPosition & FieldPosition.GK) != 0)
			BASManager.instance.mmPickedFieldPosition[0] = true;
		else BASManager.instance.mmPickedFieldPosition[0] = false;

		if ((BASManager.instance.basPlayer.fieldPosition & FieldPosition.DF) != 0)
			BASManager.instance.mmPickedFieldPosition[1] = true;
		else BASManager.instance.mmPickedFieldPosition[1] = false;

		if ((BASManager.instance.basPlayer.fieldPosition & FieldPosition.AT) != 0)
			BASManager.instance.mmPickedFieldPosition[2] = true;
		else BASManager.instance.mmPickedFieldPosition[2] = false;

		// Hosting defaults to allowed when the key is absent.
		BASManager.instance.mmCanHost = ((PlayerPrefs.GetInt("mmCanHost2_" + BASManager.instance.basPlayer.login, 1) == 0 ? false : true));
	}
}

public void SavePrefs (){
	if (GlobalManager.instance.isDedicated)
		return;

	if (BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged){
		PlayerPrefs.SetInt("currentCelebrationID_" + BASManager.instance.basPlayer.login, BASManager.instance.basPlayer.currentCelebrationID);
		PlayerPrefs.SetInt("currentShotEffectID_" + BASManager.instance.basPlayer.login, BASManager.instance.basPlayer.currentShotEffectID);
		PlayerPrefs.SetInt("currentVisualID_" + BASManager.instance.basPlayer.login, BASManager.instance.basPlayer.currentVisualID);
		PlayerPrefs.SetInt("currentShirtNumber_" + BASManager.instance.basPlayer.login, BASManager.instance.basPlayer.currentShirtNumber);
		PlayerPrefs.SetInt("currentBadgeID_" + BASManager.instance.basPlayer.login, BASManager.instance.basPlayer.currentBadgeID);
		PlayerPrefs.SetInt("currentEmotionID_" + BASManager.instance.basPlayer.login, BASManager.instance.basPlayer.currentEmotionID);
		PlayerPrefs.SetInt("defaultLookID_" + BASManager.instance.basPlayer.login, defaultLookID);
		PlayerPrefs.SetInt("currentMuteEffects_" + BASManager.instance.basPlayer.login, (!currentMuteEffects ? 0 : 1));

		// The shared resolution keys are written only on this logged-in path.
		PlayerPrefs.SetInt("resWidth", resWidth);
		PlayerPrefs.SetInt("resHeight", resHeight);
		PlayerPrefs.SetInt("resRefreshRate", resRefreshRate);

		PlayerPrefs.SetInt("showSpeedometer_" + BASManager.instance.basPlayer.login, (!showSpeedometer ? 0 : 1));

		PlayerPrefs.SetString("proCC_" + BASManager.instance.basPlayer.login, BASManager.instance.proCC);
		PlayerPrefs.SetString("proGoalMessage_" + BASManager.instance.basPlayer.login, BASManager.instance.proGoalMessage);
		PlayerPrefs.SetInt("proHudNumber_" + BASManager.instance.basPlayer.login, BASManager.instance.proHudNumber);

		for (int i = 0; i < BASManager.instance.mmPickedCountries.Length; i++)
			PlayerPrefs.SetInt("mmPickedCountries_" + i + BASManager.instance.basPlayer.login, (!BASManager.instance.mmPickedCountries[i] ? 0 : 1));

		PlayerPrefs.SetInt("fieldPosition_" + BASManager.instance.basPlayer.login, UnityBuiltins.parseInt((int)BASManager.instance.basPlayer.fieldPosition));
		PlayerPrefs.SetInt("mmCanHost2_" + BASManager.instance.basPlayer.login, (!BASManager.instance.mmCanHost ? 0 : 1));

		// Flushes every value set above to disk in one step.
		PlayerPrefs.Save();
	}
}

public bool PlayerHasItem (int playerIndex, int effectID) {
	// The oldSchoolID item always counts as owned. A negative playerIndex checks the local player.
	// Otherwise a GameManager must exist, the index must lie inside players, and that player must
	// be logged in. effectID is bounds-checked in both cases, so with 10 items an effectID of 10
	// or -1 yields false rather than throwing.
	return effectID != oldSchoolID ? playerIndex < 0 ? BASManager.instance.basPlayer.loginStatus == LoginStatus.Logged && effectID >= 0 && effectID < BASManager.instance.basPlayer.items.Length && BASManager.instance.basPlayer.items[effectID] : GameManager.instance && playerIndex >= 0 && playerIndex < GameManager.instance.players.Length && GameManager.instance.players[playerIndex].basPlayer.loginStatus == LoginStatus.Logged && effectID >= 0 && effectID < GameManager.instance.players[playerIndex].basPlayer.items.Length && GameManager.instance.players[playerIndex].basPlayer.items[effectID] : true;
}

public void ChangeDefaultLook (int defaultLookID_, bool isPreview){
	int index = 0;

	if (!isPreview){
		// A value of -1 or above is an explicit choice. It is kept only if it is in range, owned
		// and of type DefaultLook; otherwise the look resets to -1, and the result is saved.
		if (defaultLookID_ >= -1){
			if (defaultLookID_ >= 0 && defaultLookID_ < items.Length && PlayerHasItem(-1, defaultLookID_) && items[defaultLookID_].type == ItemType.DefaultLook)
				defaultLookID = defaultLookID_;
			else
				defaultLookID = -1;

			SavePrefs();
		} else if (defaultLookID_ == -2 && PlayerHasItem(-1, defaultLookID) == false){
			defaultLookID = -1;
		}

		// Without a GameManager the choice is still saved, but there is no match to apply it to.
		if (!GameManager.instance)
			return;

		index = 0;
		// Look -1 uses material set 0. Any other look uses its item's objectIndex to pick from
		// defaultLookMaterials.
		if (defaultLookID >= -1 && defaultLookID < items.Length){
			if (defaultLookID == -1) index = 0;
			else index = items[defaultLookID].objectIndex;

			GameManager.instance.heroSideRedMaterial = defaultLookMaterials[index].redSide;
			GameManager.instance.heroSideBlueMaterial = defaultLookMaterials[index].blueSide;
			GameManager.instance.heroTopDownRedMaterial = defaultLookMaterials[index].redTop;
			GameManager.instance.heroTopDownBlueMaterial = defaultLookMaterials[index].blueTop;

			// A team with a shirt code keeps its own colours. Only a team with an empty code takes
			// the look's side colour, as both shirt colours.
			if (GameManager.instance.teamRedShirtCode == String.Empty){
				GameManager.instance.teamRedShirtColor1 = defaultLookMaterials[index].redSide.color;
				GameManager.instance.teamRedShirtColor2 = defaultLookMaterials[index].redSide.color;
			}

			if (GameManager.instance.teamBlueShirtCode == String.Empty){
				GameManager.instance.teamBlueShirtColor1 = defaultLookMaterials[index].blueSide.color;
				GameManager.instance.teamBlueShirtColor2 = defaultLookMaterials[index].blueSide.color;
			}

			// Only existing red or blue players with an object are visited. The shared materials
			// are team-wide, so each qualifying player copies the same source into them.
			for (int i = 0; i < GameManager.instance.players.Length; i++)
				if (GameManager.instance.players[i] != null && GameManager.instance.players[i].exist && GameManager.instance.players[i].@object)
					if (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue){
						GameObject heroModelObject = ((Hero)GameManager.instance.players[i].@object.GetComponent(typeof(Hero))).heroModelObject;

						if (heroModelObject){
							if (GameManager.instance.players[i].team == Team.Red && GameManager.instance.teamRedShirtCode == String.Empty){
								GameManager.instance.heroSideRedSharedMaterial.CopyPropertiesFromMaterial(defaultLookMaterials[index].redSide);
								GameManager.instance.heroTopDownRedSharedMaterial.CopyPropertiesFromMaterial(defaultLookMaterials[index].redTop);
								GameManager.instance.heroTopDownRedSharedFlagMaterial.mainTexture = defaultLookMaterials[index].redTop.mainTexture;
							}

							if (GameManager.instance.players[i].team == Team.Blue && GameManager.instance.teamBlueShirtCode == String.Empty){
								GameManager.instance.heroSideBlueSharedMaterial.CopyPropertiesFromMaterial(defaultLookMaterials[index].blueSide);
								GameManager.instance.heroTopDownBlueSharedMaterial.CopyPropertiesFromMaterial(defaultLookMaterials[index].blueTop);
								GameManager.instance.heroTopDownBlueSharedFlagMaterial.mainTexture = defaultLookMaterials[index].blueTop.mainTexture;
							}
						}
					}

			// Textures are replaced only for teams without a shirt code, and CacheTextures(true)
			// then runs for both.
			if (GameManager.instance.teamRedShirtCode == String.Empty)
				StatsManager.instance.redTexture = GameManager.instance.heroTopDownRedMaterial.mainTexture;

			if (GameManager.instance.teamBlueShirtCode == String.Empty)
				StatsManager.instance.blueTexture = GameManager.instance.heroTopDownBlueMaterial.mainTexture;

			StatsManager.instance.CacheTextures(true);
		}

		// Column colours are refreshed for both teams even when the look index is out of range.
		GameManager.instance.ChangeColumnsColor(true);
		GameManager.instance.ChangeColumnsColor(false);
	} else {
		// Previewing neither checks ownership nor saves. It only changes material slots 0 (side)
		// and 1 (top) on the two preview heroes, and an out-of-range id leaves index at 0.
		if (defaultLookID_ >= -1 && defaultLookID_ < items.Length)
			if (defaultLookID_ == -1) index = 0;
			else index = items[defaultLookID_].objectIndex;

		((Hero)previewHeroDLRedObject.GetComponent(typeof(Hero))).heroModelObject.GetComponent<Renderer>().materials[0].CopyPropertiesFromMaterial(defaultLookMaterials[index].redSide);
		((Hero)previewHeroDLRedObject.GetComponent(typeof(Hero))).heroModelObject.GetComponent<Renderer>().materials[1].CopyPropertiesFromMaterial(defaultLookMaterials[index].redTop);

		((Hero)previewHeroDLBlueObject.GetComponent(typeof(Hero))).heroModelObject.GetComponent<Renderer>().materials[0].CopyPropertiesFromMaterial(defaultLookMaterials[index].blueSide);
		((Hero)previewHeroDLBlueObject.GetComponent(typeof(Hero))).heroModelObject.GetComponent<Renderer>().materials[1].CopyPropertiesFromMaterial(defaultLookMaterials[index].blueTop);
	}
}
}
