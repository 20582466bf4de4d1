/*
 * When a layer 8 collider enters this trigger, it sets GameManager.runCannon so the cannon
 * relaunches on its next physics step. If that body is non-kinematic, it is also stopped and
 * unrotated.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CannonPortalBall : MonoBehaviour
{
	public virtual new void OnTriggerEnter (Collider other)
	{
		if (!UnityEngine.Network.isClient && !ReplayManager.instance.isPlaying && other.gameObject.layer == 8)
		{
			GameManager.instance.runCannon = true;
			if ((bool) other.gameObject.GetComponent<Rigidbody>() && !other.gameObject.GetComponent<Rigidbody>().isKinematic)
			{
				other.gameObject.transform.rotation = Quaternion.identity;
				other.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
				other.gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			}
		}
	}

	public virtual new void Main ()
	{
	}
}
