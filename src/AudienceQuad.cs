/*
 * Sets up one billboard quad of the crowd. It picks a random height variation and a weighted
 * random material, and takes the shared mesh and material from AudienceManager. It raises the quad
 * to match its height and jitters it slightly on x and z. The static prevMaterialIndex carries
 * across quads so two quads prepared one after another never share a material. The static counter
 * is reset by AudienceRow.
 */
using System;
using UnityEngine;

[Serializable]
public class AudienceQuad : MonoBehaviour
{
	[NonSerialized]
	public static int prevMaterialIndex= -1;
	
	public virtual void PrepareQuad()
	{
		if (AudienceManager.instance)
		{
			int material = UnityEngine.Random.Range(0, AudienceManager.instance.quadHighVariations);
			int index = 0;
			
			int randomPercentile;
			for (;;)
			{
				
				// Materials 0, 2 and 4 get 25% each, 1 gets 13% and 3 gets 12%.
				randomPercentile = UnityEngine.Random.Range(1, 101);
				
				if (randomPercentile>=1 && randomPercentile<=25) index = 0; else
				if (randomPercentile>=26 && randomPercentile<=50) index = 2; else
				if (randomPercentile>=51 && randomPercentile<=75) index = 4; else
				if (randomPercentile>=76 && randomPercentile<=88) index = 1; else
				if (randomPercentile>=89 && randomPercentile<=100) index = 3;
				
				if (team==Team.Red)
				{
				}
				else
				if (team==Team.Blue) index = (int)(index+AudienceManager.instance.audienceCamerasCount*0.5f);
				
				// Redraws until the index differs from the last prepared quad's.
				if (AudienceQuad.prevMaterialIndex!=index)
					break;
			}
			
			AudienceQuad.counter++; AudienceQuad.prevMaterialIndex = index;
			
			// Meshes are grouped by height variation; for example, angleCount 8, material 2 and
			// quadNumber 3 give mesh 19.
			int meshIndex = quadNumber+AudienceManager.instance.angleCount*material;

			GetComponent<MeshFilter>().sharedMesh = AudienceManager.instance.quadMeshes[meshIndex];
			GetComponent<MeshRenderer>().sharedMaterial = AudienceManager.instance.quadMaterials[index];
			
			// Taller variations scale up in even steps; for example, quadScaleFactor 0.2, four
			// variations and material 1 give 0.1.
			float scaleFactor = (AudienceManager.instance.quadScaleFactor*((material+1)/(AudienceManager.instance.quadHighVariations*1.0f)));
			
			// With those numbers the quad rises by 0.9 of its y scale (1 - 0.2 + 0.1).
			var positionY = transform.position.y+(transform.localScale.y*(1.0f-AudienceManager.instance.quadScaleFactor+scaleFactor));
			var position  = transform.position; float positionYt = positionY;
			position.y = positionYt; transform.position = position;
			
			// x and z get a random offset of up to 3% of the quad's scale so rows look less
			// regular.
			var positionX = transform.position.x+(transform.localScale.x*UnityEngine.Random.Range(-0.03f, 0.03f));
			var positionT = transform.position; float positionXt = positionX;
			positionT.x = positionXt; transform.position = positionT;
			
			var positionZ = transform.position.z+(transform.localScale.z*UnityEngine.Random.Range(-0.03f, 0.03f));
			var positionTZ = transform.position; float positionZt = positionZ;
			positionTZ.z = positionZt; transform.position = positionTZ;
		}
	}

	public int quadNumber;

	public Team team;

	[NonSerialized]
	public static int counter;
}
