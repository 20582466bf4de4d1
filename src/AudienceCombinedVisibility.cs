/*
 * Writes into AudienceManager's shared visibility array whenever this audience quad is visible.
 */
using System;
using UnityEngine;

[Serializable]
public class AudienceCombinedVisibility : MonoBehaviour
{
	public int materialNumber;

	public int quadNumber;

	private Renderer rendererComponent;

	public void Start()
	{
		rendererComponent = base.gameObject.GetComponent<Renderer>();
	}

	public void Update()
	{
		if (rendererComponent.isVisible)
		{
			// The slot is materialNumber times angleCount, plus the quad number shifted by half
			// the angle count and wrapped. With 8 angles, material 2 and quad 5, that gives 16 + 1
			// = 17. Only true is ever written here.
			AudienceManager.instance.audienceCombinedVisibility[materialNumber * AudienceManager.instance.angleCount + (quadNumber + AudienceManager.instance.angleCount / 2) % AudienceManager.instance.angleCount] = rendererComponent.isVisible;
		}
	}
}
