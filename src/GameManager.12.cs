using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

public partial class GameManager : MonoBehaviour {

	internal sealed partial class cx : Boo.Lang.GenericGenerator<object> {

		internal sealed partial class cy : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator {

			/// <summary>
			/// State 2 is reached only on the resume after the stadium setup has run. It then
			/// clears the goal transparency for both goals and finishes.
			/// </summary>
			public override bool MoveNext() {

				switch (_state) {

				case 1: return false;

				case 2:

					agc.redGoalTransparent = -1;

					agc.blueGoalTransparent = -1;

					agc.SetGoalTransparent(true, false);

					agc.SetGoalTransparent(false, false);

					YieldDefault(1);

					return false;

				}

				// Indexes in this list are not switched to while old-school mode is on and the
				// local player lacks the old-school item. Dedicated servers and replay playback
				// are exempt, and the method returns without changing anything.
				if (!GlobalManager.instance.isDedicated && !ReplayManager.instance.isPlaying && agc.oldSchoolMode && !ShopManager.instance.PlayerHasItem(-1, ShopManager.oldSchoolID) && (agb == 0 || agb == 1 || agb == 2 || agb == 3 || agb == 7 || agb == 8 || agb == 10 || agb == 15 || agb == 16 || agb == 17 || agb == 22 || agb == 25 || agb == 29 || agb == 30 || agb == 36 || agb == 40 || agb == 41 || agb == 45 || agb == 51 || agb == 52 || agb == 53 || agb == 57 || agb == 58 || agb == 60 || agb == 65 || agb == 66 || agb == 86)) {

					return false;
				}

				// afy marks a real stadium switch. It gates the chat tips further down, so they
				// appear only once per change.
				afy = false;

				// A day-time change or the tutorial forces a full rebuild even when the index is
				// the same.
				if (agb != agc.currentStadiumIndex || agc.dayTimeChanged || GlobalManager.instance.isTutorial) {

					agc.stadiumJustChanged = true;

					agc.redGoalTransparent = -1;

					agc.blueGoalTransparent = -1;

					agc.redColumnsTransparent = -1;

					agc.blueColumnsTransparent = -1;

					// Touch tracking and possession are reset so that state from the previous
					// arena cannot carry into the new one.
					agc.ChangeLastTouchIndex(-1);

					agc.prevLastTouchIndex = -1;

					agc.prevLastTouchTime = 0f;

					agc.ballCatched = false;

					agc.timeInTheField = 0;

					afy = true;

					// The previous arena object is destroyed before the new one is instantiated.
					// Otherwise two layouts would exist at once.
					if ((bool)agc.currentStadiumObject) {

						UnityEngine.Object.Destroy(agc.currentStadiumObject);

						agc.currentStadiumObject = null;
					}

					agc.currentStadiumIndex = agb;

					agc.menuGameComponent.pickedStadium = agc.currentStadiumIndex;

					agc.currentStadiumObject = (GameObject)UnityEngine.Object.Instantiate(agc.stadiumPrefabs[agc.currentStadiumIndex], Vector3.zero, Quaternion.identity);

					afz = (agc.currentStadiumObject.GetComponent("Stadium") as Stadium).stadiumType;

					// Larger arena types get a longer boost. Classic-like types add 0.2 s, Good
					// adds 0.4 s, Big adds 0.7 s, and Huge, racing and hockey add 1.7 s. Other
					// sports use a different speed base, and hockey adds 1 to it.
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

					// The cooldown ratio always uses the classic values, whatever arena type is
					// chosen.
					StaticVariables.boostDownFactor = StaticVariables.boostTimeClassic / StaticVariables.boostCooldownTimeClassic;

					agc.goalRed = (agc.currentStadiumObject.GetComponent("Stadium") as Stadium).goalRed;

					agc.goalBlue = (agc.currentStadiumObject.GetComponent("Stadium") as Stadium).goalBlue;

					agc.goalRedGoal = agc.goalRed.GetComponent<Goal>();

					agc.goalBlueGoal = agc.goalBlue.GetComponent<Goal>();

					// Nets and grass get a team texture only when that team's colours are loaded.
					// Otherwise they receive null.
					agc.SetShirtNet(!agc.teamRedShirtColorsDone ? null : StatsManager.instance.redTexture, true);

					agc.SetShirtNet(!agc.teamBlueShirtColorsDone ? null : StatsManager.instance.blueTexture, false);

					agc.SetShirtGrass(!agc.teamRedShirtColorsDone ? null : StatsManager.instance.redTexture, !agc.teamBlueShirtColorsDone ? null : StatsManager.instance.blueTexture, false);

					agc.columnRedLeft = ((agc.currentStadiumObject.GetComponent("Stadium") as Stadium).columnRedLeft as GameObject);

					agc.columnRedRight = ((agc.currentStadiumObject.GetComponent("Stadium") as Stadium).columnRedRight as GameObject);

					agc.columnBlueLeft = ((agc.currentStadiumObject.GetComponent("Stadium") as Stadium).columnBlueLeft as GameObject);

					agc.columnBlueRight = ((agc.currentStadiumObject.GetComponent("Stadium") as Stadium).columnBlueRight as GameObject);

					if ((bool)agc.goalRed) agc.goalMetalRed = ((agc.goalRed.GetComponent("Goal") as Goal).goalMetalObject as GameObject);

					if ((bool)agc.goalBlue) agc.goalMetalBlue = ((agc.goalBlue.GetComponent("Goal") as Goal).goalMetalObject as GameObject);

					agc.blocker = (agc.currentStadiumObject.GetComponent("Stadium") as Stadium).blocker;

					// The blocker starts inactive on each new arena.
					if ((bool)agc.blocker) agc.blocker.SetActiveRecursively(false);

					agc.royaleBorder = (agc.currentStadiumObject.GetComponent("Stadium") as Stadium).royaleBorder;

					AudioManager.instance.PlayAmbient(1);

					// Prediction buffers are cleared on clients so that frames recorded in the old
					// arena are not replayed into the new one.
					if (Network.isClient) {

						PredictionManager.instance.ClearFinished();

						PredictionManager.instance.ClearOneFrame();

						PredictionManager.instance.localPlayerMinusFrames = 0;
					}

				}

				if ((bool)agc.currentStadiumObject) {

					aga = null;

					aga = ((agc.currentStadiumObject.GetComponent("Stadium") as Stadium).stadiumContainer as GameObject);

					// The container rotation is reset on every call, not only on a switch.
					if ((bool)aga) aga.transform.rotation = Quaternion.identity;
				}

				agc.ChangeColumnsColor(false);

				agc.ChangeColumnsColor(true);

				// These mode flags are recomputed on every call from the stadium name or index.
				// Every flag not matched is turned off.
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

				// Index 83 sets isRanking only during a ranking match, replay playback or a
				// dedicated server. In any other context it plays as a normal match.
				if (agc.currentStadiumIndex == 83 && (BASManager.instance.isRanking || ReplayManager.instance.isPlaying || GlobalManager.instance.isDedicated)) { agc.isRanking = true; } else { agc.isRanking = false; }


				if (agc.currentStadiumIndex >= 0 && (StaticVariables.stadiums[agc.currentStadiumIndex] == "Classic PPong" || StaticVariables.stadiums[agc.currentStadiumIndex] == "Darts Ping Pong" || StaticVariables.stadiums[agc.currentStadiumIndex] == "Small PPong")) {

					agc.isPong = true;
				} else {

					agc.isPong = false;
				}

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

				// State 2 is yielded so that the goal transparency reset runs one frame later,
				// after the new arena exists.
				return YieldDefault(2);
			}
		}
	}

