// The placeholder stadium with the objects some modes' code names: the tutorial's triggers and
// target, the darts targets, real soccer's side and end lines, the baskets, the race lines, the
// penalty field, the cannon, the one goal with its fence and the battle royale's open field (the
// other indexes keep the plain one).
using UnityEngine;

namespace GameHost
{
	static partial class Program
	{
		static GameObject tutorialStadiumPrefab, dartsStadiumPrefab, realStadiumPrefab, basketStadiumPrefab, raceStadiumPrefab, penaltiesStadiumPrefab, cannonStadiumPrefab, oneGoalStadiumPrefab, royaleStadiumPrefab;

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

				// basketball: a hoop before each goal, its three checkers one under the other
				// (above, at and under the rim) and its board; a shot from beyond 6 is worth 3
				basketStadiumPrefab = MakeStadium();
				basketStadiumPrefab.GetComponent<Stadium>().stadiumType = StadiumType.Basketball;
				foreach (bool isRed in new[] { true, false }) {
					float z = (isRed ? -1f : 1f) * (goalZ - 2f);
					GameObject hoop = Child(basketStadiumPrefab, isRed ? "BasketRed" : "BasketBlue");
					hoop.transform.localPosition = new Vector3(0f, 3f, z);
					Basket basket = hoop.AddComponent<Basket>();
					basket.scoreCheckerObjects = new GameObject[3];
					for (int c = 0; c < 3; c++) {
						BasketScoreChecker checker = Trigger(hoop, "Checker" + (c + 1), new Vector3(0f, 0.6f - 0.6f * c, 0f), new Vector3(0.8f, 0.2f, 0.8f)).AddComponent<BasketScoreChecker>();
						checker.checkerNumber = c + 1;
						checker.isRed = isRed;
						checker.zCircleCenter = z;
						checker.circleRadius = 6f;
						basket.scoreCheckerObjects[c] = checker.gameObject;
					}
					Box(hoop, "Board", new Vector3(0f, 0.5f, isRed ? -0.8f : 0.8f), new Vector3(1.8f, 1.2f, 0.1f));
					BasketProtector protector = hoop.transform.Find("Board").gameObject.AddComponent<BasketProtector>();
					protector.isRed = isRed;
					protector.maxPosition = 2f;
					basket.basketTableObject = basket.basketProtectorObject = protector.gameObject;
					// the court ends before its goal, whose trigger the end fills (only the hoops score)
					Box(basketStadiumPrefab, isRed ? "EndRed" : "EndBlue", new Vector3(0f, 2f, (isRed ? -1f : 1f) * (goalZ + 1.5f)), new Vector3(2f * wallX, 4f, 4f));
				}

				// racing: a loop beside the field, where the racers start facing +z (x 87.75): out on the
				// start lane, round the island (turning right) and back along the other lane; a lap
				// crosses finish, 2, 3, checkpoint, 2, 3, finish
				raceStadiumPrefab = MakeStadium();
				raceStadiumPrefab.GetComponent<Stadium>().stadiumType = StadiumType.Racing;
				// (frictionless: the car's code drives it with a force smaller than a floor's friction)
				Box(raceStadiumPrefab, "Track", new Vector3(107.75f, -0.5f, 0f), new Vector3(60f, 1f, 100f)).material = new PhysicMaterial { dynamicFriction = 0f, staticFriction = 0f, frictionCombine = PhysicMaterialCombine.Minimum };
				Box(raceStadiumPrefab, "Island", new Vector3(107.75f, 1f, 0f), new Vector3(20f, 2f, 60f));
				Box(raceStadiumPrefab, "FenceLeft", new Vector3(77.25f, 1f, 0f), new Vector3(1f, 2f, 100f));
				Box(raceStadiumPrefab, "FenceRight", new Vector3(138.25f, 1f, 0f), new Vector3(1f, 2f, 100f));
				Box(raceStadiumPrefab, "FenceFar", new Vector3(107.75f, 1f, 50.5f), new Vector3(60f, 2f, 1f));
				Box(raceStadiumPrefab, "FenceNear", new Vector3(107.75f, 1f, -50.5f), new Vector3(60f, 2f, 1f));
				RaceLine finish = RaceLineAt(raceStadiumPrefab, "Finish", 1, new Vector3(87.75f, 1f, 25f), new Vector3(20f, 2f, 1f));
				finish.finishLine = true;
				finish.raceObjectNumber = 2;
				finish.lastNormalLineNumberBeforeFinish = 1;
				RaceLineAt(raceStadiumPrefab, "LineFar2", 2, new Vector3(107.75f, 1f, 40f), new Vector3(1f, 2f, 20f));
				RaceLineAt(raceStadiumPrefab, "LineBack3", 3, new Vector3(127.75f, 1f, 25f), new Vector3(20f, 2f, 1f));
				RaceLineAt(raceStadiumPrefab, "Checkpoint", 1, new Vector3(127.75f, 1f, -25f), new Vector3(20f, 2f, 1f)).raceObjectNumber = 1;
				RaceLineAt(raceStadiumPrefab, "LineNear2", 2, new Vector3(107.75f, 1f, -40f), new Vector3(1f, 2f, 20f));
				RaceLineAt(raceStadiumPrefab, "LineStart3", 3, new Vector3(87.75f, 1f, -25f), new Vector3(20f, 2f, 1f));

