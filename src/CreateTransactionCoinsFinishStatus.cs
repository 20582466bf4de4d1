/*
 * Coin transaction creation states: Null, Creating, then OK or Error.
 */
using UnityEngine;


public enum CreateTransactionCoinsFinishStatus {
	
	Null = 0,
    Creating = 1,
    OK = 2,
	Error = 3,
}