	[System.Serializable]

	internal sealed class cz : Boo.Lang.GenericGenerator<WWW> {

		/// <summary>
		/// These fields hold the arguments for each enumerator created by GetEnumerator.
		/// </summary>
		internal bool red;

		internal string teamShirtsCode;

		internal int forceShirtsSet;

		internal GameManager self_;

		public cz(bool red, string teamShirtsCode, int forceShirtsSet, GameManager self_) {

			this.red = red;

			this.teamShirtsCode = teamShirtsCode;

			this.forceShirtsSet = forceShirtsSet;

			this.self_ = self_;
		}

		public override System.Collections.Generic.IEnumerator<WWW> GetEnumerator() {

			return new GameManager.cz.ShirtsEnumerator(red, teamShirtsCode, forceShirtsSet, self_);
		}

		[System.Serializable]

		internal sealed class ShirtsEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {

			internal Color color1;

			internal Color color2;

			internal bool needsDownload;

			internal string texture1Url;

			internal WWW texture1Request;

			internal string texture2Url;

			internal WWW texture2Request;

			internal string nickParams;

			internal string colorsUrl;

			internal WWW colorsRequest;

			internal bool colorsLoaded;

			internal Texture2D texture;

			internal int playerIndex;

			internal GameObject heroModel;

			internal CShirtColorSet colorSet1;

