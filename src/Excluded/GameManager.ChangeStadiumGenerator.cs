/*
 * Two-step coroutine that switches the object held in agc to the stadium index agb. The first step
 * can return early in old-school mode. Otherwise it rebuilds the stadium when the index, the day
 * time or tutorial mode calls for it. It then sets the mode flags from the current stadium and
 * posts tips, yielding in state 2. The second step clears goal transparency and ends. afy carries
 * the fact that a rebuild happened from the first step to the tips at its end.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

// Not built: ChangeStadiumGenerator/ChangeStadiumEnumerator, an obfuscated second copy of GameManager.ChangeStadium (GameManager.VotesAndStadium.cs) whose fields agb, agc, afy, afz, aga are declared nowhere.
public partial class GameManager : MonoBehaviour {

	internal sealed partial class ChangeStadiumGenerator : Boo.Lang.GenericGenerator<object> {

		internal sealed partial class ChangeStadiumEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {

			public override bool MoveNext() {

				switch (_state) {

				// A finished run stays finished: every later call returns false.
				case 1: return false;

				case 2:

					// Setting both transparency values to -1 before SetGoalTransparent runs for
					// each goal means the calls start from no remembered state.
					agc.redGoalTransparent = -1;

					agc.blueGoalTransparent = -1;

					agc.SetGoalTransparent(true, false);

					agc.SetGoalTransparent(false, false);

					YieldDefault(1);

					return false;

				}

				// With oldSchoolMode on, and outside a dedicated server or a replay, this set of
				// indices is refused to a player who lacks the item ShopManager.oldSchoolID. The
				// run then ends at once: the stadium stays as it was and the second step never
				// runs.
				if (!GlobalManager.instance.isDedicated && !ReplayManager.instance.isPlaying && agc.oldSchoolMode && !ShopManager.instance.PlayerHasItem(-1, ShopManager.oldSchoolID) && (agb == 0 || agb == 1 || agb == 2 || agb == 3 || agb == 7 || agb == 8 || agb == 10 || agb == 15 || agb == 16 || agb == 17 || agb == 22 || agb == 25 || agb == 29 || agb == 30 || agb == 36 || agb == 40 || agb == 41 || agb == 45 || agb == 51 || agb == 52 || agb == 53 || agb == 57 || agb == 58 || agb == 60 || agb == 65 || agb == 66 || agb == 86)) {

					return false;
				}

				afy = false;

				// The same index is rebuilt too when the day time changed or in the tutorial, so
				// the stadium object is created again.
				if (agb != agc.currentStadiumIndex || agc.dayTimeChanged || GlobalManager.instance.isTutorial) {

					// The goal, column, last-touch, ball-catch and field-time values all belong to
					// the old field, so they are reset before the new one exists.
					agc.stadiumJustChanged = true;

					agc.redGoalTransparent = -1;

					agc.blueGoalTransparent = -1;

					agc.redColumnsTransparent = -1;

					agc.blueColumnsTransparent = -1;

					agc.ChangeLastTouchIndex(-1);

					agc.prevLastTouchIndex = -1;

					agc.prevLastTouchTime = 0f;

					agc.ballCatched = false;

					agc.timeInTheField = 0;

					afy = true;

					// The old stadium object is destroyed first, so only one exists at a time.
					if ((bool)agc.currentStadiumObject) {

						UnityEngine.Object.Destroy(agc.currentStadiumObject);

						agc.currentStadiumObject = null;
					}

					agc.currentStadiumIndex = agb;

					agc.menuGameComponent.pickedStadium = agc.currentStadiumIndex;

					// The new stadium is created at the origin. agb must be a valid index into
					// stadiumPrefabs, or this throws.
					agc.currentStadiumObject = (GameObject)UnityEngine.Object.Instantiate(agc.stadiumPrefabs[agc.currentStadiumIndex], Vector3.zero, Quaternion.identity);

					afz = (agc.currentStadiumObject.GetComponent("Stadium") as Stadium).stadiumType;

					// Boost time is boostTimeClassic plus an amount that grows with the field. The
					// amount is 0.2 for these types, Basketball and anything unlisted, 0.4 for
					// Good, 0.7 for Big and RealBig, and 1.7 for Huge, Racing and Hockey. For
					// example, with boostTimeClassic 1.0, a Big stadium gets 1.7.
					if (afz == StadiumType.Small || afz == StadiumType.Classic || afz == StadiumType.ClassicHall || afz == StadiumType.BattleRoyale || afz == StadiumType.Volleyball || afz == StadiumType.OldSchool || afz == StadiumType.Unknown) {

						StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedClassic;

						StaticVariables.boostTime = StaticVariables.boostTimeClassic + 0.2f;

					}

					else if (afz == StadiumType.Good) {

						StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedClassic;

						StaticVariables.boostTime = StaticVariables.boostTimeClassic + 0.4f;

					}

					else if (afz == StadiumType.Big || afz == StadiumType.RealBig) {

						StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedClassic;

						StaticVariables.boostTime = StaticVariables.boostTimeClassic + 0.7f;

					}

					else if (afz == StadiumType.Huge) {

						StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedClassic;

						StaticVariables.boostTime = StaticVariables.boostTimeClassic + 1.7f;

					}

					else if (afz == StadiumType.Racing) {

						StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedOtherSports;

						StaticVariables.boostTime = StaticVariables.boostTimeClassic + 1.7f;

					}

					else if (afz == StadiumType.Hockey) {

						// Hockey is the only type whose top speed goes above
						// boostMaxSpeedOtherSports, by 1.
						StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedOtherSports + 1f;

						StaticVariables.boostTime = StaticVariables.boostTimeClassic + 1.7f;

					}

					else if (afz == StadiumType.Basketball) {

						StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedOtherSports;

						StaticVariables.boostTime = StaticVariables.boostTimeClassic + 0.2f;

					}

					else {

						StaticVariables.boostMaxSpeed = StaticVariables.boostMaxSpeedClassic;

						StaticVariables.boostTime = StaticVariables.boostTimeClassic + 0.2f;

					}

					// The down factor uses the classic time and cooldown, not the boost time just
					// set, so it is the same for every stadium type.
					StaticVariables.boostDownFactor = StaticVariables.boostTimeClassic / StaticVariables.boostCooldownTimeClassic;

					agc.goalRed = (agc.currentStadiumObject.GetComponent("Stadium") as Stadium).goalRed;

					agc.goalBlue = (agc.currentStadiumObject.GetComponent("Stadium") as Stadium).goalBlue;

					agc.goalRedGoal = agc.goalRed.GetComponent<Goal>();

					agc.goalBlueGoal = agc.goalBlue.GetComponent<Goal>();

					// A team's shirt texture goes on the net and grass only once that team's
					// colors are done; until then, null is passed.
					agc.SetShirtNet(!agc.teamRedShirtColorsDone ? null : StatsManager.instance.redTexture, true);

					agc.SetShirtNet(!agc.teamBlueShirtColorsDone ? null : StatsManager.instance.blueTexture, false);

					agc.SetShirtGrass(!agc.teamRedShirtColorsDone ? null : StatsManager.instance.redTexture, !agc.teamBlueShirtColorsDone ? null : StatsManager.instance.blueTexture, false);

					agc.columnRedLeft = ((agc.currentStadiumObject.GetComponent("Stadium") as Stadium).columnRedLeft as GameObject);

					agc.columnRedRight = ((agc.currentStadiumObject.GetComponent("Stadium") as Stadium).columnRedRight as GameObject);

					agc.columnBlueLeft = ((agc.currentStadiumObject.GetComponent("Stadium") as Stadium).columnBlueLeft as GameObject);

					agc.columnBlueRight = ((agc.currentStadiumObject.GetComponent("Stadium") as Stadium).columnBlueRight as GameObject);

					// A missing goal leaves the previous goal metal reference in place.
					if ((bool)agc.goalRed) agc.goalMetalRed = ((agc.goalRed.GetComponent("Goal") as Goal).goalMetalObject as GameObject);

					if ((bool)agc.goalBlue) agc.goalMetalBlue = ((agc.goalBlue.GetComponent("Goal") as Goal).goalMetalObject as GameObject);

					agc.blocker = (agc.currentStadiumObject.GetComponent("Stadium") as Stadium).blocker;

					if ((bool)agc.blocker) agc.blocker.SetActiveRecursively(false);

					agc.royaleBorder = (agc.currentStadiumObject.GetComponent("Stadium") as Stadium).royaleBorder;

					AudioManager.instance.PlayAmbient(1);

					// On a client, the prediction buffers and frame offset are cleared, so
					// predictions made on the old field are not replayed on the new one.
					if (Network.isClient) {

						PredictionManager.instance.ClearFinished();

						PredictionManager.instance.ClearOneFrame();

						PredictionManager.instance.localPlayerMinusFrames = 0;
					}

				}

				// The container's rotation is reset on every run, whether or not the stadium was
				// rebuilt.
				if ((bool)agc.currentStadiumObject) {

					aga = null;

					aga = ((agc.currentStadiumObject.GetComponent("Stadium") as Stadium).stadiumContainer as GameObject);

					if ((bool)aga) aga.transform.rotation = Quaternion.identity;
				}

				agc.ChangeColumnsColor(false);

				agc.ChangeColumnsColor(true);

				// The mode flags are worked out again on every run, from the stadium name or a
				// fixed index. Each flag is set false when its test fails, so no flag from the old
				// stadium survives.
				if (agc.currentStadiumIndex >= 0 && (StaticVariables.stadiums[agc.currentStadiumIndex] == "Race 01" || StaticVariables.stadiums[agc.currentStadiumIndex] == "Race 02" || StaticVariables.stadiums[agc.currentStadiumIndex] == "Race 03" || StaticVariables.stadiums[agc.currentStadiumIndex] == "Race Speedway")) {

					agc.isRacing = true;
				} else {

					agc.isRacing = false;
				}

				if (agc.currentStadiumIndex >= 0 && (StaticVariables.stadiums[agc.currentStadiumIndex] == "Real Soccer" || StaticVariables.stadiums[agc.currentStadiumIndex] == "Real Soccer N" || StaticVariables.stadiums[agc.currentStadiumIndex] == "Real Soccer S" || StaticVariables.stadiums[agc.currentStadiumIndex] == "Real F. Snow")) {

					agc.isRealFootball = true;
				} else {

					agc.isRealFootball = false;
				}

				if (agc.currentStadiumIndex >= 0 && StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Zones") agc.isZones = true; else agc.isZones = false;

				if (agc.currentStadiumIndex >= 0 && StaticVariables.stadiums[agc.currentStadiumIndex] == "Basket Urban") agc.isBasketball = true; else agc.isBasketball = false;

				if (agc.currentStadiumIndex >= 0 && StaticVariables.stadiums[agc.currentStadiumIndex] == "Hockey") agc.isHockey = true; else agc.isHockey = false;

				if (agc.currentStadiumIndex == 84) agc.isHandball = true; else agc.isHandball = false;

				if (agc.currentStadiumIndex == 85) agc.isRoyale = true; else agc.isRoyale = false;

				if (agc.currentStadiumIndex == 86) agc.isFireStadium = true; else agc.isFireStadium = false;

				if (agc.currentStadiumIndex == 87 || agc.currentStadiumIndex == 92) agc.isRacingBall = true; else agc.isRacingBall = false;

				if (agc.currentStadiumIndex == 81) agc.isOneGoal = true; else agc.isOneGoal = false;

				if (agc.currentStadiumIndex == 82) agc.isLMS = true; else agc.isLMS = false;

				// isRanking needs this index and also a ranking game, a replay or a dedicated
				// server.
				if (agc.currentStadiumIndex == 83 && (BASManager.instance.isRanking || ReplayManager.instance.isPlaying || GlobalManager.instance.isDedicated)) { agc.isRanking = true; } else { agc.isRanking = false; }


				if (agc.currentStadiumIndex >= 0 && (StaticVariables.stadiums[agc.currentStadiumIndex] == "Classic PPong" || StaticVariables.stadiums[agc.currentStadiumIndex] == "Darts Ping Pong" || StaticVariables.stadiums[agc.currentStadiumIndex] == "Small PPong")) {

					agc.isPong = true;
				} else {

					agc.isPong = false;
				}

				// Tips are shown only when afy says this run rebuilt the stadium, so running it
				// again on the same stadium does not repeat them.
				if (agc.isRacing && afy) {

					agc.AddToChat(RuntimeServices.op_Addition(RuntimeServices.op_Addition("^4Tip #2: Use ", GlobalManager.instance.keys[4]), " to brake."), string.Empty, false, false, true);

					agc.AddToChat("^2Tip #3: Press Q to use the mirror.", string.Empty, false, false, true);
				}

				if (agc.isRanking && afy) agc.AddToChat("^7Tip #4: If you will leave a ranking game, you will lose 30 points.", string.Empty, false, false, true);

				if (agc.isRoyale && afy) {

					agc.AddToChat("^4Tip #2: Jump on the other players to eliminate them.", string.Empty, false, false, true);

					agc.AddToChat("^4Tip #3: Avoid the red ball.", string.Empty, false, false, true);
				}

				if (agc.isHandball && afy) {

					agc.AddToChat(RuntimeServices.op_Addition(RuntimeServices.op_Addition("^4Tip #2: You have ", StaticVariables.hbFaulTime), " seconds to kick the ball."), string.Empty, false, false, true);

					agc.AddToChat(RuntimeServices.op_Addition(RuntimeServices.op_Addition("^4Tip #3: Jump before the kick to have more than ", StaticVariables.hbFaulTime), " seconds."), string.Empty, false, false, true);
				}

				// Yields null and moves to state 2, so the next call runs the goal-transparency
				// step.
				return YieldDefault(2);
			}
		}
	}
}
