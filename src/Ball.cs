/*
 * Drives a game ball: it caches its physics and render components in Awake, sets up its shadow and
 * trigger in Start, then recolors, hides or retextures it every frame and applies curve and lift
 * forces every physics step. The per-frame visuals read shared state from GameManager,
 * StatsManager and StaticVariables. FixedUpdate applies the public curveVelocity and records
 * prevVelocity before adding any force. SetEditBall applies the custom-ball settings that
 * GameManager parses, and it writes to the shared materials, so every renderer using them changes
 * too.
 */
using UnityEngine;

[System.Serializable]
public class Ball : MonoBehaviour
{
	public GameObject ballTrigger;
	public GameObject detachShadow;
	public bool resetRotationAtStart;
	public bool isFrisbee;
	public bool isHockeyPuck;
	public bool changeTriggerSize;
	public bool editBall;
	public bool editBallPreview;
	public bool handBall;
	/// <summary>
	/// Spin vector for the curve force in FixedUpdate. It decays by stopFactor each physics step
	/// and is applied only while its y component is nonzero.
	/// </summary>
	[System.NonSerialized] public Vector3 curveVelocity;
	[System.NonSerialized] public bool canJump;
	/// <summary>
	/// Velocity at the start of the latest physics step, taken before this class adds forces and
	/// also taken in preview mode.
	/// </summary>
	[System.NonSerialized] public Vector3 prevVelocity;
	/// <summary>
	/// factor scales the curve force, and stopFactor is the decay applied to curveVelocity on each
	/// physics step.
	/// </summary>
	private float factor;
	private float stopFactor;
	
	/// <summary>
	/// These are looked up once in Awake, and the other methods use them without null checks.
	/// </summary>
	private Rigidbody cacheRigidbody;
	private Collider cacheCollider;
	private Renderer cacheRenderer;
	private MeshFilter cacheMeshFilter;
	
	/// <summary>
	/// Unity applies serialized Inspector values after construction, so changeTriggerSize is only a
	/// default here. The private factor and stopFactor are not serialized and keep these values.
	/// </summary>
	public Ball()
	{
		changeTriggerSize = true;
		factor = 0.04f;
		stopFactor = 0.96f;
	}
	
	public virtual void Awake ()
	{
		cacheRigidbody = GetComponent<Rigidbody>();
		cacheCollider = GetComponent<Collider>();
		cacheRenderer = GetComponent<Renderer>();
		cacheMeshFilter = GetComponent<MeshFilter>();
	}
	
	public virtual void Start ()
	{
		// Unparenting the shadow stops it from following the ball's transform. Because it is no
		// longer a child, it is not destroyed with the ball, which is why OnDestroy removes it
		// explicitly.
		if (detachShadow) detachShadow.transform.parent = null;
		if (resetRotationAtStart) transform.rotation = Quaternion.identity;
		// The trigger radius is 0.45 in basketball and 0.2 otherwise, including when no
		// GameManager exists yet.
		if (changeTriggerSize && ballTrigger)
		{
			if (GameManager.instance && GameManager.instance.isBasketball)
				(ballTrigger.GetComponent<Collider>() as SphereCollider).radius = 0.45f;
			else
				(ballTrigger.GetComponent<Collider>() as SphereCollider).radius = 0.2f;
		}
	}
	
	public virtual void LateUpdate ()
	{
		// Preview balls skip all per-frame recoloring, hiding and retexturing.
		if (editBallPreview) return;
		
		// The color runs from white to red as the touch timer approaches hbFaulTime. With
		// hbFaulTime 10: at timer 0 green and blue both clamp to 1 (white); at 5 green is 1 and
		// blue 0.5; at 10 both are 0 (red). Only the upper bound is clamped.
		if (handBall)
		{
			var hbFaulTime = (float)StaticVariables.hbFaulTime;
			var hbTimer = (float)(StaticVariables.hbFaulTime - GameManager.instance.hbTouchTimer);
			var hbColor = new Color(0,0,0,0);
			var ratio2 = hbTimer / (hbFaulTime*0.5f);
			var ratio3 = hbTimer / hbFaulTime;
			hbColor = new Color(1,(ratio2 <= 1.0f ? ratio2 : 1.0f),(ratio3 <= 1.0f ? ratio3 : 1.0f),1);
			
			// Writing through sharedMaterials changes every renderer that uses these materials,
			// and the code needs the renderer to have at least two materials.
			cacheRenderer.sharedMaterials[0].color = hbColor;
			cacheRenderer.sharedMaterials[1].color = hbColor;
		}
		
		// This runs every LateUpdate. While racing, the ball is hidden, stops colliding and is
		// moved to y = -50 each frame. Otherwise the renderer and collider are re-enabled each
		// frame.
		if (GameManager.instance && GameManager.instance.isRacing)
		{
			cacheRenderer.enabled = false;
			cacheCollider.enabled = false;
			transform.position = new Vector3(0,-50,0);
		}
		else
		{
			cacheRenderer.enabled = true;
			cacheCollider.enabled = true;
		}
		
		if (GameManager.instance)
		{
			// The red or blue texture is assigned only when it differs from the current one, so
			// the texture and its 2×1 tiling are set once rather than every frame. This branch
			// goes through materials rather than sharedMaterials, so it edits the renderer's own
			// material instances.
			if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Home")
			{
				if (GetComponent<Renderer>().materials[0].mainTexture != StatsManager.instance.redTexture)
				{
					GetComponent<Renderer>().materials[0].mainTexture = StatsManager.instance.redTexture;
					GetComponent<Renderer>().materials[0].SetTextureScale ("_MainTex", new Vector2(2, 1));
				}
				if (GetComponent<Renderer>().materials[1].mainTexture != StatsManager.instance.redTexture)
				{
					GetComponent<Renderer>().materials[1].mainTexture = StatsManager.instance.redTexture;
					GetComponent<Renderer>().materials[1].SetTextureScale ("_MainTex", new Vector2(2, 1));
				}
			}
			if (StaticVariables.balls[GameManager.instance.currentBallIndex] == "Away")
			{
				if (GetComponent<Renderer>().materials[0].mainTexture != StatsManager.instance.blueTexture)
				{
					GetComponent<Renderer>().materials[0].mainTexture = StatsManager.instance.blueTexture;
					GetComponent<Renderer>().materials[0].SetTextureScale ("_MainTex", new Vector2(2, 1));
				}
				if (GetComponent<Renderer>().materials[1].mainTexture != StatsManager.instance.blueTexture)
				{
					GetComponent<Renderer>().materials[1].mainTexture = StatsManager.instance.blueTexture;
					GetComponent<Renderer>().materials[1].SetTextureScale ("_MainTex", new Vector2(2, 1));
				}
			}
		}
	}
	
