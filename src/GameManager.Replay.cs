using UnityEngine;

public partial class GameManager : MonoBehaviour
{
	// the playing speeds the speed button steps through
	static float[] replaySpeeds = new float[] { 0.25f, 0.5f, 1f, 2f, 4f };

	/// <summary>
	/// The replay HUD. While a replay plays: play/pause, seek (a click on the bar, 5 seconds back
	/// or on, a goal or a marker), the speed and the time. While a match is recorded: the record
	/// icon and a button that marks the moment (AddReplayMarker).
	/// </summary>
	public virtual void ReplayBarButtons()
	{
		ReplayManager rm = ReplayManager.instance;
		if (!rm.isPlaying)
		{
			if (rm.isRecording && !ReplayAGManager.instance.isPlaying)
			{
				GUI.Label(new Rect(Screen.width - 10 - 80 - 30, 12, 26, 26), recIconOn);
				if (GUI.Button(new Rect(Screen.width - 10 - 80, 12, 80, 26), "Marker"))
					rm.AddReplayMarker();
			}
			return;
		}

		float barY = Screen.height - 40;
		Rect barRect = new Rect(10 + 90 + 60 + 60 + 80, barY + 10, Screen.width - 20 - 90 - 60 - 60 - 80 - 130, 10);
		uint framesCount = rm.framesCount > 0 ? rm.framesCount : 1;

		if (GUI.Button(new Rect(10, barY, 86, 30), rm.isPaused ? new GUIContent("Play", replayPlay) : new GUIContent("Pause", replayPause)))
		{
			// After the end Play starts again from the beginning.
			if (rm.isPlayEnded)
			{
				rm.GoToFrame(0);
				rm.SetPause(false);
			}
			else
				rm.SetPause(!rm.isPaused);
		}
		if (GUI.Button(new Rect(10 + 90, barY, 56, 30), "<<"))
			rm.GoToFrame(rm.currentFrame > (uint)(5 * rm.recordRate) ? rm.currentFrame - (uint)(5 * rm.recordRate) : 0);
		if (GUI.Button(new Rect(10 + 90 + 60, barY, 56, 30), ">>"))
			rm.GoToFrame(System.Math.Min(framesCount, rm.currentFrame + (uint)(5 * rm.recordRate)));

		// The speed button steps through replaySpeeds and wraps to the slowest.
		if (GUI.Button(new Rect(10 + 90 + 60 + 60, barY, 76, 30), "x" + rm.playingSpeed))
		{
			int next = 0;
			for (int i = 0; i < replaySpeeds.Length; i++)
				if (replaySpeeds[i] == rm.playingSpeed)
					next = (i + 1) % replaySpeeds.Length;
			rm.playingSpeed = replaySpeeds[next];
		}

		if (Event.current.type == EventType.Repaint)
		{
			Graphics.DrawTexture(barRect, replayBarBlack);
			Graphics.DrawTexture(new Rect(barRect.x, barRect.y, barRect.width * Mathf.Clamp01(rm.currentFrame / (float)framesCount), barRect.height), replayBar);
		}
		else if (Event.current.type == EventType.MouseDown && barRect.Contains(Event.current.mousePosition))
		{
			rm.GoToFrame((uint)(framesCount * Mathf.Clamp01((Event.current.mousePosition.x - barRect.x) / barRect.width)));
			Event.current.Use();
		}

		// Goals (a few seconds before, to see them come) and markers, above the bar.
		float length = framesCount / (float)rm.recordRate;
		for (int i = 0; i < rm.goalInfos.length; i++)
		{
			CGoalInfo goal = rm.goalInfos[i] as CGoalInfo;
			if (GUI.Button(new Rect(barRect.x + barRect.width * goal.time / length - 10, barY - 20, 20, 20), StaticVariables.ColorsToHTML(goal.isTeamRed ? "^1G" : "^3G", false)))
				rm.GoToFrame((uint)(Mathf.Max(0, goal.time - 5) * rm.recordRate));
		}
		for (int i = 0; i < rm.markerInfos.length; i++)
		{
			CMarkerInfo marker = rm.markerInfos[i] as CMarkerInfo;
			if (GUI.Button(new Rect(barRect.x + barRect.width * marker.time / length - 10, barY - 20, 20, 20), "M"))
				rm.GoToFrame((uint)(marker.time * rm.recordRate));
		}

		GUI.Label(new Rect(barRect.x + barRect.width + 10, barY + 2, 120, 26), ReplayTimeText(rm.currentFrame / (float)rm.recordRate) + " / " + ReplayTimeText(length));
	}

	// seconds as m:ss
	public virtual string ReplayTimeText(float seconds)
	{
		int s = (int)seconds;
		return (s / 60) + ":" + (s % 60).ToString("00");
	}
}
