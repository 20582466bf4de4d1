// The placeholder stadium with the objects some modes' code names: the tutorial's triggers and
// target, the darts targets and real soccer's side and end lines (the other indexes keep the plain one).
using UnityEngine;

namespace GameHost
{
	static partial class Program
	{
		static GameObject tutorialStadiumPrefab, dartsStadiumPrefab, realStadiumPrefab;

		// Puts the mode stadiums at their indexes (by name, as the game's code picks the mode).
		static void ModeStadiums(GameObject[] stadiumPrefabs)
		{
			if (!tutorialStadiumPrefab) {
				tutorialStadiumPrefab = MakeStadium();
				// walk forward into the first, jump into the second (above the heads, over the whole field)
				Trigger(tutorialStadiumPrefab, "TriggerASDW", new Vector3(0f, 1f, 5f), new Vector3(2f * wallX, 2f, 2f)).AddComponent<TutorialTrigger>().nextPhase = TutorialPhase.Jump;
				TutorialTrigger jump = Trigger(tutorialStadiumPrefab, "TriggerJump", new Vector3(0f, 1.5f, 0f), new Vector3(2f * wallX, 0.2f, 2f * goalZ)).AddComponent<TutorialTrigger>();
				jump.currentPhase = TutorialPhase.Jump;
				jump.nextPhase = TutorialPhase.Sprint;
				Box(tutorialStadiumPrefab, "Target", new Vector3(0f, 1.5f, goalZ - 1f), new Vector3(4f, 3f, 0.5f));
				tutorialStadiumPrefab.transform.Find("Target").gameObject.AddComponent<TargetHit>();

				dartsStadiumPrefab = MakeStadium();
				GoalTargetDarts red = Trigger(dartsStadiumPrefab, "TargetRed", new Vector3(0f, 1.5f, -goalZ + 2f), new Vector3(3f, 3f, 0.5f)).AddComponent<GoalTargetDarts>();
				red.redTarget = true;
				red.dartsScore = 3;
				Trigger(dartsStadiumPrefab, "TargetBlue", new Vector3(0f, 1.5f, goalZ - 2f), new Vector3(3f, 3f, 0.5f)).AddComponent<GoalTargetDarts>().dartsScore = 3;

				realStadiumPrefab = MakeStadium();
				realStadiumPrefab.GetComponent<Stadium>().stadiumType = StadiumType.RealBig;
				Trigger(realStadiumPrefab, "OutLeft", new Vector3(-wallX + 0.5f, 1f, 0f), new Vector3(1f, 2f, 2f * goalZ)).AddComponent<RealStadiumOut>().isLeft = true;
				Trigger(realStadiumPrefab, "OutRight", new Vector3(wallX - 0.5f, 1f, 0f), new Vector3(1f, 2f, 2f * goalZ)).AddComponent<RealStadiumOut>();
				foreach (float side in new[] { -1f, 1f }) {
					Trigger(realStadiumPrefab, "EndRed", new Vector3(side * 7.5f, 1f, -goalZ - 1f), new Vector3(8f, 2f, 1f)).AddComponent<RealStadiumEndLine>().isRed = true;
					Trigger(realStadiumPrefab, "EndBlue", new Vector3(side * 7.5f, 1f, goalZ + 1f), new Vector3(8f, 2f, 1f)).AddComponent<RealStadiumEndLine>();
				}
			}
			for (int i = 0; i < stadiumPrefabs.Length; i++) {
				string name = StaticVariables.stadiums[i];
				if (name == "Tutorial")
					stadiumPrefabs[i] = tutorialStadiumPrefab;
				else if (name.StartsWith("Darts"))
					stadiumPrefabs[i] = dartsStadiumPrefab;
				else if (name.StartsWith("Real") || i == 84)
					stadiumPrefabs[i] = realStadiumPrefab;
			}
		}

		static GameObject Trigger(GameObject parent, string name, Vector3 position, Vector3 size)
		{
			GameObject go = Child(parent, name);
			go.transform.localPosition = position;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			return go;
		}
	}
}
