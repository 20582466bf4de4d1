/*
 * Serializable data holder pairing a nick string with an integer hostIndex.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using MethodicalMediationServer;
using Open.Nat;

/// <summary>
/// Lets Unity serialize instances of this class.
/// </summary>
[Serializable]
public class CPlayerPlaying
{
    public string nick;
    public int hostIndex;
}
