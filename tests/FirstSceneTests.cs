/*
 * Boots the game through the host with a fresh preferences file that holds a saved screen mode,
 * runs a scripted sequence of frames and screenshots, and then checks the result. The loading
 * screen should first show no percentage and then a percentage, the server-list menu should be
 * loaded, and the saved resolution should be applied.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The boot scene as the host runs it.
public class FirstSceneTests
{
	[Fact]
	public void BootSceneShowsLoadingLoadsTheMenuAndAppliesTheSavedMode()
	{
		// A new temp file per run keeps preferences from earlier runs out of the test.
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")));
		// A saved mode other than the last one (which the game picks when nothing matches).
		Resolution[] valid = Screen.resolutions.Where(r => r.width >= StaticVariables.minWidth && r.height >= StaticVariables.minHeight).ToArray();
		Resolution saved = valid[0];
		PlayerPrefs.SetInt("resWidth", saved.width);
		PlayerPrefs.SetInt("resHeight", saved.height);
		PlayerPrefs.SetInt("resRefreshRate", saved.refreshRate);
		PlayerPrefs.Save();
		Screen.fullScreen = true;

		TextWriter stderr = Console.Error;
		StringWriter log = new StringWriter(), screen = new StringWriter();
		Console.SetError(log);
		try {
			GameHost.Program.Start();
			GameHost.Program.Run(new StringReader("frames 1\nscreen\nframes 2\nscreen\nframes 200\nquit\n"), screen, false);
		}
		finally {
			// Restores the real error stream even when Start or Run throws.
			Console.SetError(stderr);
		}

		// Two screenshots split into three parts: the text before the first screen, then one part
		// per shot. shots[1] follows frame 1, and shots[2] follows frame 3.
		string[] shots = screen.ToString().Split("Loading... ");
		Assert.Equal(3, shots.Length);
		Assert.DoesNotContain("%", shots[1]);
		Assert.Matches(@"^\d+%", shots[2]);
		Assert.Equal("MenuServerList", Application.loadedLevelName);
		Assert.Equal(saved.width, Screen.width);
		Assert.Equal(saved.height, Screen.height);
	}
}
