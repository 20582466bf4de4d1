using System.Collections;
using UnityEngine;

// The item changer: in a match, keys 1-0 step through the owned items of a type (1/2 celebrations,
// 3/4 emotions, 5/6 visuals, 7/8 shot effects, 9/0 badges, as the shop's hint texts say); the row
// of items shows for itemChangerShowTime and the change is applied itemChangerChangeTime after the
// last key, as the shop's EXIT applies it.
public partial class ShopManager : MonoBehaviour
{
	// an effect activation is running (ActivateEffect waits for it)
	[System.NonSerialized]
	public bool isActivatingEffectsNow = false;

	public virtual void ItemChangerUpdateService ()
	{
		itemChangerShowTimer += StaticVariables.delta;
		itemChangerLastChangeTimer += StaticVariables.delta;
		if (GameManager.instance == null || BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged)
		{
			itemChangerDoChange = false;
			return;
		}
		// not while the shop or the match menu (with its chat field) has the keys
		if (menuState == ShopMenuState.Off && !GameManager.instance.isMenuOpened && !ReplayManager.instance.isPlaying)
		{
			if (Input.GetKeyDown(KeyCode.Alpha1)) ItemChangerStep(ItemType.Celebration, -1);
			else if (Input.GetKeyDown(KeyCode.Alpha2)) ItemChangerStep(ItemType.Celebration, 1);
			else if (Input.GetKeyDown(KeyCode.Alpha3)) ItemChangerStep(ItemType.Emotion, -1);
			else if (Input.GetKeyDown(KeyCode.Alpha4)) ItemChangerStep(ItemType.Emotion, 1);
			else if (Input.GetKeyDown(KeyCode.Alpha5)) ItemChangerStep(ItemType.Visual, -1);
			else if (Input.GetKeyDown(KeyCode.Alpha6)) ItemChangerStep(ItemType.Visual, 1);
			else if (Input.GetKeyDown(KeyCode.Alpha7)) ItemChangerStep(ItemType.ShotEffect, -1);
			else if (Input.GetKeyDown(KeyCode.Alpha8)) ItemChangerStep(ItemType.ShotEffect, 1);
			else if (Input.GetKeyDown(KeyCode.Alpha9)) ItemChangerStep(ItemType.Badge, -1);
			else if (Input.GetKeyDown(KeyCode.Alpha0)) ItemChangerStep(ItemType.Badge, 1);
		}
		if (itemChangerDoChange && itemChangerLastChangeTimer >= itemChangerChangeTime)
		{
			itemChangerDoChange = false;
			SavePrefs();
			ApplyItemsInMatch();
		}
	}

	/// <summary>
	/// The owned items of a type in the shop's order, after -1 (no item).
	/// </summary>
	public virtual int[] ItemChangerItems (ItemType type)
	{
		int[] order = itemsOrderMain;
		if (type == ItemType.Celebration) order = itemsOrderCelebrations;
		else if (type == ItemType.ShotEffect) order = itemsOrderShotEffects;
		else if (type == ItemType.Visual) order = itemsOrderVisuals;
		else if (type == ItemType.Badge) order = itemsOrderBadges;
		else if (type == ItemType.Emotion) order = itemsOrderEmotions;
		int count = 1;
		int[] owned = new int[order.Length + 1];
		owned[0] = -1;
		for (int i = 0; i < order.Length; i++)
			if (PlayerHasItem(-1, order[i]) && items[order[i]].type == type)
				owned[count++] = order[i];
		System.Array.Resize(ref owned, count);
		return owned;
	}

	public virtual int ItemChangerCurrent (ItemType type)
	{
		CBASPlayer basPlayer = BASManager.instance.basPlayer;
		if (type == ItemType.Celebration) return basPlayer.currentCelebrationID;
		if (type == ItemType.ShotEffect) return basPlayer.currentShotEffectID;
		if (type == ItemType.Visual) return basPlayer.currentVisualID;
		if (type == ItemType.Badge) return basPlayer.currentBadgeID;
		if (type == ItemType.Emotion) return basPlayer.currentEmotionID;
		return -1;
	}

	/// <summary>
	/// Moves the equipped item of a type one step (direction -1 or 1) through the owned ones.
	/// </summary>
	public virtual void ItemChangerStep (ItemType type, int direction)
	{
		int[] owned = ItemChangerItems(type);
		int index = System.Array.IndexOf(owned, ItemChangerCurrent(type));
		if (index < 0) index = 0;
		int id = owned[(index + direction + owned.Length) % owned.Length];
		CBASPlayer basPlayer = BASManager.instance.basPlayer;
		if (type == ItemType.Celebration) basPlayer.currentCelebrationID = id;
		else if (type == ItemType.ShotEffect) basPlayer.currentShotEffectID = id;
		else if (type == ItemType.Visual) basPlayer.currentVisualID = id;
		else if (type == ItemType.Badge) basPlayer.currentBadgeID = id;
		else if (type == ItemType.Emotion) basPlayer.currentEmotionID = id;
		itemChangerLastType = type;
		itemChangerShowTimer = 0;
		itemChangerLastChangeTimer = 0;
		itemChangerDoChange = true;
	}

