/*
 * MonoBehaviour component whose only member is an empty Main method.
 */
using UnityEngine;

[System.Serializable]
public class GlobalChatManager : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
