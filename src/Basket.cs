/*
 * Holds Inspector-assigned references to basket objects and has no behavior.
 */
using UnityEngine;

[System.Serializable]
public class Basket : MonoBehaviour
{
	public GameObject[] scoreCheckerObjects;
	public GameObject basketTableObject;
	public GameObject basketProtectorObject;
	
	public Basket()
	{
	}
}
