/*
 * Item purchase states, with PriceIncrease as an outcome separate from OK and Error.
 */
using UnityEngine;


public enum BuyItemFinishStatus {
	
	Null = 0,
    Buying = 1,
	OK = 2,
	PriceIncrease = 3,
	Error = 4
}
