/*
 * Coroutines that talk to the server at basSystemPath: each one posts a WWWForm, waits for the
 * reply and splits its text into lines, and a first line of "0" marks success. GetShopItemsInfo
 * fills shopItemsGoldens, BuyItem reports through shopManager.buyStatus, and CheckBuyCoins polls
 * until the server stops reporting pending work, updating basPlayer's coin balances and
 * buyCoinsFinishStatus. All three reset BAS_ErrorCode to OK on entry and OR in WWWFail when the
 * request itself fails.
 */
using UnityEngine; using System;using System.Collections;
#pragma warning disable 219
public partial class BASManager : MonoBehaviour {
	/// <summary>
	/// Expects "0", then an item count, then seven lines per item: index, name, description, image
	/// file, silver price, golden price and licenses count. For example, a count of 2 needs at
	/// least 16 lines. The first item is read once there are 9 lines and the second once there are
	/// 16.
	/// </summary>
	public virtual IEnumerator GetShopItemsInfo()
	{
		BAS_ErrorCode = BASErrorCode.OK;
	
		string returnStr = string.Empty;

		// The two random numbers in rnd make request URLs differ from one another.
		string url = basSystemPath + "?o=19&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;

		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddBinaryData ("binary", new byte[1]);	
		
		WWW www = new WWW(url, wwwForm);
		
		yield return www;
	
		// A failed request leaves shopItemsGoldens exactly as it was before the call.
		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			yield break;
		}
		
		string[] splitStr = www.text.Split("\n"[0]);
		int splitStrIndex = 0;
		
