/*
 * Each physics step sets the hero controller's canKick from GameManager.CanKick, using the
 * matching player's rigidbody position raised by heroModelY.
 */
using UnityEngine;

[System.Serializable]
public class HeroModelTrigger : MonoBehaviour
{
	public GameObject heroObject;
	public GameObject heroModelObject;
	public HeroController heroControllerScript;
	/// <summary>
	/// Stays -1 until a player on the red or blue team is matched.
	/// </summary>
	private int currentPlayerIndex = -1;

	public virtual void OnEnable()
	{
		// Clears the index so the player lookup runs again after re-enabling.
		currentPlayerIndex = -1;
	}

	public virtual void FixedUpdate()
	{
		if (currentPlayerIndex == -1)
		{
			for (int i = 0; i < GameManager.instance.players.Length; i++)
			{
				if (GameManager.instance.players[i].exist && GameManager.instance.players[i].@object == heroObject)
				{
					if (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue)
					{
						currentPlayerIndex = i;
					}
					// A match on another team stops the search uncached, so it repeats next step.
					break;
				}
			}
		}

		if (currentPlayerIndex >= 0)
		{
			heroControllerScript.canKick = GameManager.instance.CanKick(GameManager.instance.players[currentPlayerIndex].cacheRigidbody.position + new Vector3(0, StaticVariables.heroModelY, 0), currentPlayerIndex);
		}
	}
}
