// The rest of the shop's inspector data for the persistent ShopManager (MakeShopManager sets the items
// and the prefabs): the shop orders, the items' pooled objects and icons, the shirt number's text, the
// default looks and the preview objects' bodies, all as placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	static partial class Program
	{
		static void ShopCatalogue(ShopManager s)
		{
			Dictionary<ItemType, List<int>> orders = new Dictionary<ItemType, List<int>>();
			foreach (ItemType t in Enum.GetValues(typeof(ItemType)))
				orders[t] = new List<int>();
			for (int i = 0; i < s.items.Length; i++) {
				CItem item = s.items[i];
				orders[item.type].Add(i);
				// the items of a kind share its one placeholder object; default look 0 is the game's own look
				if (item.objectIndex < 0 && item.type != ItemType.Main)
					item.objectIndex = item.type == ItemType.DefaultLook ? 1 : 0;
				if (!item.icon)
					item.icon = new Texture2D(64, 64);
			}
			s.itemsOrderMain = orders[ItemType.Main].ToArray();
			s.itemsOrderCelebrations = orders[ItemType.Celebration].ToArray();
			s.itemsOrderShotEffects = orders[ItemType.ShotEffect].ToArray();
			s.itemsOrderVisuals = orders[ItemType.Visual].ToArray();
			s.itemsOrderDefaultLook = orders[ItemType.DefaultLook].ToArray();
			s.itemsOrderBadges = orders[ItemType.Badge].ToArray();
			s.itemsOrderEmotions = orders[ItemType.Emotion].ToArray();

			if (s.shotEffectPrefabs != null)
				foreach (GameObject prefab in s.shotEffectPrefabs)
					prefab.GetComponent<ItemShotEffectScript>().duration = 2f;
			// the shirt number's text
			ItemShirtNumberScript number = s.shirtNumberPrefab.GetComponent<ItemShirtNumberScript>();
			if (number.objects == null || number.objects.Length == 0) {
				GameObject text = new GameObject("Number");
				text.AddComponent<TextMesh>().text = string.Empty;
				text.transform.parent = s.shirtNumberPrefab.transform;
				number.objects = new GameObject[] { text };
			}

			s.defaultLookMaterials = new DefaultLookMaterials[2];
			for (int i = 0; i < s.defaultLookMaterials.Length; i++)
				s.defaultLookMaterials[i] = new DefaultLookMaterials { redTop = new Material(), redSide = new Material(), blueTop = new Material(), blueSide = new Material() };
			s.rarity = ShopTextures(5);
			s.goldCoinsLevels = ShopTextures(7);
			s.goldCoinsLevelsSmall = ShopTextures(7);
			s.badges = ShopTextures(1);

			// the preview scene: the ball and the heroes the previews move, far below the field
			ShopPreviewObject(s.previewBallObject, false);
			ShopPreviewObject(s.previewHeroObject, true);
			ShopPreviewObject(s.previewHeroDLRedObject, true);
			ShopPreviewObject(s.previewHeroDLBlueObject, true);
		}

		static Texture[] ShopTextures(int count)
		{
			Texture[] textures = new Texture[count];
			for (int i = 0; i < count; i++)
				textures[i] = new Texture2D(64, 64);
			return textures;
		}

		static void ShopPreviewObject(GameObject go, bool isHero)
		{
			go.transform.position = new Vector3(0, -10000f, 12);
			if (!go.GetComponent<Rigidbody>())
				go.AddComponent<Rigidbody>().useGravity = false;
			if (isHero && !go.GetComponent<Hero>()) {
				GameObject model = new GameObject(go.name + "Model");
				model.transform.parent = go.transform;
				model.AddComponent<MeshRenderer>().materials = new Material[] { new Material(), new Material() };
				GameObject numbers = new GameObject(go.name + "Numbers");
				numbers.transform.parent = model.transform;
				Hero hero = go.AddComponent<Hero>();
				hero.heroModelObject = model;
				hero.heroModelObjectEmptyObject = numbers;
				FillArt(hero);
			}
			go.SetActive(false);
		}
	}
}
