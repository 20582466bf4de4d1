using UnityEngine;
using Steamworks;

[System.Serializable]
public class SteamManager : MonoBehaviour
{
	public static bool Initialized;
}