		if(splitStr.Length > 0){
			if(splitStr[splitStrIndex] == "0"){
				if(splitStr.Length >= 2){
					++splitStrIndex;
					
					shopItemsGoldens = new CShopItem[UnityScript.Lang.UnityBuiltins.parseInt(splitStr[splitStrIndex++])];
					
					int i = 0;
					for (; i < shopItemsGoldens.Length; i++){
						// If the reply runs out before an item's seven lines, the loop stops, and
						// that item and every later array entry stay null.
						if(splitStr.Length >= splitStrIndex + 7){
							shopItemsGoldens[i] = new CShopItem();
							
							shopItemsGoldens[i].index = UnityScript.Lang.UnityBuiltins.parseInt(splitStr[splitStrIndex++]);
							shopItemsGoldens[i].name = splitStr[splitStrIndex++];
							shopItemsGoldens[i].description = splitStr[splitStrIndex++];
							shopItemsGoldens[i].imageFile = splitStr[splitStrIndex++];
							shopItemsGoldens[i].priceSilverCoins = UnityScript.Lang.UnityBuiltins.parseInt(splitStr[splitStrIndex++]);
							shopItemsGoldens[i].priceGoldenCoins = UnityScript.Lang.UnityBuiltins.parseInt(splitStr[splitStrIndex++]);
							shopItemsGoldens[i].licensesCount = UnityScript.Lang.UnityBuiltins.parseInt(splitStr[splitStrIndex++]);
						}
						else
							break;
					}
				}
			}
		}
		
	}

	/// <summary>
	/// The status goes to Buying before the request is sent. It becomes OK only when the reply's
	/// first line is "0", and Error on any other reply or on a failed request.
	/// </summary>
	public virtual IEnumerator BuyItem(int itemID)
	{
		BAS_ErrorCode = BASErrorCode.OK;
		
		shopManager.buyFinished = true;
		shopManager.buyStatus = ShopBuyStatus.Buying;
		wwwTimer = 0;

		string url = basSystemPath + "?o=20&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("item_id" , itemID);
		// The item id is sent together with a SHA-1 of itemID combined with sw, next to the login
		// and the stored password hash.
		wwwForm.AddField("item_id_sha1" , StaticVariables.Sha1Sum(itemID + sw));
		wwwForm.AddField("login" , basPlayer.login);
		wwwForm.AddField("password_sha1" , basPlayer.passwordSha1);
		wwwForm.AddBinaryData ("binary", new byte[1]);	
		
		WWW www = new WWW(url, wwwForm);
		
		yield return www;
	
		if(www.error != null){
			BAS_ErrorCode |= BASErrorCode.WWWFail;
			Debug.Log("BuyItem ERROR");
			shopManager.buyStatus = ShopBuyStatus.Error;
		}
		else{
			Debug.Log("Result BuyItem (" + itemID + "): " + www.text);
		
			string[] splitStr = www.text.Split("\n"[0]);
			int splitStrIndex = 0;

			if(splitStr.Length > 0){
				if(splitStr[splitStrIndex] == "0"){
					shopManager.buyStatus = ShopBuyStatus.OK;
				}
				else{
					shopManager.buyStatus = ShopBuyStatus.Error;
				}
			}
			else{
				shopManager.buyStatus = ShopBuyStatus.Error;
			}
		}
	}

	/// <summary>
	/// Loops until a reply has been read and its pending flag is not "1", waiting 10 seconds after
	/// every round. A failed request never ends the loop: it just waits and retries.
	/// </summary>
	public virtual IEnumerator CheckBuyCoins(bool onlyLastTransaction)
	{
		BAS_ErrorCode = BASErrorCode.OK;

		pendingRemained = false;
		
		for(;;){
			// While the previous round reported pending work, the status keeps what that round set
			// instead of going back to Notifying.
			if(!pendingRemained)
				buyCoinsFinishStatus = BuyCoinsFinishStatus.Notifying;

			string url = basSystemPath + "?o=33&rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000) + "&ver=" + version;
				
			WWWForm wwwForm = new WWWForm();
			// Sends an empty login unless the player is logged in.
			wwwForm.AddField("login" , basPlayer.loginStatus != LoginStatus.Logged ? string.Empty : basPlayer.login);
			wwwForm.AddField("password_sha1" , basPlayer.passwordSha1);
			wwwForm.AddField("only_last_transaction" , onlyLastTransaction ? 1 : 0);
			wwwForm.AddField("last_transaction_id" , lastTransactionCoinsID);
			wwwForm.AddField("last_transaction_type" , lastTransactionCoinsTypeStr);
			wwwForm.AddField("last_option_id" , lastOptionID);
			wwwForm.AddBinaryData ("binary", new byte[1]);	
			
			WWW www = new WWW(url, wwwForm);
			
			yield return www;
		
			if(www.error != null){
				BAS_ErrorCode |= BASErrorCode.WWWFail;
				Debug.Log("CheckBuyCoins WWW ERROR: " + www.error);

				yield return new WaitForSeconds(10);
			}
			else{
				Debug.Log("Result CheckBuyCoins (" + lastOptionID + ") : " + www.text);
			
				string[] splitStr = www.text.Split("\n"[0]);
				int splitStrIndex = 0;

				if(splitStr.Length > 0){
					if(splitStr[splitStrIndex] == "0"){
						// Needs five lines: "0", transaction type, golden coins, silver coins and
						// the pending flag. Example: "0\nX\n12.5\n300\n0" sets the balances to
						// 12.5 and 300. With lastTransactionCoinsTypeStr "X", it also gives OK and
						// ends after the wait.
						if(splitStr.Length >= 5){
							++splitStrIndex;

							string transactionCoinsTypeTmpStr = splitStr[splitStrIndex++];
							
							double goldenCoinsNumberTmp = 0;
							// TryParse leaves 0 on text it cannot parse, so a malformed number
							// sets that balance to 0.
							double.TryParse(splitStr[splitStrIndex++], out goldenCoinsNumberTmp);
							
							double silverCoinsNumberTmp = 0;
							double.TryParse(splitStr[splitStrIndex++], out silverCoinsNumberTmp);
							
							pendingRemained = splitStr[splitStrIndex++] == "1";

							basPlayer.goldenCoins = goldenCoinsNumberTmp;
							basPlayer.silverCoins = silverCoinsNumberTmp;

							// When a last transaction type is known but the server returns a
							// different one, the status is left unchanged for this round. The
							// login is saved only on a match.
							if(lastTransactionCoinsTypeStr != string.Empty){
								if(lastTransactionCoinsTypeStr == transactionCoinsTypeTmpStr){
									buyCoinsFinishStatus = BuyCoinsFinishStatus.OK;
									
									PlayerPrefs.SetString("BAS_login", basPlayer.login);
									PlayerPrefs.SetString("BAS_password", basPlayer.passwordSha1);
									PlayerPrefs.Save();
								}	
							}
							else{
								buyCoinsFinishStatus = onlyLastTransaction ? BuyCoinsFinishStatus.None : BuyCoinsFinishStatus.OK;	
							}
						}
						else
							buyCoinsFinishStatus = BuyCoinsFinishStatus.NoLastTransaction;
					}
					else
						buyCoinsFinishStatus = BuyCoinsFinishStatus.NoLastTransaction;
				}
				else
					buyCoinsFinishStatus = BuyCoinsFinishStatus.NoLastTransaction;

				yield return new WaitForSeconds(10);

				if(!pendingRemained)
					break;
			}
		}
	}
}
