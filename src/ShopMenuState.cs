/*
 * Lists the shop screens; Off is explicitly 0 and the rest count up from it, so JustOff is 1 and
 * OpenBox is 20.
 */
using UnityEngine;

[System.Serializable]
public enum ShopMenuState
{
    Off = 0,
    JustOff,
    MainShop,
    YourItems,
    BuyItemFinish,
    BuyCoinsFinish,
    CreateTransactionCoinsFinish,
    LoginNeedInfoBuy,
    LoginNeedInfoMainShop,
    CoinsNeedInfoBuy,
    BuyCoins,
    BuyCoinsSMS,
    IconGenerator,
    FullscreenOptions,
    ShirtNumberOptions,
    SMSNotWorking,
    PSCInfo,
    Support,
    OpenSecret,
    ProOptions,
    OpenBox
}
