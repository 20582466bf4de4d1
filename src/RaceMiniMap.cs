/*
 * Draws a rotating race minimap centred on the local racer, or on the followed player when the
 * local player is not on Red or Blue. OnGUI acts only on Repaint events. It shows this object's
 * renderer, picks the map texture from the stadium name, and places the quad before the camera at
 * a screen point offset by the tracked player's x and z. Other racers become red or blue dots and
 * the tracked player a green dot at a fixed centre. Dots and quad are both rotated about that
 * centre by the tracked player's yaw, with transformTmp as a scratch transform.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class RaceMiniMap : MonoBehaviour
{
	public Texture greenDot;
	public Texture redDot;
	public Texture blueDot;
	
	/// <summary>
	/// Indexed 0 to 3 by the four race stadium names, so at least four textures are needed.
	/// </summary>
	public Texture[] maps;
	/// <summary>
	/// Added to the fixed 150, 200 screen anchor so the map image lines up under the centre dot.
	/// </summary>
	private UnityEngine.Vector2 mapsOffset;
	/// <summary>
	/// Must be assigned; it is overwritten for each dot only to borrow Transform.RotateAround.
	/// </summary>
	public Transform transformTmp;
	
	private int currentMapIndex;
	/// <summary>
	/// Depth past the camera's near plane for map and dots: 0.1 when tracking the local player, 0.2
	/// for a followed one.
	/// </summary>
	private float nearAdd;
	
	public RaceMiniMap()
	{
		mapsOffset = new UnityEngine.Vector2((float)(-11), 7);
	}
	
	private Renderer rendererCache;
	
	public virtual void Awake()
	{
		rendererCache = this.GetComponent<Renderer>();
	}
	
	public virtual void OnDisable()
	{
		// Hides the map quad whenever this component is disabled.
		rendererCache.enabled = false;
	}
	
	public virtual void OnGUI()
	{
		if ((bool)GameManager.instance && GameManager.instance.isRacing)
		{
			// OnGUI can run several times per frame; acting only on Repaint places and draws
			// everything once.
			if (RuntimeServices.EqualityOperator(UnityEngine.Event.current.type, EventType.Repaint))
			{
				CPlayer localPlayerOrWhoFollow;
				localPlayerOrWhoFollow = null;
				if (GameManager.instance.localPlayer != null && (GameManager.instance.localPlayer.team == Team.Red || GameManager.instance.localPlayer.team == Team.Blue))
				{
					localPlayerOrWhoFollow = GameManager.instance.localPlayer;
					nearAdd = 0.1f;
				}
				else if (GameManager.instance.followPlayer && GameManager.instance.followNumber >= 0)
				{
					localPlayerOrWhoFollow = GameManager.instance.players[GameManager.instance.followNumber];
					nearAdd = 0.2f;
				}
				if ((localPlayerOrWhoFollow != null) && localPlayerOrWhoFollow.exist && localPlayerOrWhoFollow.@object && (localPlayerOrWhoFollow.team == Team.Red || localPlayerOrWhoFollow.team == Team.Blue))
				{
					rendererCache.enabled = true;
					if (UnityEngine.Camera.main)
					{
						// A stadium name that matches none of the four leaves currentMapIndex at
						// its previous value, 0 at start.
						if (GameManager.instance.currentStadiumIndex >= 0)
							if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Race 01")
								currentMapIndex = 0;
							else
								if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Race 02")
									currentMapIndex = 1;
								else
									if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Race 03")
										currentMapIndex = 2;
									else
										if (StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] == "Race Speedway")
											currentMapIndex = 3;
						rendererCache.sharedMaterial.mainTexture = maps[currentMapIndex];
						float scale;
						// World units become reference pixels of a 600-pixel-high screen, then
						// scale by Screen.height/600; at 1200 pixels high the factor is 2 and the
						// centre lands at 300, 400.
						scale = 0.72f;
						UnityEngine.Vector3 pos;
						// The map centre moves opposite to the player's x and z, so the player's
						// spot on the image stays under the centre dot.
						pos = UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3((float)((150 + mapsOffset.x - localPlayerOrWhoFollow.@object.transform.position.x * scale) * (UnityEngine.Screen.height / (float)600)), (float)((200 + mapsOffset.y - localPlayerOrWhoFollow.@object.transform.position.z * scale) * (UnityEngine.Screen.height / (float)600)), UnityEngine.Camera.main.nearClipPlane + nearAdd));
						UnityEngine.Vector2 center;
						center = new UnityEngine.Vector2((float)(150 * (UnityEngine.Screen.height / (float)600)), (float)(200 * (UnityEngine.Screen.height / (float)600)));
						UnityEngine.Vector3 centerPos;
						centerPos = UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3((float)(center.x), (float)(center.y), UnityEngine.Camera.main.nearClipPlane + nearAdd));
						for (int i = 0;i < System.Linq.Enumerable.Count(System.Linq.Enumerable.Cast<object>(GameManager.instance.players)); i++)
						{
							CPlayer otherPlayer = GameManager.instance.players[i];
							// The tracked player is skipped here because it is drawn as the green
							// centre dot.
							if (otherPlayer != null && !RuntimeServices.EqualityOperator(otherPlayer, localPlayerOrWhoFollow) && otherPlayer.exist && otherPlayer.@object)
								if (otherPlayer.team == Team.Red || otherPlayer.team == Team.Blue)
								{
									UnityEngine.Vector3 newPos;
									// Example at 600 pixels high: a racer 10 units further in x
									// than the tracked player sits at 150 + 10 * 0.72 = 157.2.
									newPos = new UnityEngine.Vector3((float)((150 - (localPlayerOrWhoFollow.@object.transform.position.x - otherPlayer.@object.transform.position.x) * scale) * (UnityEngine.Screen.height / (float)600)), (float)((200 - (localPlayerOrWhoFollow.@object.transform.position.z - otherPlayer.@object.transform.position.z) * scale) * (UnityEngine.Screen.height / (float)600)), UnityEngine.Camera.main.nearClipPlane + nearAdd);
									transformTmp.localRotation = UnityEngine.Quaternion.identity;
									transformTmp.position = UnityEngine.Camera.main.ScreenToWorldPoint(newPos);
									// Same centre, axis and yaw as the quad's rotation at the end,
									// so dots stay aligned with the map image.
									transformTmp.RotateAround(centerPos, UnityEngine.Camera.main.transform.forward, localPlayerOrWhoFollow.@object.transform.eulerAngles.y);
									// WorldToScreenPoint counts y from the bottom while GUI rects
									// count from the top, hence Screen.height minus y; each dot is
									// 16 scaled pixels, shifted 7 left and up.
									newPos = UnityEngine.Camera.main.WorldToScreenPoint(transformTmp.position);
									if (otherPlayer.team == Team.Red)
										UnityEngine.GUI.DrawTexture(new UnityEngine.Rect((float)(newPos.x - 7 * (UnityEngine.Screen.height / (float)600)), (float)(UnityEngine.Screen.height - (newPos.y + 7 * (UnityEngine.Screen.height / (float)600))), (float)(16 * (UnityEngine.Screen.height / (float)600)), (float)(16 * (UnityEngine.Screen.height / (float)600))), redDot);
									else
										UnityEngine.GUI.DrawTexture(new UnityEngine.Rect((float)(newPos.x - 7 * (UnityEngine.Screen.height / (float)600)), (float)(UnityEngine.Screen.height - (newPos.y + 7 * (UnityEngine.Screen.height / (float)600))), (float)(16 * (UnityEngine.Screen.height / (float)600)), (float)(16 * (UnityEngine.Screen.height / (float)600))), blueDot);
								}
						}
						UnityEngine.GUI.DrawTexture(new UnityEngine.Rect((float)(center.x - 7 * (UnityEngine.Screen.height / (float)600)), (float)(UnityEngine.Screen.height - (center.y + 7 * (UnityEngine.Screen.height / (float)600))), (float)(16 * (UnityEngine.Screen.height / (float)600)), (float)(16 * (UnityEngine.Screen.height / (float)600))), greenDot);
						this.transform.position = pos;
						this.transform.localScale = new UnityEngine.Vector3(0.1f, 0.1f, 1f);
						float scaleMul;
						scaleMul = 0.002f;
						// Field-of-view compensation: at 60 the x scale stays 0.1; at 110 scaleMul
						// is 0.0028 and the x scale becomes 0.1 + 50 * 0.0028 = 0.24.
						scaleMul *= 1f + (UnityEngine.Camera.main.fieldOfView - 60f) / 50f * 0.4f;
						this.transform.localScale = new UnityEngine.Vector3((this.transform.localScale.x + (float)((UnityEngine.Camera.main.fieldOfView - 60) * scaleMul)), this.transform.localScale.y, this.transform.localScale.z);
						// Copies x into y so the quad stays square.
						this.transform.localScale = new UnityEngine.Vector3(this.transform.localScale.x, this.transform.localScale.x, this.transform.localScale.z);
						this.transform.localRotation = UnityEngine.Quaternion.identity;
						// Yaw 180 turns the quad round before the player-yaw rotation below,
						// matching the dots' orientation.
						this.transform.localEulerAngles = new UnityEngine.Vector3(this.transform.localEulerAngles.x, 180, this.transform.localEulerAngles.z);
						this.transform.RotateAround(centerPos, UnityEngine.Camera.main.transform.forward, localPlayerOrWhoFollow.@object.transform.eulerAngles.y);
					}
				}
				else
					rendererCache.enabled = false;
			}
		}
		else
			rendererCache.enabled = false;
	}
	
	public virtual void Main()
	{
	}
}
