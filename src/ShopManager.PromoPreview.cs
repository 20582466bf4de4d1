using UnityEngine;

public partial class ShopManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// The promo panel of the main menu as a generator: PromoPreviewControl starts one run from
	/// OnGUI on every GUI event; the run draws at once and, after a click, finishes the click
	/// at the end of the frame.
	/// </summary>
	[System.Serializable]
	internal sealed partial class PromoPreviewGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForEndOfFrame>
	{
		internal ShopManager shop;

		public PromoPreviewGenerator (ShopManager self_)
		{
			shop = self_;
		}

		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForEndOfFrame> GetEnumerator ()
		{
			return new ShopManager.PromoPreviewGenerator.PromoPreviewEnumerator (shop);
		}

		[System.Serializable]
		internal sealed partial class PromoPreviewEnumerator
		{
			// panel offsets
			internal int offsetX;
			internal int offsetY;
			// the double-coins rect
			internal UnityEngine.Rect doubleCoinsRect;
			// "Buy Coins!" pressed
			internal bool buyCoinsPressed;
			// the item is on sale
			internal bool isOnSale;
			// price and previous price colours
			internal string priceColor;
			internal string prevPriceColor;
			// price and previous price
			internal int price;
			internal int prevPrice;
			// the promo item rect
			internal UnityEngine.Rect promoItemRect;
			// the item is a crazy offer
			internal bool isCrazyOffer;
			// the category index shown
			internal int category;
			// the buy button style
			internal string buyButtonStyle;
			internal ShopManager shop;

			public PromoPreviewEnumerator (ShopManager self_)
			{
				shop = self_;
			}
		}
	}

	// the frame the menu last asked for the promo panel
	[System.NonSerialized]
	public int promoPreviewFrame = -1;

	/// <summary>
	/// The promo panel of the main menu, asked for each frame by the menu's Update while the shop
	/// is off: rotates promoItemID over the promo items every 7 seconds; the panel itself is drawn
	/// from OnGUI (PromoPreviewGUI).
	/// </summary>
	public virtual void PromoPreviewControl ()
	{
		if (promoPreviewTimer >= 7f)
		{
			// the first pick (the timer starts at 99999) shows the first promo item
			promoItemID = (promoPreviewTimer >= 99999f) ? 0 : promoItemID + 1;
			promoPreviewTimer = 0;
		}
		if (promoItemID >= promoItemsLength || promoItemID < 0)
			promoItemID = 0;
		promoPreviewFrame = Time.frameCount;
	}

	/// <summary>
	/// Runs the promo panel's generator (PromoPreviewGenerator) from OnGUI, in the main menu when the menu asked for it
	/// this frame.
	/// </summary>
	public virtual void PromoPreviewGUI ()
	{
		if (promoPreviewFrame != Time.frameCount || GameManager.instance != null || Menu.instance == null || Menu.instance.menuState != MenuState.Main)
			return;
		StartCoroutine(new PromoPreviewGenerator(this).GetEnumerator());
	}
}
