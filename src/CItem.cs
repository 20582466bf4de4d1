/*
 * Serializable data record for one purchasable item: its name, type, current and previous price,
 * promotion end time, icon, preview behavior and flags.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class CItem
{
    public string name;
    public ItemType type;
    public int price;
    public int prevPrice;
    public long promoEndTime;
    public Texture icon;
    public int objectIndex;
    public bool jumpOnPreview;
    public bool resetOnPreview;
    public float previewTime;
    public bool isSecret;
    public bool isPro;
    public int rarity;
    public CItem()
    {
        name = string.Empty;
        type = ItemType.Main;
        // New instances get an empty name, ItemType.Main, an objectIndex of -1, reset on preview
        // and a previewTime of 4.
        objectIndex = -1;
        resetOnPreview = true;
        previewTime = 4f;
    }
}
