using UnityEngine;

/// <summary>
/// The FPS and network info overlay in a corner of the match (ScriptEnableHelper switches it on,
/// never on a dedicated server).
/// </summary>
[System.Serializable]
public class InfoDisplayer : MonoBehaviour
{
	public float updateInterval = 0.5f;

	private float accumulated;
	private int frames;
	private float timeLeft;
	private float fps;

	public virtual void Start()
	{
		timeLeft = updateInterval;
	}

	public virtual void Update()
	{
		timeLeft -= Time.unscaledDeltaTime;
		accumulated += Time.unscaledDeltaTime;
		frames++;
		if (timeLeft <= 0f)
		{
			fps = accumulated > 0f ? frames / accumulated : 0f;
			timeLeft = updateInterval;
			accumulated = 0f;
			frames = 0;
		}
	}

	public virtual void OnGUI()
	{
		string text = "FPS: " + fps.ToString("0");
		if (Network.isServer && GlobalManager.instance)
			text += "  Send rate: " + GlobalManager.instance.displayedServerSendRate;
		else if (Network.isClient && GlobalManager.instance)
			text += "  Send rate: " + GlobalManager.instance.displayedClientSendRate;
		GUI.Label(new Rect(Screen.width - 210, Screen.height - 25, 200, 20), text);
	}
}