			internal CShirtColorSet colorSet2;

			internal float diff1;

			internal float diff2;

			internal bool firstSet;

			internal CReplayFunc replayFunc;

			internal bool red;

			internal string teamShirtsCode;

			internal int forceShirtsSet;

			internal GameManager self_;

			public ShirtsEnumerator(bool red, string teamShirtsCode, int forceShirtsSet, GameManager self_) {

				this.red = red;

				this.teamShirtsCode = teamShirtsCode;

				this.forceShirtsSet = forceShirtsSet;

				this.self_ = self_;
			}

			public override bool MoveNext() {

				switch (_state) {

				case 1: return false;

				// Each resume yields the next request, so the three downloads (texture 1, texture
				// 2, colours) are awaited one after another. All three were started together, so
				// later waits may already be complete.
				case 2: return Yield(3, texture2Request);

				case 3: return Yield(4, colorsRequest);

				}

				// The enumerator resumes in state 4 only after all three downloads have been
				// yielded. Every other state runs the setup branch, which either returns early,
				// starts the downloads, or goes straight to applying the shirts when nothing needs
				// fetching.
				if (_state != 4) {

					// During playback, the last code is remembered even while winding. The return
					// just below then skips the work, so the shirt can still be applied once
					// seeking stops.
					if (ReplayManager.instance.isPlaying) if (red) ReplayManager.instance.lastRedShirtCode = teamShirtsCode; else ReplayManager.instance.lastBlueShirtCode = teamShirtsCode;

					if (ReplayManager.instance.isPlaying && ReplayManager.instance.isWinding) return false;

					color1 = default(Color);

					color2 = default(Color);

					needsDownload = false;

					if (red) {

						color1 = self_.teamRedShirtColor1;

						color2 = self_.teamRedShirtColor2;
					} else {

						color1 = self_.teamBlueShirtColor1;

						color2 = self_.teamBlueShirtColor2;
					}

					// No download is needed when the code is empty, or when this side already
					// holds both textures, has its colours, and has the same stored code. Any
					// mismatch triggers a fresh fetch of all three resources.
					bool shirtsReady = teamShirtsCode == string.Empty || ((!red || (bool)self_.teamRedShirtTexture1 && (bool)self_.teamRedShirtTexture2) && (red || (bool)self_.teamBlueShirtTexture1 && (bool)self_.teamBlueShirtTexture2) && (!red || self_.teamRedShirtColorsDone) && (red || self_.teamBlueShirtColorsDone) && (!red || !(self_.teamRedShirtCode != teamShirtsCode)) && (red || !(self_.teamBlueShirtCode != teamShirtsCode)));

					if (!shirtsReady) {

						needsDownload = true;

						// The two random numbers in the query string make each URL unique, so a
						// cached copy of an earlier upload under the same code is not reused.
						texture1Url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(StaticVariables.domain, "/teams_/uploads/"), teamShirtsCode), "_1.png?rnd="), UnityEngine.Random.Range(1, 100000)), "_"), UnityEngine.Random.Range(1, 100000));