				// penalties: the blue goal 11 beyond the spot (z 25.37), the field long enough, the
				// stopped ball back on the spot
				penaltiesStadiumPrefab = MakeStadium();
				penaltiesStadiumPrefab.GetComponent<Stadium>().goalBlue.transform.localPosition = new Vector3(0f, 1.2f, 37f);
				penaltiesStadiumPrefab.transform.Find("Container/WallBlue").localPosition = new Vector3(0f, 2f, 40f);
				Box(penaltiesStadiumPrefab, "PenaltyField", new Vector3(0f, -0.5f, 29f), new Vector3(2f * wallX, 1f, 22f));
				penaltiesStadiumPrefab.AddComponent<PenaltiesBallLowVelocity>();
				// a ball that leaves the field (over the blue wall or off the floor) comes back to the spot
				GameObject spot = Child(penaltiesStadiumPrefab, "Spot");
				spot.transform.localPosition = new Vector3(0f, 0.3f, 25.37f);
				Trigger(penaltiesStadiumPrefab, "PortalBehind", new Vector3(0f, 10f, 52f), new Vector3(60f, 40f, 22f)).AddComponent<PenaltiesPortalBall>().target = spot;
				Trigger(penaltiesStadiumPrefab, "PortalBelow", new Vector3(0f, -20f, 0f), new Vector3(200f, 10f, 200f)).AddComponent<PenaltiesPortalBall>().target = spot;

				// the cannon: it fires the stopped ball at the red goal, and again when the ball
				// leaves the field (over the red wall or off the floor)
				cannonStadiumPrefab = MakeStadium();
				cannonStadiumPrefab.AddComponent<CannonBallLowVelocity>();
				Trigger(cannonStadiumPrefab, "PortalBehind", new Vector3(0f, 10f, -goalZ - 15f), new Vector3(60f, 40f, 22f)).AddComponent<CannonPortalBall>();
				Trigger(cannonStadiumPrefab, "PortalBelow", new Vector3(0f, -20f, 0f), new Vector3(200f, 10f, 200f)).AddComponent<CannonPortalBall>();

				// one goal: the same goal for both teams, the ball changes hands when it leaves the
				// fence before it
				oneGoalStadiumPrefab = MakeStadium();
				Stadium oneGoal = oneGoalStadiumPrefab.GetComponent<Stadium>();
				oneGoal.oneGoalStadium = true;
				oneGoal.goalBlue.SetActive(false);
				oneGoal.goalBlue = oneGoal.goalRed;
				Trigger(oneGoalStadiumPrefab, "Fence", new Vector3(0f, 1f, -goalZ + 4f), new Vector3(16f, 2f, 8f)).AddComponent<OneGoalFenceHit>();

				// battle royale: an open field over the whole circle (its walls beyond it)
				royaleStadiumPrefab = MakeStadium();
				royaleStadiumPrefab.GetComponent<Stadium>().stadiumType = StadiumType.BattleRoyale;
				float royale = StaticVariables.maxRoyaleRadius + 5f;
				royaleStadiumPrefab.transform.Find("Container/Floor").gameObject.GetComponent<BoxCollider>().size = new Vector3(2f * royale, 1f, 2f * royale);
				foreach (string wall in new[] { "WallLeft", "WallRight", "WallRed", "WallBlue" }) {
					Transform w = royaleStadiumPrefab.transform.Find("Container/" + wall);
					w.localPosition = new Vector3(Mathf.Sign(w.localPosition.x) * (w.localPosition.x == 0f ? 0f : royale), 2f, Mathf.Sign(w.localPosition.z) * (w.localPosition.z == 0f ? 0f : royale));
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
				else if (name == "Basket Urban")
					stadiumPrefabs[i] = basketStadiumPrefab;
				else if (name.StartsWith("Race "))
					stadiumPrefabs[i] = raceStadiumPrefab;
				else if (name == "Penalties")
					stadiumPrefabs[i] = penaltiesStadiumPrefab;
				else if (name == "Targets")
					stadiumPrefabs[i] = cannonStadiumPrefab;
				else if (i == 81)
					stadiumPrefabs[i] = oneGoalStadiumPrefab;
				else if (i == 85)
					stadiumPrefabs[i] = royaleStadiumPrefab;
			}
		}

		static RaceLine RaceLineAt(GameObject stadium, string name, int lineNumber, Vector3 position, Vector3 size)
		{
			RaceLine line = Trigger(stadium, name, position, size).AddComponent<RaceLine>();
			line.lineNumber = lineNumber;
			return line;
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
