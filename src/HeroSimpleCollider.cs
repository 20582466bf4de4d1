/*
 * Holds a reference to a hero GameObject and has no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class HeroSimpleCollider : MonoBehaviour
{
	public GameObject heroObject;
}
