/// <summary>
/// Builds and configures a stadium. Awake instantiates each entry of objects as a child with its
/// stored local transform, skips entries marked for dedicated servers, and wires goal nets and
/// basket parts to the red or blue side. Start, which OnEnable also calls, applies gravity, fog and
/// the day or night skybox choice, publishes the stadium type and line visuals to GameManager,
/// copies the fog settings into ShopManager, and clears terrain lightmap indices. Preview stadiums
/// change only gravity and terrain lightmaps.
/// </summary>
[System.Serializable]
public class Stadium : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject goalRed;
	
	public UnityEngine.GameObject goalBlue;
	
	public UnityEngine.GameObject blocker;
	
	public UnityEngine.GameObject columnRedLeft;
	
	public UnityEngine.GameObject columnRedRight;
	
	public UnityEngine.GameObject columnBlueLeft;
	
	public UnityEngine.GameObject columnBlueRight;
	
	public UnityEngine.GameObject royaleBorder;
	
	public UnityEngine.GameObject stadiumContainer;
	
	public float gravity;
	
	public UnityEngine.Material skyBoxMaterial;
	
	public bool enableFog;
	
	public float fogDensity;
	
	public UnityEngine.Color fogColor;
	
	/// <summary>
	/// Spawn list read by Awake, where entries with a null gameObject are skipped.
	/// </summary>
	public CObjectInfo[] objects;
	
	public bool isPreview;
	
	public StadiumType stadiumType;
	
	public UnityEngine.Texture linesTexture;
	
	public UnityEngine.Renderer linesRenderer;
	
	/// <summary>
	/// When set, the red goal also becomes goalBlue, but only when a GoalRed entry is processed.
	/// </summary>
	public bool oneGoalStadium;
	
	/// <summary>
	/// These defaults apply only until Unity deserialises inspector values over them.
	/// </summary>
	public Stadium ()
	{
		gravity = -9.81f;
		fogDensity = 0.005f;
		fogColor = new UnityEngine.Color (1f, 1f, 1f, 1f);
		stadiumType = StadiumType.Unknown;
	}
	
	public virtual void Awake ()
	{
		UnityEngine.GameObject gameObject = default(UnityEngine.GameObject);
		// On a dedicated server, entries flagged ignoreOnDedics are skipped entirely.
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length (objects); i++)
			if (objects[i].gameObject)
				if (!GlobalManager.instance.isDedicated || !objects[i].ignoreOnDedics) {
					// TerrainObject entries are not instantiated on dedicated servers, although
					// the type checks below still run for them.
					if (objects[i].type != ObjectType.TerrainObject || !GlobalManager.instance.isDedicated) {
						gameObject = UnityEngine.Object.Instantiate (objects[i].gameObject, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
						gameObject.transform.parent = transform;
						gameObject.transform.localPosition = objects[i].position;
						gameObject.transform.localEulerAngles = objects[i].rotation;
						gameObject.transform.localScale = objects[i].scale;
					}

					int j;
					if (objects[i].type == ObjectType.GoalRed) {
						goalRed = gameObject;
						j = 0;
						for (; j < UnityScript.Lang.Extensions.get_length (((Goal)(object)gameObject.GetComponent (typeof(Goal))).goalNetObjects); j++) {
							((RealStadiumGoalNet)(object)((Goal)(object)gameObject.GetComponent (typeof(Goal))).goalNetObjects[j].GetComponent (typeof(RealStadiumGoalNet))).goalRed = true;
							// Only the first net of each goal gets doGoalMetal, and every other
							// net has it cleared.
							if (j == 0)
								((RealStadiumGoalNet)(object)((Goal)(object)gameObject.GetComponent (typeof(Goal))).goalNetObjects[j].GetComponent (typeof(RealStadiumGoalNet))).doGoalMetal = true;
							else
								((RealStadiumGoalNet)(object)((Goal)(object)gameObject.GetComponent (typeof(Goal))).goalNetObjects[j].GetComponent (typeof(RealStadiumGoalNet))).doGoalMetal = false;
						}
						if (oneGoalStadium)
							goalBlue = goalRed;
					} else if (objects[i].type == ObjectType.GoalBlue) {
						goalBlue = gameObject;
						j = 0;
						for (; j < UnityScript.Lang.Extensions.get_length (((Goal)(object)gameObject.GetComponent (typeof(Goal))).goalNetObjects); j++) {
							((RealStadiumGoalNet)(object)((Goal)(object)gameObject.GetComponent (typeof(Goal))).goalNetObjects[j].GetComponent (typeof(RealStadiumGoalNet))).goalRed = false;
							if (j == 0)
								((RealStadiumGoalNet)(object)((Goal)(object)gameObject.GetComponent (typeof(Goal))).goalNetObjects[j].GetComponent (typeof(RealStadiumGoalNet))).doGoalMetal = true;
							else
								((RealStadiumGoalNet)(object)((Goal)(object)gameObject.GetComponent (typeof(Goal))).goalNetObjects[j].GetComponent (typeof(RealStadiumGoalNet))).doGoalMetal = false;
						}
					} else if (objects[i].type == ObjectType.BasketRed) {
						// Red basket score checkers are marked red, and their zCircleCenter is
						// made non-positive. For example, 2.5 becomes -2.5, while -1 and 0 are
						// left as they are.
						j = 0;
						for (; j < UnityScript.Lang.Extensions.get_length (((Basket)(object)gameObject.GetComponent (typeof(Basket))).scoreCheckerObjects); j++) {
							((BasketScoreChecker)(object)((Basket)(object)gameObject.GetComponent (typeof(Basket))).scoreCheckerObjects[j].GetComponent (typeof(BasketScoreChecker))).isRed = true;
							if (!(((BasketScoreChecker)(object)((Basket)(object)gameObject.GetComponent (typeof(Basket))).scoreCheckerObjects[j].GetComponent (typeof(BasketScoreChecker))).zCircleCenter <= 0))
								((BasketScoreChecker)(object)((Basket)(object)gameObject.GetComponent (typeof(Basket))).scoreCheckerObjects[j].GetComponent (typeof(BasketScoreChecker))).zCircleCenter = ((BasketScoreChecker)(object)((Basket)(object)gameObject.GetComponent (typeof(Basket))).scoreCheckerObjects[j].GetComponent (typeof(BasketScoreChecker))).zCircleCenter * -1;
						}
						((BasketProtector)(object)((Basket)(object)gameObject.GetComponent (typeof(Basket))).basketTableObject.GetComponent (typeof(BasketProtector))).isRed = true;
						((BasketProtector)(object)((Basket)(object)gameObject.GetComponent (typeof(Basket))).basketProtectorObject.GetComponent (typeof(BasketProtector))).isRed = true;
					} else if (objects[i].type == ObjectType.BasketBlue) {
						// Blue score checkers only have isRed cleared, and their zCircleCenter
						// keeps its prefab value.
						j = 0;
						for (; j < UnityScript.Lang.Extensions.get_length (((Basket)(object)gameObject.GetComponent (typeof(Basket))).scoreCheckerObjects); j++)
							((BasketScoreChecker)(object)((Basket)(object)gameObject.GetComponent (typeof(Basket))).scoreCheckerObjects[j].GetComponent (typeof(BasketScoreChecker))).isRed = false;
						((BasketProtector)(object)((Basket)(object)gameObject.GetComponent (typeof(Basket))).basketTableObject.GetComponent (typeof(BasketProtector))).isRed = false;
						((BasketProtector)(object)((Basket)(object)gameObject.GetComponent (typeof(Basket))).basketProtectorObject.GetComponent (typeof(BasketProtector))).isRed = false;
					}
				}
	}
	
	public virtual void Start ()
	{
		if ((bool)GameManager.instance && !isPreview) {
			// A night or day setting swaps in GameManager's skybox and turns fog off. Any other
			// dayTime keeps the stadium's own skybox and fog.
			if (GameManager.instance.dayTime == DayTime.Night) {
				skyBoxMaterial = GameManager.instance.nightSkyBox;
				enableFog = false;
			} else if (GameManager.instance.dayTime == DayTime.Day) {
				skyBoxMaterial = GameManager.instance.daySkyBox;
				enableFog = false;
			}
			GameManager.instance.currentStadiumType = stadiumType;
			GameManager.instance.linesTexture = linesTexture;
			GameManager.instance.linesRenderer = linesRenderer;
		}
		// Gravity is global and is set even for previews, so the last stadium whose Start runs
		// determines it.
		UnityEngine.Physics.gravity = new UnityEngine.Vector3 (0, gravity, 0);
		if (!isPreview) {
			UnityEngine.RenderSettings.fog = enableFog;
			UnityEngine.RenderSettings.fogDensity = fogDensity;
			UnityEngine.RenderSettings.fogColor = fogColor;
			UnityEngine.RenderSettings.fogMode = UnityEngine.FogMode.Exponential;
		}
		// Records the applied fog settings in ShopManager's prevEnableFog, prevFogDensity and
		// prevFogColor fields.
		if ((bool)ShopManager.instance && !isPreview) {
			ShopManager.instance.prevEnableFog = enableFog;
			ShopManager.instance.prevFogDensity = fogDensity;
			ShopManager.instance.prevFogColor = fogColor;
		}
		UnityEngine.Transform child;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator (transform);
		while (enumerator.MoveNext ()) {
			object obj = enumerator.Current;
			if (!(obj is UnityEngine.Transform))
				obj = Boo.Lang.Runtime.RuntimeServices.Coerce (obj, typeof(UnityEngine.Transform));
			child = (UnityEngine.Transform)obj;
			// Only direct children of the stadium are checked. A lightmapIndex of -1 means the
			// terrain uses no lightmap.
			if ((bool)child.GetComponent<UnityEngine.Terrain> ()) {
				child.GetComponent<UnityEngine.Terrain> ().lightmapIndex = -1;
				UnityScript.Lang.UnityRuntimeServices.Update (enumerator, child);
			}
		}
	}
	
	/// <summary>
	/// Reapplies all scene settings each time the stadium is enabled. Unity calls OnEnable before
	/// Start, so on the first activation this body runs twice.
	/// </summary>
	public virtual void OnEnable ()
	{
		Start ();
	}
}
