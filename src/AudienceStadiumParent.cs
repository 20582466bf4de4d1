/*
 * Places the crowd on the stadium. On a dedicated server it destroys its own object. In combined
 * mode it assigns shared materials, and each LateUpdate it copies the stadium object's scale,
 * position and rotation.
 */
using System;
using UnityEngine;

[Serializable]
public class AudienceStadiumParent : MonoBehaviour
{
	public virtual void Start()
	{
		// Destroy is deferred to the end of the frame, so the rest of Start still runs.
		if (GlobalManager.instance.isDedicated==true) UnityEngine.Object.Destroy(((Component)this).gameObject);
		
		if (this.isCombined)
		{
			// Every five renderers share a material, cycling through personsTeamCount*2 of them;
			// for example, with personsTeamCount 3, renderer 12 gets (int)(2.4 % 6) = 2.
			for (int i = 0; i < this.combinedRenderers.Length; i++) this.combinedRenderers[i].sharedMaterial = AudienceManager.instance.quadMaterials[(int)((i/5f)%(AudienceManager.instance.personsTeamCount*2))];
		}
	}
	
	public virtual void LateUpdate()
	{
		if (GameManager.instance!=null && GameManager.instance.footballStadiumObject!=null)
		{
			transform.localScale = GameManager.instance.footballStadiumObject.transform.localScale;
			transform.position = GameManager.instance.footballStadiumObject.transform.position;
			transform.rotation = GameManager.instance.footballStadiumObject.transform.rotation;
		}
	}

	public bool isCombined;

	public Renderer[] combinedRenderers;
}
