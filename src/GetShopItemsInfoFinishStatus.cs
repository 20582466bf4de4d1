/*
 * Shop item info request states: Null, Getting, then OK or Error.
 */
using UnityEngine;


public enum GetShopItemsInfoFinishStatus {
	
	Null = 0,
    Getting = 1,
    OK = 2,
	Error = 3,
}
