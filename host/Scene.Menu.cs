// The scene "MenuServerList": the main menu (Menu) and the persistent managers it reads, with the inspector references their code dereferences.
using System;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	static partial class Program
	{
		static void MenuScene()
		{
			// Persistent managers keep themselves (DontDestroyOnLoad): made only when none lives yet.
			if (!GlobalManager.instance)
				Make("GlobalManager", typeof(GlobalManager));
			// the shop's item database first: a player's items are counted from it
			if (!ShopManager.instance)
				MakeShopManager();
			if (!BASManager.instance)
				Make("BASManager", typeof(BASManager));
			if (!AudioManager.instance)
				MakeAudioManager();
			if (!ReplayManager.instance)
				Make("ReplayManager", typeof(ReplayManager));
			if (!AdsManager.instance)
				Make("AdsManager", typeof(AdsManager));
			if (!AdminManager.instance) {
				// the reasons an admin ticks for a ban or a mute (0 is the one a description without reasons reads)
				Make("AdminManager", typeof(AdminManager)).GetComponent<AdminManager>().banReasons = new CBanReason[] {
					new CBanReason { nameForAdmins = "Bad behaviour", userVisibleName = "Bad behaviour" },
					new CBanReason { nameForAdmins = "Insults", userVisibleName = "Insulting other players", isMute = true, durationIncrease = 1 },
					new CBanReason { nameForAdmins = "Chat spam", userVisibleName = "Spamming the chat", isMute = true, durationIncrease = 1 },
					new CBanReason { nameForAdmins = "Cheating", userVisibleName = "Cheating", durationIncrease = 30 },
				};
			}

			GameObject menu = Make("Menu", typeof(Menu));
			Menu e = menu.GetComponent<Menu>();
			// The menu backgrounds: one a sport filter, switched by ChangeSceneObject.
			e.menuBGObjects = new GameObject("MenuBGObjects");
			e.sceneObjects = new GameObject[14];
			for (int i = 0; i < e.sceneObjects.Length; i++) {
				e.sceneObjects[i] = new GameObject("MenuSceneObject" + i);
				e.sceneObjects[i].transform.parent = e.menuBGObjects.transform;
			}
			EmptyArrays(e);
		}

		static void MakeAudioManager()
		{
			GameObject go = Make("AudioManager");
			AudioManager a = go.AddComponent<AudioManager>();
			a.ambient1 = go.AddComponent<AudioSource>();
			a.ambient2 = go.AddComponent<AudioSource>();
			a.ambient3 = go.AddComponent<AudioSource>();
			a.ambient4 = go.AddComponent<AudioSource>();
			a.ambient5 = go.AddComponent<AudioSource>();
			a.menuMusic = go.AddComponent<AudioSource>();
			a.oneShotAudios = new AudioSource[8];
			for (int i = 0; i < a.oneShotAudios.Length; i++)
				a.oneShotAudios[i] = go.AddComponent<AudioSource>();
			a.menuMusicClips = new AudioClip[] { new AudioClip() };
			FillArt(a);
			EmptyArrays(a);
		}

		static void MakeShopManager()
		{
			GameObject go = Make("ShopManager");
			ShopManager s = go.AddComponent<ShopManager>();
			s.previewObjectsFolder = Child(go, "PreviewObjects");
			s.shotEffectsFolder = Child(go, "ShotEffects");
			s.visualsFolder = Child(go, "Visuals");
			s.celebrationsFolder = Child(go, "Celebrations");
			s.shirtNumberFolder = Child(go, "ShirtNumbers");
			s.emotionsFolder = Child(go, "Emotions");
			s.previewBallObject = Child(s.previewObjectsFolder, "PreviewBall");
			s.previewHeroObject = Child(s.previewObjectsFolder, "PreviewHero");
			s.previewHeroDLRedObject = Child(s.previewObjectsFolder, "PreviewHeroDLRed");
			s.previewHeroDLBlueObject = Child(s.previewObjectsFolder, "PreviewHeroDLBlue");
			s.previewCameraPrefab = Prefab("PreviewCameraPrefab", typeof(Camera));
			s.previewStadiumPrefab = Prefab("PreviewStadiumPrefab");
			// one placeholder effect of each kind
			s.shotEffectPrefabs = new GameObject[] { Prefab("ShotEffectPrefab", typeof(ItemShotEffectScript)) };
			s.visualPrefabs = new GameObject[] { Prefab("VisualPrefab", typeof(ItemVisualScript)) };
			s.celebrationPrefabs = new GameObject[] { Prefab("CelebrationPrefab", typeof(ItemCelebrationScript)) };
			s.shirtNumberPrefab = Prefab("ShirtNumberPrefab", typeof(ItemShirtNumberScript));
			s.emotionPrefab = Prefab("EmotionPrefab", typeof(PopupEmote), typeof(ItemEmotion));
			s.items = ShopItems();
			ShopCatalogue(s);
			FillArt(s);
			EmptyArrays(s);
		}

		// The item database as the inspector holds it, the same the game server prices (stubs/GameServer
		// Store.cs): the fixed items (fullscreen, shirt number, PRO, key, camera, nick, Old School, boxes)
		// are Main, the shirt grass and net DefaultLook, the rest take the cosmetic types in turn.
		static CItem[] ShopItems()
		{
			int[] main = { ShopManager.fullscreenID, ShopManager.shirtNumberID, ShopManager.pro1ID, ShopManager.pro2ID, ShopManager.pro3ID, ShopManager.pro4ID,
				ShopManager.goldenKeyID, ShopManager.cameraID, ShopManager.nickID, ShopManager.oldSchoolID, ShopManager.goldenBoxID, 354, 370, 376, 393, 411, 427, 443, 459, 634 };
			ItemType[] cosmetic = { ItemType.Celebration, ItemType.ShotEffect, ItemType.Visual, ItemType.DefaultLook, ItemType.Badge, ItemType.Emotion };
			CItem[] items = new CItem[637];
			for (int i = 0; i < items.Length; i++) {
				items[i] = new CItem();
				items[i].name = "Item " + i;
				items[i].type = Array.IndexOf(main, i) >= 0 ? ItemType.Main : cosmetic[i % cosmetic.Length];
				items[i].rarity = (i * 7 + 3) % 5;
			}
			items[ShopManager.shirtGrassID].type = items[ShopManager.shirtNetID].type = ItemType.DefaultLook;
			items[635].type = ItemType.Celebration;
			items[636].type = ItemType.Badge;
			return items;
		}

		// An inactive prefab asset with its components (unset art and arrays filled), kept by the engine.
		static GameObject Prefab(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			foreach (Type t in components) {
				Component c = go.AddComponent(t);
				FillArt(c);
				EmptyArrays(c);
			}
			return EngineLoop.MakePrefab(go);
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		// Inspector arrays left unset are empty lists, as the editor serializes them.
		static void EmptyArrays(object target)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && f.FieldType.IsArray && f.GetValue(target) == null && !f.IsNotSerialized)
						f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
		}
	}
}
