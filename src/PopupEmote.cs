using UnityEngine;

[System.Serializable]
public class PopupEmote : MonoBehaviour
{
}