	public virtual void FixedUpdate ()
	{
		// Taken before the preview return and before any force is added this step.
		prevVelocity = cacheRigidbody.velocity;
		if (editBallPreview) return;
		
		// Adds a force of 0.04 × (velocity × curveVelocity), which is perpendicular to both, then
		// shrinks the spin by 0.96 per step. A spin of magnitude 1 drops below the 0.01 cutoff
		// after about 113 steps and is then zeroed. That also ends this branch, because y becomes
		// 0. A spin whose y is exactly 0 is never applied.
		if (curveVelocity.y != 0)
		{
			cacheRigidbody.AddForce(factor * Vector3.Cross(cacheRigidbody.velocity, curveVelocity));
			curveVelocity *= stopFactor;
			var magni = curveVelocity.magnitude;
			if (magni < 0.01f) curveVelocity = Vector3.zero;
		}
		
		// A frisbee gets a constant upward force of 5 on every physics step. The exception is the
		// two volleyball stadiums, which are matched by name at GameManager's current stadium
		// index.
		if (isFrisbee && StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] != "Volleyball" && StaticVariables.stadiums[GameManager.instance.currentStadiumIndex] != "Volleyball Night")
			cacheRigidbody.AddForce(Vector3.up * 5.0f);
	}
	
	public virtual void OnDestroy()
	{
		// The shadow was unparented in Start, so it would outlive the ball without this call.
		if (detachShadow) Destroy(detachShadow);
	}
	
	/// <summary>
	/// Only edit and preview balls are affected. The preview ball parses the ball editor's string
	/// and the game ball parses the edit-ball string. If parsing fails, nothing changes. On
	/// success, GameManager's min/max check and tmp-to-normal copy run before the ballEditor fields
	/// are read below, so this order must be kept.
	/// </summary>
	public virtual void SetEditBall()
	{
		if (editBall || editBallPreview)
		{
			if (GameManager.instance.StringToEditBall(editBallPreview ? GameManager.instance.ballEditorBallString : GameManager.instance.editBallString))
			{
				GameManager.instance.EditBallMinMaxCheckOnTmp();
				GameManager.instance.EditBallTmpToNormal();
				
				// The mesh and the textures are swapped only when their index falls inside
				// GameManager's arrays. An out-of-range index keeps the current mesh or texture.
				if (GameManager.instance.ballEditorType >= 0 && GameManager.instance.ballEditorType < GameManager.instance.ballEditorMeshes.Length)
					cacheMeshFilter.mesh = GameManager.instance.ballEditorMeshes[GameManager.instance.ballEditorType];
				if (GameManager.instance.ballEditorTextureIndex1 >= 0 && GameManager.instance.ballEditorTextureIndex1 < GameManager.instance.ballEditorTextures.Length)
					cacheRenderer.sharedMaterials[0].mainTexture = GameManager.instance.ballEditorTextures[GameManager.instance.ballEditorTextureIndex1];
				if (GameManager.instance.ballEditorTextureIndex2 >= 0 && GameManager.instance.ballEditorTextureIndex2 < GameManager.instance.ballEditorTextures.Length)
					cacheRenderer.sharedMaterials[1].mainTexture = GameManager.instance.ballEditorTextures[GameManager.instance.ballEditorTextureIndex2];
					
				// Colors and contrast are applied every time, with no range check here.
				cacheRenderer.sharedMaterials[0].color = GameManager.instance.ballEditorColor1;
				cacheRenderer.sharedMaterials[1].color = GameManager.instance.ballEditorColor2;
				
				cacheRenderer.sharedMaterials[0].SetFloat("_Contrast", GameManager.instance.ballEditorContrast1);
				cacheRenderer.sharedMaterials[1].SetFloat("_Contrast", GameManager.instance.ballEditorContrast2);
				
				
				// Texture scale and offset are Vector2 values returned by copy, so each component
				// is set on a copy that is then written back. Material 0 takes the first scale and
				// offset pair, and material 1 takes the second.
				var a = GameManager.instance.ballEditorScale1X;
				var b = cacheRenderer.sharedMaterials[0].mainTextureScale;
				b.x = a;
				cacheRenderer.sharedMaterials[0].mainTextureScale = b;
				var e = GameManager.instance.ballEditorScale1Y;
				var f = cacheRenderer.sharedMaterials[0].mainTextureScale;
				f.y = e;
				cacheRenderer.sharedMaterials[0].mainTextureScale = f;
				var g = GameManager.instance.ballEditorScale2X;
				var h = cacheRenderer.sharedMaterials[1].mainTextureScale;
				h.x = g;
				cacheRenderer.sharedMaterials[1].mainTextureScale = h;
				var i = GameManager.instance.ballEditorScale2Y;
				var l = cacheRenderer.sharedMaterials[1].mainTextureScale;
				l.y = i;
				cacheRenderer.sharedMaterials[1].mainTextureScale = l;
				
				var r = GameManager.instance.ballEditorOffset1X;
				var v = cacheRenderer.sharedMaterials[0].mainTextureOffset;
				v.x = r;
				cacheRenderer.sharedMaterials[0].mainTextureOffset = v;
				var w = GameManager.instance.ballEditorOffset1Y;
				var x = cacheRenderer.sharedMaterials[0].mainTextureOffset;
				x.y = w;
				cacheRenderer.sharedMaterials[0].mainTextureOffset = x;
				var y = GameManager.instance.ballEditorOffset2X;
				var z = cacheRenderer.sharedMaterials[1].mainTextureOffset;
				z.x = y;
				cacheRenderer.sharedMaterials[1].mainTextureOffset = z;
				var asd = GameManager.instance.ballEditorOffset2Y;
				var asd2 = cacheRenderer.sharedMaterials[1].mainTextureOffset;
				asd2.y = asd;
				cacheRenderer.sharedMaterials[1].mainTextureOffset = asd2;
				
				// Bump-map tiling depends on the editor type. Types 0 and 1 give both materials
				// the same setting, types 2 and 3 give them opposite settings, and any other type
				// leaves the bump map unchanged.
				if (GameManager.instance.ballEditorType == 0)
				{
					cacheRenderer.sharedMaterials[0].SetTextureScale ("_BumpMap", new Vector2(0.5f, 0.5f));
					cacheRenderer.sharedMaterials[0].SetTextureOffset ("_BumpMap", new Vector2(0, 0));
					cacheRenderer.sharedMaterials[1].SetTextureScale ("_BumpMap", new Vector2(0.5f, 0.5f));
					cacheRenderer.sharedMaterials[1].SetTextureOffset ("_BumpMap", new Vector2(0, 0));
				}
				else if (GameManager.instance.ballEditorType == 1)
				{
					cacheRenderer.sharedMaterials[0].SetTextureScale ("_BumpMap", new Vector2(0.0625f, 0.125f));
					cacheRenderer.sharedMaterials[0].SetTextureOffset ("_BumpMap", new Vector2(0.5f, 0.5f));
					cacheRenderer.sharedMaterials[1].SetTextureScale ("_BumpMap", new Vector2(0.0625f, 0.125f));
					cacheRenderer.sharedMaterials[1].SetTextureOffset ("_BumpMap", new Vector2(0.5f, 0.5f));
				}
				else if (GameManager.instance.ballEditorType == 2)
				{
					cacheRenderer.sharedMaterials[0].SetTextureScale ("_BumpMap", new Vector2(0.5f, 0.5f));
					cacheRenderer.sharedMaterials[0].SetTextureOffset ("_BumpMap", new Vector2(0, 0));
					cacheRenderer.sharedMaterials[1].SetTextureScale ("_BumpMap", new Vector2(0.0625f, 0.125f));
					cacheRenderer.sharedMaterials[1].SetTextureOffset ("_BumpMap", new Vector2(0.5f, 0.5f));
				}
				else if (GameManager.instance.ballEditorType == 3)
				{
					cacheRenderer.sharedMaterials[0].SetTextureScale ("_BumpMap", new Vector2(0.0625f, 0.125f));
					cacheRenderer.sharedMaterials[0].SetTextureOffset ("_BumpMap", new Vector2(0.5f, 0.5f));
					cacheRenderer.sharedMaterials[1].SetTextureScale ("_BumpMap", new Vector2(0.5f, 0.5f));
					cacheRenderer.sharedMaterials[1].SetTextureOffset ("_BumpMap", new Vector2(0, 0));
				}
			}
		}
	}
}
