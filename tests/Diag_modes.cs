using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
public class DiagModes
{
	[Fact]
	public void Diag()
	{
		var log = new StringWriter();
		Room.Start();
		Room.Run("click PLAY VS BOTS\n");
		Room.WaitUntil(() => GameManager.instance != null && GameManager.instance.gameStatus == GameStatus.Play, 30);
		var sw = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < 60; i++) {
			Room.Run("frames 120\n");
			var g = GameManager.instance;
			log.WriteLine($"{sw.ElapsedMilliseconds} t={g.time} st={g.gameStatus} ag={g.isAfterGoal} agame={g.isAfterGame} c={g.isAtCenter} {g.scoreRed}:{g.scoreBlue} tl={g.timeLimit} ball={g.ballObjects[0].ballObject.transform.position}");
		}
		File.WriteAllText("/tmp/modes-diag.txt", log.ToString());
	}
}
