/*
 * Item categories numbered from zero. Length equals nine, which is the count of entries before it.
 */
using UnityEngine;


public enum ItemType {
    Main,
    Celebration,
    ShotEffect,
    Visual,
    DefaultLook,
    Badge,
    Secret_SYSTEM_RESERVED,
    Emotion,
    CrazyOffers_SYSTEM_RESERVED,

    Length
}
