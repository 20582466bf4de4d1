/*
 * Two serializable inspector containers: one wraps an array of GameObjects, the other holds red
 * and blue top and side materials.
 */
using System;
using Boo.Lang;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class GameObjectForPlayer
{
    public GameObject[] objects;
    public GameObjectForPlayer()
    {
    }
}

[Serializable]
public class DefaultLookMaterials
{
    public Material redTop;
    public Material redSide;
    public Material blueTop;
    public Material blueSide;
    public DefaultLookMaterials()
    {
    }
}
