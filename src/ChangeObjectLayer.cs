/*
 * Each frame, moves this object to layer 0 during Warmup or Countdown and to layer 16 otherwise,
 * writing the layer only when it differs.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ChangeObjectLayer : MonoBehaviour
{
	[System.NonSerialized]
	public GameObject gameObjectCache;

	public virtual new void Awake ()
	{
		gameObjectCache = gameObject;
	}

	public virtual new void Update ()
	{
		if ((bool) GameManager.instance)
		{
			if (GameManager.instance.gameStatus == GameStatus.Warmup || GameManager.instance.gameStatus == GameStatus.Countdown)
			{
				if (gameObjectCache.layer != 0)
				{
					gameObjectCache.layer = 0;
				}
			}
			else if (gameObjectCache.layer != 16)
			{
				gameObjectCache.layer = 16;
			}
		}
	}

	public virtual new void Main ()
	{
	}
}
