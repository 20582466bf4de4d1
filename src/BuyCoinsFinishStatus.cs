/*
 * Coin purchase states: Null, two buying stages, then OK or Error.
 */
using UnityEngine;


public enum BuyCoinsFinishStatus {
	
	Null = 0,
    Buying = 1,
	Buying2 = 2,
	OK = 3,
	Error = 4
}
