/*
 * When an object carrying HeroSimpleCollider enters, advances the tutorial from currentPhase to
 * nextPhase, but only while the tutorial is in currentPhase.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {
	
	public TutorialPhase currentPhase;
	public TutorialPhase nextPhase;

	void OnTriggerEnter(Collider other) {
		
		if(GameManager.instance) {
			if(other.gameObject.GetComponent(typeof(HeroSimpleCollider)) && GameManager.instance.tutorialPhase == currentPhase) GameManager.instance.tutorialPhase = nextPhase;
		}
	
	}
}
