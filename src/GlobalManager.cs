using System;
using UnityEngine;

[System.Serializable]
public partial class GlobalManager : MonoBehaviour
{
	public static GlobalManager instance;
}
