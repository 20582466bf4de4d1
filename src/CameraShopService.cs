/*
 * Declares a serializable MonoBehaviour whose only members are an empty Main method and a
 * parameterless constructor.
 */
using UnityEngine;
using NATTraversal;
using System;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class CameraShopService : MonoBehaviour
{
    public virtual void Main()
    {
    }
    public CameraShopService() : 
        base()
    {
    }
}