						texture1Request = null;

						texture2Url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(StaticVariables.domain, "/teams_/uploads/"), teamShirtsCode), "_2.png?rnd="), UnityEngine.Random.Range(1, 100000)), "_"), UnityEngine.Random.Range(1, 100000));

						texture2Request = null;

						nickParams = string.Empty;

						nickParams = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("&nick=", StaticVariables.nick), "&nick2="), StaticVariables.ColorsToHTML(StaticVariables.nick, true));

						nickParams = RuntimeServices.op_Addition(nickParams, "&s=");

						if (ReplayManager.instance.isPlaying) nickParams = RuntimeServices.op_Addition(nickParams, "R"); else nickParams = RuntimeServices.op_Addition(nickParams, "P");

						colorsUrl = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(StaticVariables.domain, "/tools/get_colors.php?code="), teamShirtsCode), "&rnd="), UnityEngine.Random.Range(1, 100000)), "_"), UnityEngine.Random.Range(1, 100000)), nickParams);

						colorsRequest = null;

						texture1Request = new WWW(texture1Url);

						texture2Request = new WWW(texture2Url);

						colorsRequest = new WWW(colorsUrl);

						return Yield(2, texture1Request);
					}

				} else {

					if (red) self_.teamRedShirtCode = teamShirtsCode; else self_.teamBlueShirtCode = teamShirtsCode;

					// On the authority (neither a client nor replay playback), a positive result
					// for this team makes the coroutine call the negative form and then stop,
					// before any colours or textures are applied.
					if (!Network.isClient && !ReplayManager.instance.isPlaying) if (self_.DetectTeamShirtsChange(!red ? 2 : 1)) {

						self_.DetectTeamShirtsChange(!red ? -2 : -1);

						return false;
					}

					colorsLoaded = false;

					// The body is read as two six-digit hex colours separated by one character, so
					// 13 characters are the minimum. For example, "FF8000 0040C0" gives color1 =
					// (255, 128, 0)/255 and color2 = (0, 64, 192)/255. If the body is shorter or
					// the request failed, the colours stay as they were copied from the team
					// fields, and colorsLoaded stays false.
					if (string.IsNullOrEmpty(colorsRequest.error) && colorsRequest.text.Length >= 13) {

						color1.r = (self_.HexToNumber(colorsRequest.text[0]) * 16 + self_.HexToNumber(colorsRequest.text[1])) / 255f;

						color1.g = (self_.HexToNumber(colorsRequest.text[2]) * 16 + self_.HexToNumber(colorsRequest.text[3])) / 255f;

						color1.b = (self_.HexToNumber(colorsRequest.text[4]) * 16 + self_.HexToNumber(colorsRequest.text[5])) / 255f;

						color2.r = (self_.HexToNumber(colorsRequest.text[7]) * 16 + self_.HexToNumber(colorsRequest.text[8])) / 255f;

						color2.g = (self_.HexToNumber(colorsRequest.text[9]) * 16 + self_.HexToNumber(colorsRequest.text[10])) / 255f;

						color2.b = (self_.HexToNumber(colorsRequest.text[11]) * 16 + self_.HexToNumber(colorsRequest.text[12])) / 255f;

						colorsLoaded = true;
					}

					if (red) {

						// The downloaded image is copied into a fresh texture and given trilinear
						// filtering with anisotropic level 9. A failed download leaves the texture
						// null, which sends the side down the fallback path.
						if (string.IsNullOrEmpty(texture1Request.error)) {

							texture = new Texture2D(texture1Request.texture.width, texture1Request.texture.height);

							texture1Request.LoadImageIntoTexture(texture);

							texture.SetPixels(texture1Request.texture.GetPixels(0, 0, texture.width, texture.height));

							texture.Apply();

							self_.teamRedShirtTexture1 = texture;

							self_.teamRedShirtTexture1.filterMode = FilterMode.Trilinear;

							self_.teamRedShirtTexture1.anisoLevel = 9;
						} else self_.teamRedShirtTexture1 = null;

						if (string.IsNullOrEmpty(texture2Request.error)) {

							texture = new Texture2D(texture2Request.texture.width, texture2Request.texture.height);

							texture2Request.LoadImageIntoTexture(texture);

							texture.SetPixels(texture2Request.texture.GetPixels(0, 0, texture.width, texture.height));

							texture.Apply();

							self_.teamRedShirtTexture2 = texture;

							self_.teamRedShirtTexture2.filterMode = FilterMode.Trilinear;

							self_.teamRedShirtTexture2.anisoLevel = 9;
						} else self_.teamRedShirtTexture2 = null;

						// Stored colours are replaced only when the colour request gave valid hex.
						// Otherwise the previous team colours stay.
						self_.teamRedShirtColorsDone = colorsLoaded;

						if (self_.teamRedShirtColorsDone) {

							self_.teamRedShirtColor1 = color1;

							self_.teamRedShirtColor2 = color2;
						}

					} else {

						if (string.IsNullOrEmpty(texture1Request.error)) {

							texture = new Texture2D(texture1Request.texture.width, texture1Request.texture.height);

							texture1Request.LoadImageIntoTexture(texture);

							texture.SetPixels(texture1Request.texture.GetPixels(0, 0, texture.width, texture.height));

							texture.Apply();

							self_.teamBlueShirtTexture1 = texture;

							self_.teamBlueShirtTexture1.filterMode = FilterMode.Trilinear;

							self_.teamBlueShirtTexture1.anisoLevel = 9;
						} else self_.teamBlueShirtTexture1 = null;

						if (string.IsNullOrEmpty(texture2Request.error)) {

							texture = new Texture2D(texture2Request.texture.width, texture2Request.texture.height);

							texture2Request.LoadImageIntoTexture(texture);

							texture.SetPixels(texture2Request.texture.GetPixels(0, 0, texture.width, texture.height));

							texture.Apply();

							self_.teamBlueShirtTexture2 = texture;

							self_.teamBlueShirtTexture2.filterMode = FilterMode.Trilinear;

							self_.teamBlueShirtTexture2.anisoLevel = 9;
						} else self_.teamBlueShirtTexture2 = null;

						self_.teamBlueShirtColorsDone = colorsLoaded;

						if (self_.teamBlueShirtColorsDone) {

							self_.teamBlueShirtColor1 = color1;

							self_.teamBlueShirtColor2 = color2;
						}
					}
				}

				// This runs when the code is empty or when any texture or colour for this side
				// failed to load. The side then falls back to the default team material, and
				// nothing half-loaded is kept.
				if (teamShirtsCode == string.Empty || (red && (!(bool)self_.teamRedShirtTexture1 || !(bool)self_.teamRedShirtTexture2) || (!red && (!(bool)self_.teamBlueShirtTexture1 || !(bool)self_.teamBlueShirtTexture2) || (red && !self_.teamRedShirtColorsDone || !red && !self_.teamBlueShirtColorsDone)))) {

					// When the code is empty and already matches the stored empty code, the reset
					// is skipped, so repeated clears do not rewrite materials or caches.
					if (!(teamShirtsCode == string.Empty) || (red && self_.teamRedShirtCode != teamShirtsCode) || (!red && self_.teamBlueShirtCode != teamShirtsCode)) {

						if (red) {

							self_.teamRedShirtCode = string.Empty;

							self_.teamRedShirtFirstSet = true;

							self_.teamRedShirtTexture1 = null;

							self_.teamRedShirtTexture2 = null;

							self_.teamRedShirtColor1 = GameManager.instance.heroSideRedSharedMaterial.color;

							self_.teamRedShirtColor2 = GameManager.instance.heroSideRedSharedMaterial.color;

							self_.teamRedShirtColorsDone = false;

						} else {

							self_.teamBlueShirtCode = string.Empty;

							self_.teamBlueShirtFirstSet = true;

							self_.teamBlueShirtTexture1 = null;

							self_.teamBlueShirtTexture2 = null;

							self_.teamBlueShirtColor1 = GameManager.instance.heroSideBlueSharedMaterial.color;

							self_.teamBlueShirtColor2 = GameManager.instance.heroSideBlueSharedMaterial.color;

							self_.teamBlueShirtColorsDone = false;
						}

						playerIndex = 0;

						// This loop tolerates null slots in players. The needsDownload loop
						// further down does not check for null.
						while (playerIndex < self_.players.Length) {

							if (self_.players[playerIndex] != null && self_.players[playerIndex].exist && (bool)self_.players[playerIndex].@object) {

								Team playerTeam = self_.players[playerIndex].team;

								int teamIndex;

								if (red) teamIndex = 0; else teamIndex = 1;

								if ((int)playerTeam == teamIndex) {

									// With a hero model present, the team's default materials are
									// copied back into the shared materials, and the shirt colours
									// are set from them.
									heroModel = ((self_.players[playerIndex].@object.GetComponent(typeof(Hero)) as Hero).heroModelObject as GameObject);

									if ((bool)heroModel) if (red) {

										GameManager.instance.heroSideRedSharedMaterial.CopyPropertiesFromMaterial(self_.heroSideRedMaterial);

										GameManager.instance.heroTopDownRedSharedMaterial.CopyPropertiesFromMaterial(self_.heroTopDownRedMaterial);

										GameManager.instance.heroTopDownRedSharedFlagMaterial.mainTexture = self_.heroTopDownRedMaterial.mainTexture;

										GameManager.instance.teamRedShirtColor1 = GameManager.instance.heroSideRedSharedMaterial.color;

										GameManager.instance.teamRedShirtColor2 = GameManager.instance.heroSideRedSharedMaterial.color;

									} else {

										GameManager.instance.heroSideBlueSharedMaterial.CopyPropertiesFromMaterial(self_.heroSideBlueMaterial);

										GameManager.instance.heroTopDownBlueSharedMaterial.CopyPropertiesFromMaterial(self_.heroTopDownBlueMaterial);

										GameManager.instance.heroTopDownBlueSharedFlagMaterial.mainTexture = self_.heroTopDownBlueMaterial.mainTexture;

										GameManager.instance.teamBlueShirtColor1 = GameManager.instance.heroSideBlueSharedMaterial.color;

										GameManager.instance.teamBlueShirtColor2 = GameManager.instance.heroSideBlueSharedMaterial.color;
									}
								}
							}

							playerIndex++;
						}

						// The stats textures go back to the default top-down material, so nets and
						// grass are drawn without the team shirt.
						if (red) StatsManager.instance.redTexture = GameManager.instance.heroTopDownRedMaterial.mainTexture; else StatsManager.instance.blueTexture = GameManager.instance.heroTopDownBlueMaterial.mainTexture;

						StatsManager.instance.CacheTextures(true);
					}

				} else if (needsDownload) {

					colorSet1 = self_.ColorToCShirtColorSet(color1);

					colorSet2 = self_.ColorToCShirtColorSet(color2);

					diff1 = 0f;

					diff2 = 0f;

					firstSet = true;

					// A forceShirtsSet of 1 or 2 pins which colour set is used, so every client
					// matches the server's choice. Any other value picks automatically.
					if (forceShirtsSet == 1) {

						firstSet = true;

						if (red) self_.teamRedShirtFirstSet = firstSet; else self_.teamBlueShirtFirstSet = firstSet;

					} else if (forceShirtsSet == 2) {

						firstSet = false;

						if (red) self_.teamRedShirtFirstSet = firstSet; else self_.teamBlueShirtFirstSet = firstSet;

					} else if (red) {

						// The automatic pick compares both new colours with the colour the other
						// team is currently showing and keeps the set that differs more. When the
						// two differences are equal, the first set is kept.
						if (self_.teamBlueShirtFirstSet) {

							diff1 = StaticVariables.GetColorDiff(colorSet1.highColor, self_.ColorToCShirtColorSet(self_.teamBlueShirtColor1).highColor, false);

							diff2 = StaticVariables.GetColorDiff(colorSet2.highColor, self_.ColorToCShirtColorSet(self_.teamBlueShirtColor1).highColor, false);

						} else {

							diff1 = StaticVariables.GetColorDiff(colorSet1.highColor, self_.ColorToCShirtColorSet(self_.teamBlueShirtColor2).highColor, false);

							diff2 = StaticVariables.GetColorDiff(colorSet2.highColor, self_.ColorToCShirtColorSet(self_.teamBlueShirtColor2).highColor, false);
						}

						if (!(diff1 < diff2)) firstSet = true; else firstSet = false;

						self_.teamRedShirtFirstSet = firstSet;

					} else {

						if (self_.teamRedShirtFirstSet) {

							diff1 = StaticVariables.GetColorDiff(colorSet1.highColor, self_.ColorToCShirtColorSet(self_.teamRedShirtColor1).highColor, false);

							diff2 = StaticVariables.GetColorDiff(colorSet2.highColor, self_.ColorToCShirtColorSet(self_.teamRedShirtColor1).highColor, false);

						} else {

							diff1 = StaticVariables.GetColorDiff(colorSet1.highColor, self_.ColorToCShirtColorSet(self_.teamRedShirtColor2).highColor, false);

							diff2 = StaticVariables.GetColorDiff(colorSet2.highColor, self_.ColorToCShirtColorSet(self_.teamRedShirtColor2).highColor, false);
						}

						if (!(diff1 < diff2)) firstSet = true; else firstSet = false;

						self_.teamBlueShirtFirstSet = firstSet;
					}

					playerIndex = 0;

					while (playerIndex < self_.players.Length) {

						if (self_.players[playerIndex].exist && (bool)self_.players[playerIndex].@object) {

							Team playerTeam = self_.players[playerIndex].team;

							int teamIndex;

							if (red) teamIndex = 0; else teamIndex = 1;

							if ((int)playerTeam == teamIndex) {

								heroModel = ((self_.players[playerIndex].@object.GetComponent(typeof(Hero)) as Hero).heroModelObject as GameObject);

								self_.ChangeHeroShirt(heroModel, red);
							}
						}

						playerIndex++;
					}
				}

				self_.ChangeColumnsColor(red);

				// In one-goal mode the columns of both sides are recoloured.
				if (GameManager.instance.isOneGoal) self_.ChangeColumnsColor(!red);

				// Only the server sends the shirt result to the others. Clients apply whatever
				// arrives through forceShirtsSet.
				if (Network.isServer) {

					NetworkView view = NetworkManager.instance.networkView2;

					object[] args = new object[3];

					int teamArg;

					if (red) teamArg = 0; else teamArg = 1;

					args[0] = teamArg;

					args[1] = !red ? self_.teamBlueShirtCode : self_.teamRedShirtCode;

					// The chosen set is sent as 1 or 2, matching the forceShirtsSet values that
					// the receiving side accepts.
					args[2] = !firstSet ? 2 : 1;

					view.RPC("B", RPCMode.Others, args);
				}

				self_.SetShirtNet(!self_.teamRedShirtColorsDone ? null : StatsManager.instance.redTexture, true);

				self_.SetShirtNet(!self_.teamBlueShirtColorsDone ? null : StatsManager.instance.blueTexture, false);

				self_.SetShirtGrass(!self_.teamRedShirtColorsDone ? null : StatsManager.instance.redTexture, !self_.teamBlueShirtColorsDone ? null : StatsManager.instance.blueTexture, false);

				// The recorded entry holds the side and the code that ended up stored. If loading
				// failed, that stored code is empty, so replay playback resets the side.
				if (ReplayManager.instance.isRecording) {

					replayFunc = new CReplayFunc((byte)11);

					replayFunc.@params.Add(red);

					if (red) replayFunc.@params.Add(self_.teamRedShirtCode); else replayFunc.@params.Add(self_.teamBlueShirtCode);

					ReplayManager.instance.AddReplayFunc(replayFunc);
				}

				YieldDefault(1);

				return false;
			}
		}
	}
}
