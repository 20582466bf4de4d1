/*
 * On Awake, copies the sector's quadNumber and team to every AudienceQuad below it, inactive ones
 * included, so rows find them set when preparing quads.
 */
using System;
using UnityEngine;

[Serializable]
public class AudienceSector : MonoBehaviour
{
	public virtual void Awake()
	{
		var sectors = transform.GetComponentsInChildren(typeof(AudienceQuad), true);
		
		for (int i = 0; i < sectors.Length; i++)
		{
			(sectors[i] as AudienceQuad).quadNumber = quadNumber;
			(sectors[i] as AudienceQuad).team = team;
		}
	}

	public int quadNumber;

	public Team team;
}
