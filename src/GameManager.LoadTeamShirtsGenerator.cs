/*
 * Loads one team's shirt textures and colours as a Unity coroutine, built as a generator whose
 * GetEnumerator hands out a state-machine enumerator. The first step checks whether the team's
 * cached textures, colours and code already match the requested code. If they don't, it starts
 * three web requests (two shirt PNGs and a colour string) and yields them one after another. Once
 * all three finish, it stores the results on the GameManager. It then either resets the team to
 * its default materials when anything is missing, or picks the shirt set that contrasts with the
 * opponent and repaints each hero. Every run that isn't cut short ends by recolouring columns,
 * nets and grass, broadcasting the choice from the server and logging it to a recording replay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

public partial class GameManager : MonoBehaviour {

	[System.Serializable]

	internal sealed class LoadTeamShirtsGenerator : Boo.Lang.GenericGenerator<WWW> {

		internal bool red;

		internal string teamShirtsCode;

		internal int forceShirtsSet;

		internal GameManager self_;

		public LoadTeamShirtsGenerator(bool red, string teamShirtsCode, int forceShirtsSet, GameManager self_) {

			this.red = red;

			this.teamShirtsCode = teamShirtsCode;

			this.forceShirtsSet = forceShirtsSet;

			this.self_ = self_;
		}

		/// <summary>
		/// Returns a new enumerator each time, so two enumerations never share progress or
		/// downloaded results.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<WWW> GetEnumerator() {

			return new GameManager.LoadTeamShirtsGenerator.ShirtsEnumerator(red, teamShirtsCode, forceShirtsSet, self_);
		}

		/// <summary>
		/// Keeps all working values as fields instead of locals so they survive between MoveNext
		/// calls across yields.
		/// </summary>
		[System.Serializable]

		internal sealed class ShirtsEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {

			/// <summary>
			/// Working colours are seeded from the team's current colours, so an error or short
			/// colour reply leaves them unchanged; parsing sets only r, g and b, never alpha.
			/// </summary>
			internal Color color1;

			internal Color color2;

			/// <summary>
			/// True only when this run started downloads; the contrast and reshirt step near the
			/// end runs only then.
			/// </summary>
			internal bool needsDownload;

			internal string texture1Url;

			internal WWW texture1Request;

			internal string texture2Url;

			internal WWW texture2Request;

			internal string nickParams;

			internal string colorsUrl;

			internal WWW colorsRequest;

			internal bool colorsLoaded;

			/// <summary>
			/// Scratch texture reused for both shirt images.
			/// </summary>
			internal Texture2D texture;

			internal int playerIndex;

			internal GameObject heroModel;

			internal CShirtColorSet colorSet1;

			internal CShirtColorSet colorSet2;

			/// <summary>
			/// Results of GetColorDiff for each candidate set's high colour against the opponent's
			/// active colour, used to choose between set one and two.
			/// </summary>
			internal float diff1;

			internal float diff2;

			/// <summary>
			/// True selects the first colour set; it is mirrored into teamRedShirtFirstSet or
			/// teamBlueShirtFirstSet.
			/// </summary>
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

			/// <summary>
			/// State 0 runs the check and starts the downloads, yielding texture1Request into state
			/// 2. States 2 and 3 yield the second texture and the colour request in turn, and state
			/// 4 processes the results. State 1 marks completion, so a further call returns false.
			/// </summary>
			public override bool MoveNext() {

				switch (_state) {

				case 1: return false;

				case 2: return Yield(3, texture2Request);

				case 3: return Yield(4, colorsRequest);

				}

				// Any state other than 4 here is the first step, since states 1, 2 and 3 were
				// handled above.
				if (_state != 4) {

					// During replay playback the requested code is recorded per team, before any
					// early exit.
					if (ReplayManager.instance.isPlaying) if (red) ReplayManager.instance.lastRedShirtCode = teamShirtsCode; else ReplayManager.instance.lastBlueShirtCode = teamShirtsCode;

					// While the replay is winding, nothing is loaded or applied.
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

					// Ready when the code is empty, or when the team already has both textures,
					// finished colours and the same stored code. For example, red with both
					// textures, colours done and teamRedShirtCode equal to the request skips all
					// downloads and only reapplies columns, nets, grass and the broadcast.
					bool shirtsReady = teamShirtsCode == string.Empty || ((!red || (bool)self_.teamRedShirtTexture1 && (bool)self_.teamRedShirtTexture2) && (red || (bool)self_.teamBlueShirtTexture1 && (bool)self_.teamBlueShirtTexture2) && (!red || self_.teamRedShirtColorsDone) && (red || self_.teamBlueShirtColorsDone) && (!red || !(self_.teamRedShirtCode != teamShirtsCode)) && (red || !(self_.teamBlueShirtCode != teamShirtsCode)));

					if (!shirtsReady) {

						needsDownload = true;

						// The rnd query of two random numbers in 1..99999 makes each request URL
						// differ between runs.
						texture1Url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(StaticVariables.domain, "/teams_/uploads/"), teamShirtsCode), "_1.png?rnd="), UnityEngine.Random.Range(1, 100000)), "_"), UnityEngine.Random.Range(1, 100000));

						texture1Request = null;

						texture2Url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(StaticVariables.domain, "/teams_/uploads/"), teamShirtsCode), "_2.png?rnd="), UnityEngine.Random.Range(1, 100000)), "_"), UnityEngine.Random.Range(1, 100000));

						texture2Request = null;

						nickParams = string.Empty;

						// Extra parameters for the colour request: the player's nick, its
						// ColorsToHTML form, and s=R during replay playback or P otherwise.
						nickParams = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("&nick=", StaticVariables.nick), "&nick2="), StaticVariables.ColorsToHTML(StaticVariables.nick, true));

						nickParams = RuntimeServices.op_Addition(nickParams, "&s=");

						if (ReplayManager.instance.isPlaying) nickParams = RuntimeServices.op_Addition(nickParams, "R"); else nickParams = RuntimeServices.op_Addition(nickParams, "P");

						colorsUrl = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(StaticVariables.domain, "/tools/get_colors.php?code="), teamShirtsCode), "&rnd="), UnityEngine.Random.Range(1, 100000)), "_"), UnityEngine.Random.Range(1, 100000)), nickParams);

						colorsRequest = null;

						// All three requests start together; the yields that follow just wait for
						// each in turn.
						texture1Request = new WWW(texture1Url);

						texture2Request = new WWW(texture2Url);

						colorsRequest = new WWW(colorsUrl);

						// Hands texture1Request to the coroutine runner and sets state 2, so the
						// next MoveNext waits on texture2Request.
						return Yield(2, texture1Request);
					}

				} else {

					// State 4, reached after all three requests finish. Storing the code first
					// means the reset check below compares against the requested code.
					if (red) self_.teamRedShirtCode = teamShirtsCode; else self_.teamBlueShirtCode = teamShirtsCode;

					// When this peer is not a network client and no replay is playing,
					// DetectTeamShirtsChange with 1 (red) or 2 (blue) can cancel the run. It is
					// then called with the negated value, and none of the downloaded data is
					// applied.
					if (!Network.isClient && !ReplayManager.instance.isPlaying) if (self_.DetectTeamShirtsChange(!red ? 2 : 1)) {

						self_.DetectTeamShirtsChange(!red ? -2 : -1);

						return false;
					}

					colorsLoaded = false;

					// The reply needs two six-digit hex colours with any character at index 6,
					// which is skipped, so at least 13 characters. For example, "FF8000 0000FF"
					// gives color1 = (1, 128/255 ≈ 0.502, 0) and color2 = (0, 0, 1). An error or
					// shorter text leaves colorsLoaded false.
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

						if (string.IsNullOrEmpty(texture1Request.error)) {

							// The image is loaded into a texture sized from the response, its
							// pixels are copied in again, and it is applied before replacing the
							// team texture. A failed request clears that texture instead, which
							// sends the team into the reset below.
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

						// Colours are overwritten only when parsed. Otherwise the old colours stay
						// but ColorsDone turns false, which also triggers the reset below.
						self_.teamRedShirtColorsDone = colorsLoaded;

						if (self_.teamRedShirtColorsDone) {

							self_.teamRedShirtColor1 = color1;

							self_.teamRedShirtColor2 = color2;
						}

					} else {

						// Same steps as the red branch, writing the blue fields.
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

				// Reset path: the code is empty, a texture is missing, or the colours aren't done.
				if (teamShirtsCode == string.Empty || (red && (!(bool)self_.teamRedShirtTexture1 || !(bool)self_.teamRedShirtTexture2) || (!red && (!(bool)self_.teamBlueShirtTexture1 || !(bool)self_.teamBlueShirtTexture2) || (red && !self_.teamRedShirtColorsDone || !red && !self_.teamBlueShirtColorsDone)))) {

					// With an empty code, the reset happens only while a code is still stored, so
					// repeated empty requests do nothing here. Any non-empty code that reaches
					// this point always resets.
					if (!(teamShirtsCode == string.Empty) || (red && self_.teamRedShirtCode != teamShirtsCode) || (!red && self_.teamBlueShirtCode != teamShirtsCode)) {

						if (red) {

							self_.teamRedShirtCode = string.Empty;

							self_.teamRedShirtFirstSet = true;

							self_.teamRedShirtTexture1 = null;

							self_.teamRedShirtTexture2 = null;

							// Both colours fall back to the shared side material's current colour,
							// before the loop below copies the default material into it.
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

						// Team 0 is red and 1 is blue. For each live player of this team with a
						// hero model, the shared side, top-down and flag materials are copied from
						// the team's own materials, and both colours are set from the restored
						// side colour. The copy is identical for every such player, so one match
						// is enough, and none leaves the shared materials as they were.
						playerIndex = 0;

						while (playerIndex < self_.players.Length) {

							if (self_.players[playerIndex] != null && self_.players[playerIndex].exist && (bool)self_.players[playerIndex].@object) {

								Team playerTeam = self_.players[playerIndex].team;

								int teamIndex;

								if (red) teamIndex = 0; else teamIndex = 1;

								if ((int)playerTeam == teamIndex) {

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

						// StatsManager gets the team's top-down texture and rebuilds its cache.
						if (red) StatsManager.instance.redTexture = GameManager.instance.heroTopDownRedMaterial.mainTexture; else StatsManager.instance.blueTexture = GameManager.instance.heroTopDownBlueMaterial.mainTexture;

						StatsManager.instance.CacheTextures(true);
					}

				} else if (needsDownload) {

					// Success path: all downloads gave textures and colours.
					colorSet1 = self_.ColorToCShirtColorSet(color1);

					colorSet2 = self_.ColorToCShirtColorSet(color2);

					diff1 = 0f;

					diff2 = 0f;

					firstSet = true;

					// forceShirtsSet 1 or 2 fixes the set; any other value lets the comparison
					// decide.
					if (forceShirtsSet == 1) {

						firstSet = true;

						if (red) self_.teamRedShirtFirstSet = firstSet; else self_.teamBlueShirtFirstSet = firstSet;

					} else if (forceShirtsSet == 2) {

						firstSet = false;

						if (red) self_.teamRedShirtFirstSet = firstSet; else self_.teamBlueShirtFirstSet = firstSet;

					} else if (red) {

						// The opponent's active colour is its Color1 when its first set is chosen,
						// else its Color2. diff1 not below diff2 picks the first set, so a tie
						// goes to set one. For example, diff1 0.2 and diff2 0.7 choose the second
						// set.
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

						// Blue mirrors this against the red team's active colour.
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

					// Every live player of this team has its hero model reshirted through
					// ChangeHeroShirt.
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

				// Reached on every path except the early exits. Goal columns take this team's
				// colour, and in a one-goal game the other side's columns are refreshed too.
				self_.ChangeColumnsColor(red);

				if (GameManager.instance.isOneGoal) self_.ChangeColumnsColor(!red);

				// The server sends RPC B to the other peers with the team (0 red, 1 blue), the
				// stored code and the chosen set. The set uses the same 1 (first) and 2 (second)
				// values as forceShirtsSet.
				if (Network.isServer) {

					NetworkView view = NetworkManager.instance.networkView2;

					object[] args = new object[3];

					int teamArg;

					if (red) teamArg = 0; else teamArg = 1;

					args[0] = teamArg;

					args[1] = !red ? self_.teamBlueShirtCode : self_.teamRedShirtCode;

					args[2] = !(red ? self_.teamRedShirtFirstSet : self_.teamBlueShirtFirstSet) ? 2 : 1;

					view.RPC("B", RPCMode.Others, args);
				}

				// Nets and grass use the StatsManager textures only for teams whose colours are
				// done; otherwise they get null.
				self_.SetShirtNet(!self_.teamRedShirtColorsDone ? null : StatsManager.instance.redTexture, true);

				self_.SetShirtNet(!self_.teamBlueShirtColorsDone ? null : StatsManager.instance.blueTexture, false);

				self_.SetShirtGrass(!self_.teamRedShirtColorsDone ? null : StatsManager.instance.redTexture, !self_.teamBlueShirtColorsDone ? null : StatsManager.instance.blueTexture, false);

				// A recording replay logs function 11 with the team flag and its stored code,
				// which is empty after a reset.
				if (ReplayManager.instance.isRecording) {

					replayFunc = new CReplayFunc((byte)11);

					replayFunc.@params.Add(red);

					if (red) replayFunc.@params.Add(self_.teamRedShirtCode); else replayFunc.@params.Add(self_.teamBlueShirtCode);

					ReplayManager.instance.AddReplayFunc(replayFunc);
				}

				// Sets state 1 so any later MoveNext ends at once; returning false ends this
				// enumeration.
				YieldDefault(1);

				return false;
			}
		}
	}
}