	/// <summary>
	/// Applies the local player's items in a match as the shop's EXIT does: a client sends them to
	/// the server, the host (or an offline player) puts them on player 0.
	/// </summary>
	public virtual void ApplyItemsInMatch ()
	{
		if (GameManager.instance == null)
			return;
		CBASPlayer basPlayer = BASManager.instance.basPlayer;
		if (Network.isClient)
			NetworkManager.instance.networkView1.RPC("AC", RPCMode.Server, basPlayer.currentShotEffectID, basPlayer.currentCelebrationID, basPlayer.currentVisualID, basPlayer.currentShirtNumber, basPlayer.currentBadgeID);
		else if (!ReplayManager.instance.isPlaying)
		{
			for (int i = 0; i < basPlayer.items.Length; i++)
				GameManager.instance.players[0].basPlayer.items[i] = basPlayer.items[i];
			GameManager.instance.ChangeCurrentItemsIDAt(0, basPlayer.currentShotEffectID, basPlayer.currentCelebrationID, basPlayer.currentVisualID, basPlayer.currentShirtNumber, basPlayer.currentBadgeID, true);
		}
	}

	/// <summary>
	/// The row of owned items of the type last changed, the equipped one framed, while the changer
	/// shows.
	/// </summary>
	public virtual void ItemChangerGUIService ()
	{
		// Main is no changer type: nothing was changed yet
		if (GameManager.instance == null || menuState != ShopMenuState.Off || itemChangerShowTimer >= itemChangerShowTime || itemChangerLastType == ItemType.Main)
			return;
		if (BASManager.instance.basPlayer.loginStatus != LoginStatus.Logged)
			return;
		int[] owned = ItemChangerItems(itemChangerLastType);
		int current = System.Array.IndexOf(owned, ItemChangerCurrent(itemChangerLastType));
		if (current < 0) current = 0;
		int shown = Mathf.Min(itemChangerShowCount, owned.Length);
		float size = 74;
		Rect area = new Rect(Screen.width * 0.5f - shown * size * 0.5f, Screen.height - size - 70, shown * size, size + 40);
		GUI.Box(new Rect(area.x - 10, area.y - 10, area.width + 20, area.height + 10), string.Empty, "BoxBlack");
		for (int k = 0; k < shown; k++)
		{
			// the equipped item in the middle, its neighbours around it
			int index = (current - shown / 2 + k + owned.Length * shown) % owned.Length;
			Rect rect = new Rect(area.x + k * size, area.y, size - 4, size - 4);
			if (owned[index] >= 0)
			{
				if (Event.current.type.Equals(EventType.Repaint) && items[owned[index]].rarity >= 0 && items[owned[index]].rarity < rarity.Length)
					Graphics.DrawTexture(rect, rarity[items[owned[index]].rarity], new Rect(0, 0, 1, 1), 0, 0, 0, 0);
				GUI.Label(rect, new GUIContent(items[owned[index]].icon));
			}
			else
				GUI.Label(rect, new GUIContent(noItemIcon));
			if (index == current)
				GUI.DrawTexture(rect, frameSelection);
		}
		string name = owned[current] >= 0 ? items[owned[current]].name : "No item";
		GUI.Label(new Rect(area.x - 100, area.y + size, area.width + 200, 30), mainShopSelGridStr[(int)itemChangerLastType] + ": " + name, "LabelTitleMini");
	}

	/// <summary>
	/// On a client the shot-effect pool is shared by every player's shots: a new shot effect waits
	/// (at most a second) while another shot's effect at this index is still running.
	/// </summary>
	public virtual IEnumerator CheckForOtherNetworkedShotEffectObject (int index)
	{
		float waited = 0f;
		while (waited < 1f && index >= 0 && index < shotEffectObjects.Length && shotEffectObjects[index] && shotEffectObjects[index].activeSelf)
		{
			ItemShotEffectScript effect = shotEffectObjects[index].GetComponent<ItemShotEffectScript>();
			if (!effect || effect.timer < 0f || effect.timer >= effect.duration)
				break;
			waited += Time.unscaledDeltaTime;
			yield return null;
		}
	}
}
