/*
 * Hides this corner flag near the ball during a corner and restores it afterwards, reading the
 * game state and the first ball's position from GameManager every frame.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CornerFlag : MonoBehaviour
{
	[NonSerialized]
	public Renderer rendererComponent;
	[NonSerialized]
	public Collider colliderComponent;
	[NonSerialized]
	public UnluckAnimatedMesh UAMComponent;

	
	public virtual void Awake()
	{
		this.rendererComponent = GetComponent<Renderer>();
		this.colliderComponent = GetComponent<Collider>();
		this.UAMComponent = GetComponent<UnluckAnimatedMesh>();
	}
	
	public virtual void Update()
	{
		if (GameManager.instance)
		{
			// In the Corner state, the renderer, the collider and the animated mesh switch off
			// once the ball comes within 3 units.
			if(GameManager.instance.realStadiumState == RealStadiumState.Corner)
			{
				if (GameManager.instance.ballObjects[0].ballObject && (Vector3.Distance(GameManager.instance.ballObjects[0].ballObject.transform.position, this.transform.position) < 3))
				{
					this.rendererComponent.enabled = false;
					if(this.colliderComponent)
					{
						this.colliderComponent.enabled = false;
					}
					if(this.UAMComponent)
					{
						this.UAMComponent.enabled = false;
					}
				}
			}
			else
			{
				// Outside that state they come back only when the ball is more than 10 units away.
				// Between 3 and 10 units the flag keeps its current state.
				if (GameManager.instance.ballObjects[0].ballObject && (Vector3.Distance(GameManager.instance.ballObjects[0].ballObject.transform.position, this.transform.position) > 10))
				{
					this.rendererComponent.enabled = true;
					if(this.colliderComponent)
					{
						this.colliderComponent.enabled = true;
					}
					if(this.UAMComponent)
					{
						this.UAMComponent.enabled = true;
					}
				}
			}
		}
	}
}
