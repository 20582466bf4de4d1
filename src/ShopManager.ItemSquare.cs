/*
 * Draws the coin-priced shop UI with Unity's immediate-mode GUILayout: a large price block for one
 * item and a square list tile for it. Both methods read the shared `items` array by index and
 * compare `promoEndTime` against `BASManager.instance.serverTime` to decide whether a promotion is
 * active. In that case both prices are shown, the old one struck through or badged with a
 * percentage and countdown. Every Begin call is paired with its End inside the same branch, which
 * GUILayout requires on each OnGUI pass.
 */
using UnityEngine;



public partial class ShopManager : MonoBehaviour {	
	
	public virtual void DrawBigPrice (int itemID,string priceColor,string prevPriceColor,bool isSmall)	{
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical();
		GUILayout.Space(15);
		
		var isPromoHorizontal = false;
		
		// A negative price means the price is unknown, so only a "?" is drawn and no coin icon
		// follows, since the later icon column is still drawn for this case.
		if (items[itemID].price < 0) {
			GUILayout.Label("?", isSmall?"LabelCoins3":"LabelCoins");
		}
		else if (items[itemID].prevPrice > 0 && items[itemID].price < items[itemID].prevPrice && items[itemID].promoEndTime > BASManager.instance.serverTime) {
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical();
			
			if (isSmall) GUILayout.Space(12.495f);
			else GUILayout.Space(15);
			
			// Large layout draws prevPrice first and price second, while small layout reverses the
			// order. In both cases the strike bar is drawn after the column that holds prevPrice,
			// so it always crosses the old price.
			if (isSmall) GUILayout.Label(""+StaticVariables.AddHTMLColor(StaticVariables.NumberToPriceFormat(items[itemID].price),priceColor),isSmall?"LabelCoins3":"LabelCoins");
			else GUILayout.Label(""+StaticVariables.AddHTMLColor(StaticVariables.NumberToPriceFormat(items[itemID].prevPrice),prevPriceColor),isSmall?"LabelCoins3":"LabelCoins");
			
			// Despite its name, this holds the pixel width of the formatted prevPrice text in the
			// current style, used as the length of the strike bar.
			var priceOneY = GUI.skin.GetStyle(isSmall?"LabelCoins3":"LabelCoins").CalcSize(new GUIContent(""+StaticVariables.NumberToPriceFormat(items[itemID].prevPrice))).x;
			
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical();
			
			if (isSmall) GUILayout.Space(8.33f);
			else GUILayout.Space(10);
			
			if (isSmall) GUILayout.Label(new GUIContent(CoinsToIcon(items[itemID].price,false,true)),GUILayout.Width(41.65f),GUILayout.Height(41.65f));
			else GUILayout.Label(new GUIContent(CoinsToIcon(items[itemID].prevPrice,false,true)),GUILayout.Width(50),GUILayout.Height(50));
			
			GUILayout.EndVertical();
			
			if (!isSmall) {
				// The negative space moves the layout cursor back over the text and icon just
				// drawn, so the empty label below takes a rect overlapping the old price.
				GUILayout.Space(-(priceOneY+goldCoins.width));
				GUILayout.BeginVertical();
				
				if (isSmall) GUILayout.Space(21.658f);
				else GUILayout.Space(26);
				
				GUILayout.Label("",GUILayout.Width(priceOneY+((goldCoins.width-6)*(isSmall?0.833f:1))));
				
				var myLastRect = GUILayoutUtility.GetLastRect ();
				
				// The bar is only drawn on Repaint events, since layout and input passes have no
				// drawing target. It is 4 px high and spans the text width plus 52 px to cover the
				// icon.
				if (Event.current.type.Equals(EventType.Repaint)) Graphics.DrawTexture(new Rect(myLastRect.x+20+(isSmall?8:0),myLastRect.y+4,priceOneY+52*(isSmall?0.9f:1),4),whiteSquare,new Rect(0,0,1,1),0,0,0,0,StaticVariables.HexColorToColor("#FF0000FF"));
				
				GUILayout.EndVertical();
			}
			
			GUILayout.Space(20);
			
			GUILayout.BeginVertical();
			if (isSmall) GUILayout.Space(12.495f);
			else GUILayout.Space(15);
			if (isSmall) GUILayout.Label(""+StaticVariables.AddHTMLColor(StaticVariables.NumberToPriceFormat(items[itemID].prevPrice),prevPriceColor),isSmall?"LabelCoins3":"LabelCoins");
			else GUILayout.Label(""+StaticVariables.AddHTMLColor(StaticVariables.NumberToPriceFormat(items[itemID].price),priceColor),isSmall?"LabelCoins3":"LabelCoins");
			
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
			
			if (isSmall) GUILayout.Space(8.33f);
			else GUILayout.Space(10);
			
			if (isSmall) GUILayout.Label(new GUIContent(CoinsToIcon(items[itemID].prevPrice,false,true)),GUILayout.Width(41.65f),GUILayout.Height(41.65f));
			else GUILayout.Label(new GUIContent(CoinsToIcon(items[itemID].price,false,true)),GUILayout.Width(50),GUILayout.Height(50));
			
			GUILayout.EndVertical();
			
			if (isSmall) {
				GUILayout.Space(-(priceOneY+goldCoins.width));
				GUILayout.BeginVertical();
				
				if (isSmall) GUILayout.Space(21.658f);
				else GUILayout.Space(26);
				
				GUILayout.Label("",GUILayout.Width(priceOneY+((goldCoins.width-6)*(isSmall?0.833f:1))));
				var myLastRect = GUILayoutUtility.GetLastRect ();
				
				if (Event.current.type.Equals(EventType.Repaint)) Graphics.DrawTexture(new Rect(myLastRect.x+20+(isSmall?8:0),myLastRect.y+4,priceOneY+52*(isSmall?0.9f:1),4),whiteSquare,new Rect(0,0,1,1),0,0,0,0,StaticVariables.HexColorToColor("#FF0000FF"));
				GUILayout.EndVertical();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			isPromoHorizontal = true;
		}
		else {
			// The extra top padding applies only when the price is valid, unchanged from
			// prevPrice, and drawn small.
			if (items[itemID].price >= 0) if (items[itemID].price == items[itemID].prevPrice) if (isSmall) GUILayout.Space(12.495f);
			
			// For nickID the label is a fixed string instead of the formatted coin amount.
			if (itemID == nickID) GUILayout.Label("$2.99",isSmall?"LabelCoins3":"LabelCoins");
			else GUILayout.Label(""+StaticVariables.AddHTMLColor(StaticVariables.NumberToPriceFormat(items[itemID].price),priceColor),isSmall?"LabelCoins3":"LabelCoins");
		}
		
		GUILayout.EndVertical();
		
		// In the promo case the icons were already drawn inside the horizontal group, so a
		// trailing icon column is added only for the plain and unknown-price cases.
		if (!isPromoHorizontal) {
			if (itemID == nickID) {
				GUILayout.BeginVertical();
				if (items[itemID].price >= 0) if (items[itemID].price == items[itemID].prevPrice) if (isSmall) GUILayout.Space(12.495f);
				if (isSmall) GUILayout.Space(10.829f);
				else GUILayout.Space(10);
				if (isSmall) GUILayout.Label(new GUIContent(CoinsToIcon(items[itemID].price,false,true)),GUILayout.Width(41.65f),GUILayout.Height(41.65f));
				else GUILayout.Label(new GUIContent(CoinsToIcon(items[itemID].price,false,true)),GUILayout.Width(50),GUILayout.Height(50));
				GUILayout.EndVertical();
			}
			else {
				GUILayout.BeginVertical();
				if (items[itemID].price >= 0) if (items[itemID].price == items[itemID].prevPrice) if (isSmall) GUILayout.Space(12.495f);
				if (isSmall) GUILayout.Space(10.829f);
				else GUILayout.Space(10);
				if (isSmall) GUILayout.Label(new GUIContent(CoinsToIcon(items[itemID].price,false,true)),GUILayout.Width(41.65f),GUILayout.Height(41.65f));
				else GUILayout.Label(new GUIContent(CoinsToIcon(items[itemID].price,false,true)),GUILayout.Width(50),GUILayout.Height(50));
				GUILayout.EndVertical();
			}
		}
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
	}

	public virtual void DrawItemSquare (Rect rect,int itemIndex,int visibleIndex,string name,Texture icon,int price,int prevPrice,string priceColor,int buttonAction,bool isPro)	{
		var drawPromoWindow = false;
		// Here price equal to prevPrice also counts as a promo, which recolours the name and the
		// price with yellowPriceColor. Tiles in the YourItems view never show promos.
		if (prevPrice > 0 && price <= prevPrice && menuState != ShopMenuState.YourItems && items[itemIndex].promoEndTime > BASManager.instance.serverTime) {
			priceColor = yellowPriceColor;
			drawPromoWindow = true;
		}
		
		GUILayout.BeginArea(rect);
		// Short-circuit evaluation draws exactly one full-tile button, styled by whether this tile
		// is selected. A click with action 1 opens the shop for the item, action 2 only selects
		// the tile, and any other value ignores the click.
		if (visibleIndex == selectedVisibleItem && GUILayout.Button(new GUIContent(""),"ButtonBlueListSelection",GUILayout.Width(rect.width-10),GUILayout.Height(rect.height-10))
			|| visibleIndex != selectedVisibleItem && GUILayout.Button(new GUIContent(""),"ButtonTransparent",GUILayout.Width(rect.width-10),GUILayout.Height(rect.height-10))) {
				if (buttonAction == 1) StartShop(itemIndex,false,false);
				else if (buttonAction == 2) selectedVisibleItem = visibleIndex;
			}
		
		GUILayout.EndArea();
		
		GUILayout.BeginArea(new Rect (rect.x+23-6,rect.y+20, rect.width,rect.height));
		GUILayout.BeginVertical();
		GUILayout.Space(-2);
		
		// The 74 px border is drawn first, then Space(-73) pulls the 64 px icon back up over it,
		// indented 9 px, so the icon sits inside the frame. A missing icon skips both.
		if (icon) {
			GUILayout.BeginHorizontal();
			GUILayout.Label(new GUIContent(itemBorder),GUILayout.Width(74),GUILayout.Height(74));
			GUILayout.EndHorizontal();
			
			GUILayout.Space(-76+3);
			GUILayout.BeginHorizontal();
			GUILayout.Space(9);
			GUILayout.Label(new GUIContent(icon),GUILayout.Width(64),GUILayout.Height(64));
			GUILayout.EndHorizontal();
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		GUILayout.BeginArea(new Rect (rect.x+2,rect.y+91, rect.width-12,rect.height));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.Space(-5);
		GUILayout.Label(StaticVariables.AddHTMLColor(name,priceColor),"LabelItemName");
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		
		if (menuState != ShopMenuState.YourItems) {
			// The price label is hidden only for a discounted promo whose end is within
			// 24*60*60*100 = 8,640,000 serverTime units. Otherwise, including equal-price promos,
			// it is drawn.
			if (!drawPromoWindow || items[itemIndex].promoEndTime-BASManager.instance.serverTime > 24*60*60*100 || prevPrice == price) {
				GUILayout.BeginArea(new Rect (rect.x+2,rect.y+3, rect.width-12,rect.height));
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginVertical();
				GUILayout.Space(-5);
				
				// Coin prices are shown as raw integers here, not through NumberToPriceFormat.
				// nickID gets a fixed money string chosen by autoCC, with "$2.99" as the fallback.
				var priceVal = "" + price;
				if (itemIndex == nickID) {
					priceVal = "$2.99";
					
					if (BASManager.instance.autoCC == "pl") priceVal = "9.99 zł";
					else if (BASManager.instance.autoCC == "tr") priceVal = "9.99 TL";
					else if (BASManager.instance.autoCC == "gb") priceVal = "2.99 £";
					else if (StaticVariables.IsEUCountry(BASManager.instance.autoCC)) priceVal = "2.99 €";
				}
				
				GUILayout.Label(StaticVariables.AddHTMLColor(""+priceVal,priceColor),"LabelItemName");
				GUILayout.EndVertical();
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}
		
		if (prevPrice > 0 && price <= prevPrice && menuState != ShopMenuState.YourItems && items[itemIndex].promoEndTime > BASManager.instance.serverTime) {
			// Equal prices get the blue badge, and a real discount gets the other badge.
			if (price == prevPrice) GUI.Label(new Rect (rect.x+12,rect.y+10,shopPromoSmallBlue.width,shopPromoSmallBlue.height),shopPromoSmallBlue);
			else GUI.Label(new Rect (rect.x+12,rect.y+10,shopPromoSmall.width,shopPromoSmall.height),shopPromoSmall);
			
			var promoVal = "";
			if (price > 0 && price < prevPrice) {
				// Example: price 75 and prevPrice 100 give (1 - 0.75) * 100 = 25, passed to
				// RoundPromo, and then "-" and "%" are added around it. A price of 0 leaves the
				// text empty.
				promoVal = "-"+RoundPromo((1f-(float)price/(float)prevPrice)*100f);
				promoVal += "%";
			}
			
			GUILayout.BeginArea(new Rect (rect.x+12-2,rect.y+10, shopPromoSmall.width,shopPromoSmall.height));
			GUILayout.Space(15);
			GUILayout.BeginVertical();
			// The same text is drawn twice. The second label is moved up 16 px and left 2 px in a
			// different style so that it overlaps the first.
			GUILayout.Label(""+promoVal,"LabelPromoSmallBlack");
			GUILayout.Space(-16);
			GUILayout.BeginHorizontal();
			GUILayout.Space(-2);
			GUILayout.Label(""+promoVal,"LabelPromoSmall");
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndArea();
			
			var promoTime = PromoTimeForID(itemIndex);
			// The countdown from PromoTimeForID appears only for a real discount and is drawn with
			// the same two-label overlap above the tile.
			if (price < prevPrice) {
				GUILayout.BeginArea(new Rect (rect.x-23,rect.y-9, 200,50));
				GUILayout.Space(15);
				GUILayout.BeginVertical();
				GUILayout.Label(""+promoTime,"LabelPromoSmallBlack");
				GUILayout.Space(-16);
				GUILayout.BeginHorizontal();
				GUILayout.Space(-2);
				GUILayout.Label(""+promoTime,"LabelPromoSmall");
				GUILayout.EndHorizontal();
				GUILayout.EndVertical();
				GUILayout.EndArea();
			}
		}
	}
}
