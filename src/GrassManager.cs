/*
 * Feeds grass and goal-net shaders every frame, and also offers grid helpers and a mesh combine
 * for the grass field. Update sorts player and ball indexes by squared distance to the main
 * camera. It packs the positions of the valid ones nearest-first into fixed-size Vector4 arrays,
 * and pushes them, together with goal vibration values, into the shared materials of firstRenderer
 * and both goals' nets. The field is a grid of 5-unit cells starting at (startX, startZ) and laid
 * out row by row along z; GetInstanceIndex and GetComponentPosition convert between positions and
 * cell indexes, and GrassParent uses the latter to place its renderers. Awake keeps a single
 * instance in the static field.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

[Serializable]
public class GrassManager : MonoBehaviour
{
    public GameObject quadPrefab;

    public Mesh quadMeshBase;
    public Material quadMeshMaterialBase;
    public GameObject[] grassParents;
    public Renderer firstRenderer;
    public GameObject[] grassLittleObjects;
    public GameObject[] grassCombinedObjects;
    public GameObject grassCombinedPrefab;

    public bool combineNow;

    /// <summary>
    /// Culling radius read by GrassParent; it is compared squared, so the default 20 becomes 400.
    /// </summary>
    public float cameraVisibleDistance = 20;

    private float meshSize = 5f;
    /// <summary>
    /// startX is -37.5 and startZ is -50, so the grid spans x from -37.5 to 37.5 and z from -50 to
    /// 50.
    /// </summary>
    private float startX = -22.5f - 5f * 3;
    private float startZ = -35.0f - 5f * 3;
    private int tabWidth;
    private int tabHeight;
    private int densityFactor = 6;
    private int littleGrassAngles = 3;
    private int grassLittleCount;

    /// <summary>
    /// Refilled by the sorts on every Update; -1 marks a slot with no valid player or ball.
    /// </summary>
    private int[] playerIndexesCameraDistance;
    private int[] ballIndexesCameraDistance;
    /// <summary>
    /// One slot per possible player or ball; valid positions are packed at the front, and the
    /// remaining slots hold (-100,-100,-100) with w set to 0 by the Vector3 conversion.
    /// </summary>
    private Vector4[] _PlayersShadowInfo;
    private Vector4[] _BallsShadowInfo;

    [NonSerialized]
    public static GrassManager instance;

    /// <summary>
    /// Shell sort gap table, rewritten at the start of each sort.
    /// </summary>
    private int[] incs = new int[16];


    public GrassManager ()
    {
        // Field initializers run before this body, so with the defaults tabWidth = (int)(75/5) =
        // 15, tabHeight = (int)(100/5) = 20 and grassLittleCount = 15*6*20*6*3 = 32400.
        tabWidth = (int)(-startX * 2f / meshSize);
        tabHeight = (int)(-startZ * 2f / meshSize);
        grassLittleCount = tabWidth * densityFactor * tabHeight * densityFactor * littleGrassAngles;
    }

    
    public virtual void Awake ()
    {
        // Only the first GrassManager is kept; later ones destroy their GameObject, so the arrays
        // are allocated only for the kept instance.
        if (!instance)
        {
            instance = this;
            playerIndexesCameraDistance = new int[StaticVariables.maxPlayersMax];
            _PlayersShadowInfo = new Vector4[StaticVariables.maxPlayersMax];
            ballIndexesCameraDistance = new int[StaticVariables.ballObjectsMax];
            _BallsShadowInfo = new Vector4[StaticVariables.ballObjectsMax];
        }
        else
            Destroy(gameObject);
    }


    public virtual void Update ()
    {
        // No material is updated on a dedicated instance or while no GameManager exists.
        if (GlobalManager.instance.isDedicated) return;
        if (!GameManager.instance) return;

        // When sorting fails (no main camera or no player array), sorted is false and every slot
        // becomes -1, so every shadow entry gets the placeholder.
        bool sorted = ShellsortIndexes(playerIndexesCameraDistance, 0, playerIndexesCameraDistance.Length - 1);
        for (int i2 = 0; i2 < playerIndexesCameraDistance.Length; i2++)
            if (!sorted
                || !GameManager.instance.players[playerIndexesCameraDistance[i2]].exist
                || (GameManager.instance.players[playerIndexesCameraDistance[i2]].team != Team.Red
					&& GameManager.instance.players[playerIndexesCameraDistance[i2]].team != Team.Blue
					)
                )
            {
                playerIndexesCameraDistance[i2] = -1;
            }

        

        // Packs valid players nearest-first at j2, which never exceeds i2, so a placeholder
        // written at i2 never lands on an already packed slot; ineligible players sort last
        // because their key 99999 is above the squared distance of any player nearer than about
        // 316 units.
        int j2 = 0;
        for (int i2 = 0; i2 < playerIndexesCameraDistance.Length; i2++)
        {
            if (playerIndexesCameraDistance[i2] >= 0)
            {
                if (GameManager.instance.players[playerIndexesCameraDistance[i2]].exist)
					if (GameManager.instance.players[playerIndexesCameraDistance[i2]].team == Team.Blue
						|| GameManager.instance.players[playerIndexesCameraDistance[i2]].team == Team.Red)
				{
	                _PlayersShadowInfo[j2] = GameManager.instance.players[playerIndexesCameraDistance[i2]].cacheTransform.position;
					j2++;
					continue;
				}
				_PlayersShadowInfo[i2] = new Vector3(-100, -100, -100);
            }
            else _PlayersShadowInfo[i2] = new Vector3(-100, -100, -100);
        }
        // Setting the array on the shared material reaches every renderer that uses that material.
        firstRenderer.sharedMaterial.SetVectorArray("_PlayersShadowInfo", _PlayersShadowInfo);

        
        // Ball slots at or beyond currentBallsCount become -1, and so do all slots if sorting
        // failed.
        sorted = ShellsortBallIndexes(ballIndexesCameraDistance, 0, ballIndexesCameraDistance.Length - 1);
        for (int i2 = 0; i2 < ballIndexesCameraDistance.Length; i2++)
            if (!sorted || ballIndexesCameraDistance[i2] >= GameManager.instance.currentBallsCount)
            {
                ballIndexesCameraDistance[i2] = -1;
            }


        j2 = 0;
        for (int i2 = 0; i2 < ballIndexesCameraDistance.Length; i2++)
        {
            if (ballIndexesCameraDistance[i2] >= 0)
                if (ballIndexesCameraDistance[i2] < GameManager.instance.currentBallsCount)
                {
	                _BallsShadowInfo[j2] = GameManager.instance.ballObjects[ballIndexesCameraDistance[i2]].ballObjectTransform.position;
                    j2++;
                }
                else _BallsShadowInfo[i2] = new Vector3(-100, -100, -100);
            else _BallsShadowInfo[i2] = new Vector3(-100, -100, -100);
        }
        firstRenderer.sharedMaterial.SetVectorArray("_BallsShadowInfo", _BallsShadowInfo);

        
        // Goal shading needs both goal components; each goal's metal gets its team's vibration
        // value, and at most the first four net renderers also get the shadow arrays and the
        // goal's world position.
        if (GameManager.instance && GameManager.instance.goalRedGoal && GameManager.instance.goalBlueGoal)
        {
            if (GameManager.instance.goalRedGoal.goalMetalRenderer) GameManager.instance.goalRedGoal.goalMetalRenderer.sharedMaterial.SetFloat("_GoalRedVibrationStrengthSin", GameManager.instance.goalRedVibrationStrengthSin);
            if (GameManager.instance.goalBlueGoal.goalMetalRenderer) GameManager.instance.goalBlueGoal.goalMetalRenderer.sharedMaterial.SetFloat("_GoalBlueVibrationStrengthSin", GameManager.instance.goalBlueVibrationStrengthSin);

            if (GameManager.instance.goalRedGoal.goalNetRenderers != null)
            for (int i2 = 0; i2 < GameManager.instance.goalRedGoal.goalNetRenderers.Length; i2++)
            if (i2 < 4)
            {
                GameManager.instance.goalRedGoal.goalNetRenderers[i2].sharedMaterial.SetVectorArray("_PlayersShadowInfo", _PlayersShadowInfo);
                GameManager.instance.goalRedGoal.goalNetRenderers[i2].sharedMaterial.SetVectorArray("_BallsShadowInfo", _BallsShadowInfo);
                GameManager.instance.goalRedGoal.goalNetRenderers[i2].sharedMaterial.SetVector("_GoalPosition", GameManager.instance.goalRed.transform.position);
                GameManager.instance.goalRedGoal.goalNetRenderers[i2].sharedMaterial.SetFloat("_GoalRedVibrationStrengthSin", GameManager.instance.goalRedVibrationStrengthSin);
            }

            if (GameManager.instance.goalBlueGoal.goalNetRenderers != null)
            for (int i2 = 0; i2 < GameManager.instance.goalBlueGoal.goalNetRenderers.Length; i2++)
            if (i2 < 4)
            {
                GameManager.instance.goalBlueGoal.goalNetRenderers[i2].sharedMaterial.SetVectorArray("_PlayersShadowInfo", _PlayersShadowInfo);
                GameManager.instance.goalBlueGoal.goalNetRenderers[i2].sharedMaterial.SetVectorArray("_BallsShadowInfo", _BallsShadowInfo);
                GameManager.instance.goalBlueGoal.goalNetRenderers[i2].sharedMaterial.SetVector("_GoalPosition", GameManager.instance.goalBlue.transform.position );
                GameManager.instance.goalBlueGoal.goalNetRenderers[i2].sharedMaterial.SetFloat("_GoalBlueVibrationStrengthSin", GameManager.instance.goalBlueVibrationStrengthSin);
            }
        }
    }


    /// <summary>
    /// The cell index is row*tabWidth + column, with the row taken from z and the column from x,
    /// each truncated toward zero; (0,0,0) gives column (int)(37.5/5) = 7 and row (int)(50/5) = 10,
    /// so index 10*15+7 = 157. Inactive objects give -1.
    /// </summary>
    public virtual int GetInstanceIndex (int i2, Component[] components)
    {
        return components[i2].gameObject.active
                ? (int)((components[i2].transform.position.z - startZ) / meshSize) * tabWidth + (int)((components[i2].transform.position.x - startX) / meshSize)
                : -1;
    }

    /// <summary>
    /// Inverse of GetInstanceIndex at y = 0: index 157 gives column 7 and row 10, so x = 7*5-37.5 =
    /// -2.5 and z = 10*5-50 = 0, the low corner of the cell that contains (0,0,0).
    /// </summary>
    public virtual Vector3 GetComponentPosition (int index)
    {
        return new Vector3(
            index % tabWidth * meshSize + startX,
            0,
            (int)(index / tabWidth) * meshSize + startZ
        );
    }


    /// <summary>
    /// Merges every active MeshFilter under grassParents[0] into one mesh, disables the source
    /// objects, attaches the mesh to a new grassCombinedPrefab instance under the same parent and
    /// saves it through StaticVariables.SaveMeshToAssets.
    /// </summary>
    public virtual void CombineGrassMeshes()
    {
        // reset parent's
        grassParents[0].transform.localScale = new Vector3(1, 1, 1);
        // With the parent at identity, each child's localToWorldMatrix equals its placement
        // relative to the parent, which is the space the combined object at the local origin uses.
        grassParents[0].transform.position = new Vector3(0, 0, 0);
        grassParents[0].transform.rotation = Quaternion.identity;


        // Get all grass mesh filters in children
        Component[] items = grassParents[0].GetComponentsInChildren(typeof(MeshFilter));
        // (startX*2/5)*(startZ*2/5) = (-15)*(-20) = 300, so the array gets 300 slots; the count is
        // then set to 1 and only slot 0 is filled.
        int combinedCount = (int)((startX * 2f / meshSize) * (startZ * 2f / meshSize));
        grassCombinedObjects = new GameObject[combinedCount];
        Debug.Log("combinedCount: " + combinedCount + " | " + items.Length);


        // Combine a part of them and save to prefabs in Assets (and disableds)
        combinedCount = 1;
            for (int i = 0; i < combinedCount; i++)
            {
            // vectSize ends equal to items.Length; zero means no active MeshFilter was found under
            // the parent.
            int vectSize = 0;

            for (int r = 0; r < items.Length; r++)
            {
                vectSize++;
            }

            // if has no grass objects (have been disableds already)
            if (vectSize == 0)
            { // so go next
                continue;
            }


            CombineInstance[] combine = new CombineInstance[vectSize];
            int indexCount = 0;
            int k2 = -1;

            for (int r = 0; r < items.Length; r++)
            {
                k2++;

                // Reading sharedMesh avoids the per-object copy that MeshFilter.mesh would create.
                combine[k2].mesh = ((MeshFilter)items[r]).sharedMesh;
                combine[k2].transform = items[r].transform.localToWorldMatrix;
            }

            // disable all before create prefabs
            for (int r = 0; r < items.Length; r++)
            {
                // Sources are disabled only after their meshes and matrices have been gathered,
                // which leaves the combined object to draw this grass.
                items[r].gameObject.active = false;
            }


            // combine that grass objects
            // and create a temp mesh for render
            Mesh combinedMesh = new Mesh();
            // Both flags are true, so all parts are merged into one submesh in the parent's space
            // and drawn with the single material assigned below.
            combinedMesh.CombineMeshes(combine, true, true);
            combinedMesh.name = "grassCombined_" + i;

            // create prefab
            grassCombinedObjects[i] = (GameObject)Instantiate(grassCombinedPrefab);
            grassCombinedObjects[i].name = "grassCombined_" + i;
            grassCombinedObjects[i].transform.parent = grassParents[0].transform;
            grassCombinedObjects[i].transform.position = Vector3.zero; // must be the same
            grassCombinedObjects[i].transform.rotation = Quaternion.identity;
            grassCombinedObjects[i].transform.localScale = new Vector3(1, 1, 1);
            grassCombinedObjects[i].GetComponent<MeshFilter>().mesh = combinedMesh;


            // set material for prefab
            grassCombinedObjects[i].GetComponent<Renderer>().sharedMaterial = quadMeshMaterialBase;


            // and save it
            StaticVariables.SaveMeshToAssets(combinedMesh, "Models/GrassCombined/" + grassCombinedObjects[i].name);
            }
    }


    // Sorting
    //---------------------------------------------------

    public virtual bool ShellsortIndexes (int[] a, int l, int r)
    {
        // Sorts a[l..r] into player indexes ordered by squared distance to the main camera,
        // nearest first; a is first overwritten with 0..a.Length-1, so its earlier contents do not
        // matter. Returns false without touching a when there is no main camera or no player
        // array.
        if (!Camera.main) return false;

        Vector3 p2;
        p2 = Camera.main.transform.position;

        int i;
        int j;
        int h;
        int k;
        float t2;
        float w;
        CPlayer[] players;
        players = GameManager.instance.players;
        if (players == null) return false;

        for (int i2 = 0; i2 < a.Length; i2++)
            a[i2] = i2;

    	incs[0] = 1391376;
        incs[1] = 463792;
        incs[2] = 198768;
        incs[3] = 86961;
        incs[4] = 33936;
        incs[5] = 13776;
        incs[6] = 4592;
        incs[7] = 1968;
        incs[8] = 861;
        incs[9] = 336;
        incs[10] = 112;
        incs[11] = 48;
        incs[12] = 21;
        incs[13] = 7;
        incs[14] = 3;
        incs[15] = 1;

        // Gaps larger than r-l skip their pass; for 8 entries (l=0, r=7) only gaps 7, 3 and 1 run,
        // and the final gap of 1 is a plain insertion sort that leaves the range fully ordered.
        for (int z = 0; z < 16; z++)
        {
            h = incs[z];

            for (i = l + h; i <= r; i++)
            {
                // The key is squared distance and is recomputed at every comparison; players that
                // don't exist, aren't Red or Blue, or have no object get 99999.
                if (players[a[i]].exist)
					if (players[a[i]].team == Team.Red
						|| players[a[i]].team == Team.Blue)
						if (players[a[i]].@object)
							t2 = (players[a[i]].cacheTransform.position.x - p2.x) * (players[a[i]].cacheTransform.position.x - p2.x)
								+ (players[a[i]].cacheTransform.position.y - p2.y) * (players[a[i]].cacheTransform.position.y - p2.y)
								+ (players[a[i]].cacheTransform.position.z - p2.z) * (players[a[i]].cacheTransform.position.z - p2.z);
						else
							t2 = 99999f;
					else
						t2 = 99999f;
				else
					t2 = 99999f;

                k = a[i];
                j = i;

                if (players[a[j - h]].exist)
					if (players[a[j - h]].team == Team.Red
						|| players[a[j - h]].team == Team.Blue)
						if (players[a[j - h]].@object)
							w = (players[a[j - h]].cacheTransform.position.x - p2.x) * (players[a[j - h]].cacheTransform.position.x - p2.x)
								+ (players[a[j - h]].cacheTransform.position.y - p2.y) * (players[a[j - h]].cacheTransform.position.y - p2.y)
								+ (players[a[j - h]].cacheTransform.position.z - p2.z) * (players[a[j - h]].cacheTransform.position.z - p2.z);
						else
							w = 99999f;
					else
						w = 99999f;
				else
					w = 99999f;

                // The strict > leaves equal keys in place, and j >= h keeps j - h from going below
                // 0.
                while (j >= h && w > t2) // sort by distance from camera
                {
                    a[j] = a[j - h];
                    j -= h;

                    if (j >= h)
						if (players[a[j - h]].exist)
							if (players[a[j - h]].team == Team.Red
								|| players[a[j - h]].team == Team.Blue)
								if (players[a[j - h]].@object)
									w = (players[a[j - h]].cacheTransform.position.x - p2.x) * (players[a[j - h]].cacheTransform.position.x - p2.x)
										+ (players[a[j - h]].cacheTransform.position.y - p2.y) * (players[a[j - h]].cacheTransform.position.y - p2.y)
										+ (players[a[j - h]].cacheTransform.position.z - p2.z) * (players[a[j - h]].cacheTransform.position.z - p2.z);
								else
									w = 99999f;
							else
								w = 99999f;
						else
							w = 99999f;
                }

                a[j] = k;
            }
        }

        return true;
    }

    public virtual bool ShellsortBallIndexes (int[] a, int l, int r)
    {
        // Same Shell sort as ShellsortIndexes, over ball slots; a slot gets a real key only when
        // its index is below currentBallsCount and its ballObject is present, and gets 99999
        // otherwise.
        if (!Camera.main) return false;

        Vector3 p2;
        p2 = Camera.main.transform.position;

        int i;
        int j;
        int h;
        int k;
        float t2;
        float w;
        CBallObj[] ballObjects;
        ballObjects = GameManager.instance.ballObjects;
        if (ballObjects == null) return false;

        for (int i2 = 0; i2 < a.Length; i2++)
            a[i2] = i2;

        incs[0] = 1391376;
        incs[1] = 463792;
        incs[2] = 198768;
        incs[3] = 86961;
        incs[4] = 33936;
        incs[5] = 13776;
        incs[6] = 4592;
        incs[7] = 1968;
        incs[8] = 861;
        incs[9] = 336;
        incs[10] = 112;
        incs[11] = 48;
        incs[12] = 21;
        incs[13] = 7;
        incs[14] = 3;
        incs[15] = 1;

        for (int z = 0; z < 16; z++) {
            h = incs[z];

            for (i = l + h; i <= r; i++) {
                t2 = (a[i] < GameManager.instance.currentBallsCount && ballObjects[a[i]].ballObject)
                    ? (ballObjects[a[i]].ballObjectTransform.position.x - p2.x)*(ballObjects[a[i]].ballObjectTransform.position.x - p2.x) + (ballObjects[a[i]].ballObjectTransform.position.y - p2.y)*(ballObjects[a[i]].ballObjectTransform.position.y - p2.y) + (ballObjects[a[i]].ballObjectTransform.position.z - p2.z)*(ballObjects[a[i]].ballObjectTransform.position.z - p2.z)
                    : 99999f;

                k = a[i];
                j = i;

                w = (a[j - h] < GameManager.instance.currentBallsCount && ballObjects[a[j - h]].ballObject)
                    ? (ballObjects[a[j - h]].ballObjectTransform.position.x - p2.x) * (ballObjects[a[j - h]].ballObjectTransform.position.x - p2.x) + (ballObjects[a[j - h]].ballObjectTransform.position.y - p2.y) * (ballObjects[a[j - h]].ballObjectTransform.position.y - p2.y) + (ballObjects[a[j - h]].ballObjectTransform.position.z - p2.z) * (ballObjects[a[j - h]].ballObjectTransform.position.z - p2.z)
                    : 99999f;


                while (j >= h && w > t2) { // sort by distance from camera
                    a[j] = a[j - h];
                    j -= h;
                    if (j >= h)
						w = (a[j - h] < GameManager.instance.currentBallsCount && ballObjects[a[j - h]].ballObject)
							? (ballObjects[a[j - h]].ballObjectTransform.position.x - p2.x) * (ballObjects[a[j - h]].ballObjectTransform.position.x - p2.x) + (ballObjects[a[j - h]].ballObjectTransform.position.y - p2.y) * (ballObjects[a[j - h]].ballObjectTransform.position.y - p2.y) + (ballObjects[a[j - h]].ballObjectTransform.position.z - p2.z) * (ballObjects[a[j - h]].ballObjectTransform.position.z - p2.z)
							: 99999f;
                }

                a[j] = k;
            }
        }

        return true;
    }
} // class GrassManager
