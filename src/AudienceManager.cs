/*
 * Renders crowd spectators as sprites: each audience camera looks at one group of people and
 * writes them into its own render texture. Materials built on that texture can be drawn on stand
 * quads, and those quads can be merged into one mesh per material and quad number. Awake builds
 * the cameras, textures, materials, person instances and double-buffered meshes in that order,
 * then applies the default team colors. Each Update aims every active camera like the main camera
 * and places the group's people in a grid on the camera's screen. It bakes the animated person's
 * pose for the static copies, switches cameras on or off by visibility and by alternating half of
 * the crowd each frame, and clears the visibility flags for the next frame.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class AudienceManager : MonoBehaviour
{
	/// <summary>
	/// People per camera group; the group code below reads eight visibility entries per group, so
	/// this must be at least 8.
	/// </summary>
	public int angleCount;
    /// <summary>
    /// Cameras per team; Awake doubles it, so the first half of all cameras and people is the red
    /// side and the second half the blue side.
    /// </summary>
    public int personsTeamCount;

    public CMaterialColorInfo[] materialColors;

    public GameObject audiencePersonPrefab;
    public GameObject audiencePersonStaticPrefab;
    public Camera audienceCameraPrefab;
    public GameObject audienceCombinedPrefab;

    public Material audiencePersonMaterialBase;
    public Material audienceQuadMaterialBase;

    public Mesh quadMeshBase;

    public int renderTextureWidth;
    public int renderTextureHeight;
    public int renderTextureDepth;
    public RenderTextureFormat renderTextureFormat;
    public bool useMipMap;

    public GameObject[] centerPointsObjects;
    /// <summary>
    /// Awake normalizes these vectors in place, so values set in the inspector need not be unit
    /// length.
    /// </summary>
    public Vector3[] quadNormals;

    public GameObject audienceParent;
    public GameObject[] audiencePersons;

    [System.NonSerialized]
    public MeshFilter[] audiencePersonsMeshFilters;

    [System.NonSerialized]
    public AudiencePerson[] audiencePersonsScript;

    [System.NonSerialized]
    public Mesh[] audiencePersonsMeshesA;

    [System.NonSerialized]
    public Mesh[] audiencePersonsMeshesB;

    /// <summary>
    /// One flag per camera group saying which of its two baked meshes the static people draw this
    /// frame; Update flips it each time the group is processed.
    /// </summary>
    [System.NonSerialized]
    public bool[] apmDrawMeshA;

    [System.NonSerialized]
    public GameObject[] audiencePersonsCamerasParents;

    public Camera[] audiencePersonsCamera;

    public Material[] quadMaterials;

    public RenderTexture[] quadRenderTextures;

    public Mesh[] quadMeshes;

    public GameObject[] audienceCombinedObjects;

    [System.NonSerialized]
    public int audiencePersonsCount;

    [System.NonSerialized]
    public int audienceCamerasCount;

    [System.NonSerialized]
    public float cameraDistance = 3f;

    [System.NonSerialized]
    public int quadHighVariations = 5;

    [System.NonSerialized]
    public float quadScaleFactor = 0.1f;

    [System.NonSerialized]
    public bool isCombinedDone = false;

    [System.NonSerialized]
    public Color prevRedColor;

    [System.NonSerialized]
    public Color prevBlueColor;

    [System.NonSerialized]
    public float scaleFactor = 0.66666f;

    [System.NonSerialized]
    public bool[] audienceCombinedVisibility;

    [System.NonSerialized]
    public static AudienceManager instance;

    [System.NonSerialized]
    public float updateTimer = 9999f;

    [System.NonSerialized]
    public float updateTime = 0.0166666675f;

    /// <summary>
    /// Frame phase: 0 on the first frame, then alternating 1 and 2; when half-rate updates apply,
    /// phase 1 skips the second half of the crowd and phase 2 skips the first half.
    /// </summary>
    [System.NonSerialized]
    public int updateType;

    [System.NonSerialized]
    public int[] personIndexes;

    /// <summary>
    /// Player slots sorted by z distance to the red goal, with -1 for slots that have no usable
    /// player; the blue array does the same against the blue goal.
    /// </summary>
    [System.NonSerialized]
    public int[] playerIndexesRedDistance;

    [System.NonSerialized]
    public int[] playerIndexesBlueDistance;

    /// <summary>
    /// Scratch buffer for the sixteen shell sort gaps, refilled on every sort call.
    /// </summary>
    private int[] incs = new int[16];


    public virtual void Awake()
    {
        // Keeps the first instance as the static singleton; a later copy destroys its own
        // GameObject, but the rest of Awake still runs on it.
        if (!instance)
            instance = this;
        else
            Destroy(gameObject);

        // Example: personsTeamCount 3 and angleCount 8 give 6 cameras and 48 people, and every
        // per-person array below has 48 entries.
        audienceCamerasCount = personsTeamCount * 2;
        audiencePersonsCount = angleCount * audienceCamerasCount;

        audiencePersonsCamerasParents = new GameObject[audienceCamerasCount];
        audiencePersonsCamera = new Camera[audienceCamerasCount];
        audienceCombinedObjects = new GameObject[audiencePersonsCount];
        audienceCombinedVisibility = new bool[audiencePersonsCount];
        quadRenderTextures = new RenderTexture[audienceCamerasCount];
        quadMaterials = new Material[audienceCamerasCount];
        quadMeshes = new Mesh[angleCount * quadHighVariations];
        audiencePersons = new GameObject[audiencePersonsCount];
        audiencePersonsMeshFilters = new MeshFilter[audiencePersonsCount];
        audiencePersonsScript = new AudiencePerson[audiencePersonsCount];
        audiencePersonsMeshesA = new Mesh[audienceCamerasCount];
        audiencePersonsMeshesB = new Mesh[audienceCamerasCount];
        apmDrawMeshA = new bool[audienceCamerasCount];
        personIndexes = new int[audienceCamerasCount / 2];
        playerIndexesRedDistance = new int[StaticVariables.maxPlayersMax];
        playerIndexesBlueDistance = new int[StaticVariables.maxPlayersMax];

        // A dedicated server builds no cameras, textures or people, so rendering arrays stay
        // filled with nulls there.
        if(!GlobalManager.instance.isDedicated)
        {
            var i = 0;
            while (i < audienceCamerasCount)
            {
                personIndexes[i / 2] = i / 2;
                audiencePersonsCamerasParents[i] = new GameObject();
                audiencePersonsCamerasParents[i].name = "audiencePersonsCamerasParents_" + i;
                // Each camera rig sits far below the scene in its own layer of height: i = 0 goes
                // to y -20100, i = 1 to -20200, so no rig sees another group or the stadium.
                var tempY = -20000 - 100 * (i + 1);
                Vector3 tempTransformPos = audiencePersonsCamerasParents[i].transform.position;
                tempTransformPos.y = tempY;
                audiencePersonsCamerasParents[i].transform.position = tempTransformPos;
                audiencePersonsCamerasParents[i].transform.parent = transform;
                // One render texture per camera; the matching quad material samples it as its main
                // texture, so what the camera sees appears on the stand quads.
                quadRenderTextures[i] = new RenderTexture(renderTextureWidth, renderTextureHeight, renderTextureDepth, renderTextureFormat);
                quadRenderTextures[i].name = "quadRenderTextures_" + i;
                quadRenderTextures[i].anisoLevel = 0;
                quadRenderTextures[i].wrapMode = TextureWrapMode.Clamp;
                quadRenderTextures[i].filterMode = FilterMode.Bilinear;
                quadRenderTextures[i].antiAliasing = 1;
                quadRenderTextures[i].useMipMap = useMipMap;
                quadRenderTextures[i].Create();
                quadMaterials[i] = new Material(audienceQuadMaterialBase);
                quadMaterials[i].mainTexture = quadRenderTextures[i];
                quadMaterials[i].name = "quadMaterials_" + i;
                // Materials 0 and 2 keep the base material's _UseHue value; every other index has
                // it set to 1.
                switch (i)
                {
                    case 0:
                        break;
                    case 2:
                        break;
                    default:
                        quadMaterials[i].SetFloat("_UseHue", 1);
                        break;
                }
                audiencePersonsCamera[i] = (Camera)Instantiate(audienceCameraPrefab);
                audiencePersonsCamera[i].name = "audiencePersonsCamera_" + i;
                audiencePersonsCamera[i].transform.parent = audiencePersonsCamerasParents[i].transform;
                // The camera sits cameraDistance along the rig's local z and turns to face the
                // rig's origin, where its group of people is placed.
                audiencePersonsCamera[i].transform.localPosition = Vector3.zero;
                var tempZ = cameraDistance;
                Vector3 tempLocalPos = audiencePersonsCamera[i].transform.localPosition;
                tempLocalPos.z = tempZ;
                audiencePersonsCamera[i].transform.localPosition = tempLocalPos;
                audiencePersonsCamera[i].transform.localRotation = Quaternion.identity;
                audiencePersonsCamera[i].transform.LookAt(audiencePersonsCamera[i].transform.parent.position);
                audiencePersonsCamera[i].targetTexture = quadRenderTextures[i];
                ++i;
            }
            Mesh tempMeshA = null;
            Mesh tempMeshB = null;
            i = 0;
            while (i < audiencePersonsCount)
            {
                // The first member of each group is the animated prefab; the other members use the
                // static prefab and only show meshes baked from that first one.
                if (i % angleCount == 0)
                    audiencePersons[i] = (GameObject)Instantiate(audiencePersonPrefab);
                else
                    audiencePersons[i] = (GameObject)Instantiate(audiencePersonStaticPrefab);
                audiencePersons[i].transform.parent = transform;
                var tempPersonScript = audiencePersons[i].GetComponent<AudiencePerson>();
                audiencePersonsScript[i] = tempPersonScript;
                // Every member of a group shares the group number, which is also its camera index.
                tempPersonScript.index = i / angleCount;
                // The group head owns two dynamic meshes for double buffering; its own meshFilters
                // slot stays null, and Update only reads that slot for non-head members.
                if (i % angleCount == 0)
                {
                    tempMeshA = new Mesh();
                    tempMeshA.name = "PersonMesh_A" + i / angleCount;
                    tempMeshA.MarkDynamic();
                    audiencePersonsMeshesA[i / angleCount] = tempMeshA;

                    tempMeshB = new Mesh();
                    tempMeshB.name = "PersonMesh_B" + i / angleCount;
                    tempMeshB.MarkDynamic();
                    audiencePersonsMeshesB[i / angleCount] = tempMeshB;
                }
                else
                {
                    audiencePersonsMeshFilters[i] = tempPersonScript.meshRenderer.GetComponent<MeshFilter>();
                    // Static members start on mesh B, which the first bake fills.
                    audiencePersonsMeshFilters[i].sharedMesh = tempMeshB;
                }
                Vector3 personPosition = audiencePersons[i].transform.position;
                personPosition.y -= 1f;
                audiencePersons[i].transform.position = personPosition;
                Vector3 personAngles = audiencePersons[i].transform.eulerAngles;
                // Spreads the group's members evenly around the vertical axis and then turns them
                // back two steps: with angleCount 8 the step is 45 degrees, so member 3 ends at
                // 135 - 90 = 45 degrees.
                personAngles.y = i % angleCount * (360f / angleCount);
                audiencePersons[i].transform.eulerAngles = personAngles;
                personAngles = audiencePersons[i].transform.eulerAngles;
                personAngles.y -= 2 * (360f / angleCount);
                audiencePersons[i].transform.eulerAngles = personAngles;
                ++i;
            }
            var j = 0;
            while (j < quadNormals.Length)
            {
                quadNormals[j] = quadNormals[j].normalized;
                ++j;
            }
        }

        if (!GlobalManager.instance.isDedicated)
            FirstColorChange();
    }

    public virtual void Update()
    {
        // Textures lost by the graphics device are restored before the cameras render this frame.
        RecreateRenderTextures();

        updateTimer += StaticVariables.UnscaledDeltaTimeOrPause();

        if (!isCombinedDone)
            isCombinedDone = true;

        if (Camera.main)
        {
            // Main camera yaw is wrapped into [0, 360) and published to shaders as _CameraAngle.
            var tempFloat79 = Camera.main.transform.rotation.eulerAngles.y;
            tempFloat79 %= 360;
            if (!(tempFloat79 >= 0))
                tempFloat79 = 360 + tempFloat79;
            if (!GlobalManager.instance.isDedicated)
                Shader.SetGlobalFloat("_CameraAngle", tempFloat79);
        }
        if (GameManager.instance)
        {
            if (!GlobalManager.instance.isDedicated)
            {
                Color redColor = new Color();
                Color blueColor = new Color();
                // Each team's color comes from its first or second shirt set, converted through
                // the shirt color lookup and brightened before being sent to shaders.
                if (GameManager.instance.teamRedShirtFirstSet)
                    redColor = GameManager.instance.ColorToCShirtColorSet(GameManager.instance.teamRedShirtColor1, true).highColor;
                else
                    redColor = GameManager.instance.ColorToCShirtColorSet(GameManager.instance.teamRedShirtColor2, true).highColor;
                if (GameManager.instance.teamBlueShirtFirstSet)
                    blueColor = GameManager.instance.ColorToCShirtColorSet(GameManager.instance.teamBlueShirtColor1, true).highColor;
                else
                    blueColor = GameManager.instance.ColorToCShirtColorSet(GameManager.instance.teamBlueShirtColor2, true).highColor;
                Shader.SetGlobalColor("_TeamColorRed", GameManager.instance.BrightColor(redColor));
                Shader.SetGlobalColor("_TeamColorBlue", GameManager.instance.BrightColor(blueColor));
            }

            // Both lists have the same length, so the red list's length sets the sort range for
            // both.
            ShellsortIndexes(playerIndexesRedDistance, 0, playerIndexesRedDistance.Length - 1, Team.Red);
            ShellsortIndexes(playerIndexesBlueDistance, 0, playerIndexesRedDistance.Length - 1, Team.Blue);

            // Slots without an existing red or blue player that has a scene object get -1; the
            // sort gives them distance 99999, so they gather at the end of the list.
            var j = 0;
            while (j < playerIndexesRedDistance.Length)
            {
                if (!(GameManager.instance.players[playerIndexesRedDistance[j]].exist && (GameManager.instance.players[playerIndexesRedDistance[j]].team == Team.Red || GameManager.instance.players[playerIndexesRedDistance[j]].team == Team.Blue) && GameManager.instance.players[playerIndexesRedDistance[j]].@object))
                    playerIndexesRedDistance[j] = -1;
                ++j;
            }
            j = 0;
            while (j < playerIndexesBlueDistance.Length)
            {
                if (!(GameManager.instance.players[playerIndexesBlueDistance[j]].exist && (GameManager.instance.players[playerIndexesBlueDistance[j]].team == Team.Red || GameManager.instance.players[playerIndexesBlueDistance[j]].team == Team.Blue) && GameManager.instance.players[playerIndexesBlueDistance[j]].@object))
                    playerIndexesBlueDistance[j] = -1;
                ++j;
            }
        }
        else
        {
            Shader.SetGlobalColor("_TeamColorRed", Color.red);
            Shader.SetGlobalColor("_TeamColorBlue", Color.blue);
        }

        var tempBool80 = true;
        // True on a host or non-simulating peer, for a spectator or teamless local player, or when
        // prediction is off; then each half of the crowd updates only every other frame, otherwise
        // every group updates every frame.
        if ((!Network.isClient && !(PredictionManager.instance && PredictionManager.instance.testSimulation)) || (GameManager.instance && GameManager.instance.localPlayerIndex >= 0 && (GameManager.instance.players[GameManager.instance.localPlayerIndex].team == Team.Spec || GameManager.instance.players[GameManager.instance.localPlayerIndex].team == Team.None)) || (!PredictionManager.instance || !PredictionManager.instance.usePrediction))
        {
            tempBool80 = true;
        }
        else
        {
            tempBool80 = false;
        }

        if (updateType == 0 || updateType == 1)
            updateTimer = 0;

        var posX_shift0 = 0f;
        var posX_shift90 = 0f;
        var posX_shift180 = 0f;
        var mainCamera = Camera.main;
        if (mainCamera)
        {
            posX_shift0 = mainCamera.transform.eulerAngles.x;
            // 0.017453292 converts degrees to radians, and sin(x + 270) equals -cos(x), so both
            // shifts are (1 - cos(pitch)) * 0.09: pitch 0 gives 0, pitch 330 gives about 0.012,
            // raised to about 0.020 by the scaleFactor multiplier.
            posX_shift90 = (Mathf.Sin(0.017453292f * (posX_shift0 + 270f)) + 1f) * 0.09f;
            posX_shift180 = (Mathf.Sin(0.017453292f * (360f - posX_shift0 + 270f)) + 1f) * 0.09f;
            posX_shift90 *= 1f + scaleFactor;
            posX_shift180 *= 1f + scaleFactor;
        }
        var i = 0;
        while (i < audiencePersonsCount)
        {
            var tempBool81 = audienceCombinedVisibility[i];
            var tempBool82 = true;
            // Index of the first member of this person's group, used to test whether any of the
            // group's first eight people was marked visible.
            var tempInt = UnityBuiltins.parseInt(i / angleCount) * angleCount;
            if (!audienceCombinedVisibility[tempInt] && !audienceCombinedVisibility[tempInt + 1] && !audienceCombinedVisibility[tempInt + 2] && !audienceCombinedVisibility[tempInt + 3] && !audienceCombinedVisibility[tempInt + 4] && !audienceCombinedVisibility[tempInt + 5] && !audienceCombinedVisibility[tempInt + 6] && !audienceCombinedVisibility[tempInt + 7])
                tempBool82 = false;
            // On half-rate frames, phase 1 skips people in the second half of the array and phase
            // 2 skips the first half.
            if (tempBool80 && ((updateType == 1 && i >= audiencePersonsCount * 0.5f) || (updateType == 2 && !(i >= audiencePersonsCount * 0.5f))))
            {
                ++i;
                continue;
            }
            // Groups with none of their first eight members marked visible are skipped entirely:
            // no aim, no mesh swap, no bake, no repositioning.
            if (!tempBool82)
            {
                ++i;
                continue;
            }
            // The group head aims its camera like the main camera, so the sprite matches the
            // viewing angle, and flips which buffer the static members draw.
            if (i % angleCount == 0)
            {
                if (mainCamera)
                    audiencePersonsCamera[i / angleCount].transform.rotation = mainCamera.transform.rotation;
                apmDrawMeshA[i / angleCount] = !apmDrawMeshA[i / angleCount];
                if (i % angleCount == angleCount)
                {
                    if (apmDrawMeshA[i / angleCount])
                    {
                        var tempMeshFilter = audiencePersonsMeshFilters[i];
                        tempMeshFilter.sharedMesh = audiencePersonsMeshesA[i / angleCount];
                    }
                    else
                    {
                        var tempMeshFilter = audiencePersonsMeshFilters[i];
                        tempMeshFilter.sharedMesh = audiencePersonsMeshesB[i / angleCount];
                    }
                }
                // The head's body is not toggled here; only its chair follows its own visibility
                // flag.
                var tempMeshRenderer = audiencePersonsScript[i].chairRenderer;
                tempMeshRenderer.enabled = tempBool81;
            }
            else
            {
                // Static members draw the buffer selected by the head's flag, while the other
                // buffer is free to receive the next bake.
                if (apmDrawMeshA[i / angleCount])
                {
                    var tempMeshFilter = audiencePersonsMeshFilters[i];
                    tempMeshFilter.sharedMesh = audiencePersonsMeshesA[i / angleCount];
                }
                else
                {
                    var tempMeshFilter = audiencePersonsMeshFilters[i];
                    tempMeshFilter.sharedMesh = audiencePersonsMeshesB[i / angleCount];
                }
                var tempMeshRenderer75 = audiencePersonsScript[i].meshRenderer;
                tempMeshRenderer75.enabled = tempBool81;
                var tempMeshRenderer76 = audiencePersonsScript[i].chairRenderer;
                tempMeshRenderer76.enabled = tempBool81;
            }
            // On the group's last member the head's current pose is baked into the buffer not
            // being drawn, so static members show it after the next flip and never read a mesh
            // mid-bake.
            if (i % angleCount == angleCount - 1)
            {
                if (apmDrawMeshA[i / angleCount])
                    audiencePersonsScript[i / angleCount * angleCount].skinnedMeshRenderer.BakeMesh(audiencePersonsMeshesB[i / angleCount]);
                else
                    audiencePersonsScript[i / angleCount * angleCount].skinnedMeshRenderer.BakeMesh(audiencePersonsMeshesA[i / angleCount]);
            }
            if (mainCamera)
            {
                var tempFloat87 = 0f;
                // Pitch between 0 and 90 uses posX_shift90, pitch from 270 up to 360 uses
                // posX_shift180, and any other value adds no shift.
                if (!(posX_shift0 < 0) && !(posX_shift0 > 90))
                    tempFloat87 = posX_shift90;
                else if (!(posX_shift0 < 270) && !(posX_shift0 >= 360))
                    tempFloat87 = posX_shift180;
                // Places members in a grid of angleCount/2 columns and two rows: with angleCount
                // 8, columns sit at 0.125, 0.375, 0.625 and 0.875 of the width and rows at 0.157
                // or 0.657 of the height plus the pitch shift.
                var tempFloat88 = (i % (angleCount * 0.5f) / (angleCount * 0.5f) + 1f / angleCount);
                var tempFloat89 = (i / UnityBuiltins.parseInt(angleCount * 0.5f) % 2 * 0.5f + 0.125f + 0.032f + tempFloat87);
                Vector3 tempVector3 = new Vector3();
                // The screen point is turned into a world point at the near plane plus
                // cameraDistance, which places the person in front of the group's own camera.
                tempVector3 = audiencePersonsCamera[i / angleCount].ScreenToWorldPoint(new Vector3(tempFloat88 * audiencePersonsCamera[i / angleCount].pixelWidth, tempFloat89 * audiencePersonsCamera[i / angleCount].pixelHeight, audiencePersonsCamera[i / angleCount].nearClipPlane + cameraDistance));
                audiencePersons[i].transform.position = tempVector3;
            }

            ++i;
        }

        // While the shop menu is open every audience camera is switched off; otherwise each camera
        // is enabled only if its group has a visible member.
        if (!ShopManager.instance || ShopManager.instance.menuState == ShopMenuState.Off)
        {
            i = 0;
            while (i < audienceCamerasCount)
            {
                if (!audienceCombinedVisibility[i * angleCount] && !audienceCombinedVisibility[i * angleCount + 1] && !audienceCombinedVisibility[i * angleCount + 2] && !audienceCombinedVisibility[i * angleCount + 3] && !audienceCombinedVisibility[i * angleCount + 4] && !audienceCombinedVisibility[i * angleCount + 5] && !audienceCombinedVisibility[i * angleCount + 6] && !audienceCombinedVisibility[i * angleCount + 7])
                {
                    if (audiencePersonsCamera[i].enabled)
                        audiencePersonsCamera[i].enabled = false;
                }
                else
                {
                    if (!audiencePersonsCamera[i].enabled)
                        audiencePersonsCamera[i].enabled = true;
                }
                // With half-rate updates this overrides the visibility result and also turns off
                // cameras whose half is skipped this frame; without half-rate updates every camera
                // stays enabled.
                if (tempBool80)
                {
                    if ((updateType == 1 && i >= audienceCamerasCount * 0.5f) || (updateType == 2 && !(i >= audienceCamerasCount * 0.5f)))
                    {
                        if (audiencePersonsCamera[i].enabled)
                            audiencePersonsCamera[i].enabled = false;
                    }
                    else if (!audienceCombinedVisibility[i * angleCount] && !audienceCombinedVisibility[i * angleCount + 1] && !audienceCombinedVisibility[i * angleCount + 2] && !audienceCombinedVisibility[i * angleCount + 3] && !audienceCombinedVisibility[i * angleCount + 4] && !audienceCombinedVisibility[i * angleCount + 5] && !audienceCombinedVisibility[i * angleCount + 6] && !audienceCombinedVisibility[i * angleCount + 7])
                    {
                        if (audiencePersonsCamera[i].enabled)
                            audiencePersonsCamera[i].enabled = false;
                    }
                    else
                    {
                        if (!audiencePersonsCamera[i].enabled)
                            audiencePersonsCamera[i].enabled = true;
                    }
                }
                else
                {
                    if (!audiencePersonsCamera[i].enabled)
                        audiencePersonsCamera[i].enabled = true;
                }
                ++i;
            }
        }
        else
        {
            i = 0;
            while (i < audienceCamerasCount)
            {
                if (audiencePersonsCamera[i].enabled)
                    audiencePersonsCamera[i].enabled = false;
                ++i;
            }
        }

        // Phase goes 0 to 1 once, then alternates between 1 and 2.
        if (updateType == 0)
            updateType = 1;
        else if (updateType == 1)
            updateType = 2;
        else if (updateType == 2)
            updateType = 1;

        ChangeColorToShirtsLike();

        {
            // Visibility flags last one frame: they must be set again before the next Update, or
            // every group is treated as hidden.
            i = 0;
            while (i < audiencePersonsCount)
            {
                audienceCombinedVisibility[i] = false;
                ++i;
            }
        }
    }

    /// <summary>
    /// Merges the stand quads under audienceParent into one mesh per pair of quad material and quad
    /// number, so the crowd draws with one object per pair.
    /// </summary>
    public virtual void CombineAudienceMeshes()
    {
        // The parent is reset to the identity transform first so the children's world matrices
        // match their position relative to the parent.
        audienceParent.transform.localScale = new Vector3(1, 1, 1);
        audienceParent.transform.position = new Vector3(0, 0, 0);
        audienceParent.transform.rotation = Quaternion.identity;
        // Every MeshFilter under the parent must also have a Renderer and an AudienceQuad, because
        // both are read without null checks.
        Component[] audienceMeshFilters = audienceParent.GetComponentsInChildren(typeof(MeshFilter));
        var i = 0;
        // Runs over quadMaterials.Length * angleCount combinations: i / angleCount picks the
        // material and i % angleCount the quad number, and the result is stored in
        // audienceCombinedObjects[i].
        while (i < quadMaterials.Length * angleCount)
        {
            // The first pass counts matches so the CombineInstance array can be sized exactly; a
            // combination with no matches yields an empty combined mesh.
            var quadCount = 0;
            var j = 0;
            while (j < audienceMeshFilters.Length)
            {
                if (audienceMeshFilters[j].gameObject.GetComponent<Renderer>().sharedMaterial == quadMaterials[i / angleCount] && audienceMeshFilters[j].gameObject.GetComponent<AudienceQuad>().quadNumber == i % angleCount)
                    ++quadCount;
                ++j;
            }
            CombineInstance[] combine = new CombineInstance[quadCount];
            var combineCounter = 0;
            j = 0;
            while (j < audienceMeshFilters.Length)
            {
                if (audienceMeshFilters[j].gameObject.GetComponent<Renderer>().sharedMaterial == quadMaterials[i / angleCount] && audienceMeshFilters[j].gameObject.GetComponent<AudienceQuad>().quadNumber == i % angleCount)
                {
                    combine[combineCounter].mesh = (audienceMeshFilters[j] as MeshFilter).sharedMesh;
                    // Each quad's rotation is reset before its matrix is taken, and the source
                    // quad is deactivated so only the combined copy renders.
                    audienceMeshFilters[j].transform.rotation = Quaternion.identity;
                    combine[combineCounter].transform = audienceMeshFilters[j].transform.localToWorldMatrix;
                    audienceMeshFilters[j].gameObject.active = false;
                    ++combineCounter;
                }
                ++j;
            }
            audienceCombinedObjects[i] = (GameObject)Instantiate(audienceCombinedPrefab);
            audienceCombinedObjects[i].name = "audienceCombined_" + i / angleCount + "_" + i % angleCount;
            audienceCombinedObjects[i].transform.parent = audienceParent.transform;
            audienceCombinedObjects[i].transform.position = Vector3.zero;
            audienceCombinedObjects[i].transform.rotation = Quaternion.identity;
            audienceCombinedObjects[i].transform.localScale = new Vector3(1, 1, 1);
            Mesh newMesh = new Mesh();
            // Merges into a single submesh and applies each stored matrix, so all vertices end up
            // in the parent's space.
            newMesh.CombineMeshes(combine, true, true);
            newMesh.name = "audienceCombined_" + i / angleCount + "_" + i % angleCount;
            audienceCombinedObjects[i].GetComponent<MeshFilter>().mesh = newMesh;
            audienceCombinedObjects[i].GetComponent<Renderer>().sharedMaterial = quadMaterials[i / angleCount];
            ++i;
        }
    }

    public virtual void RecreateRenderTextures()
    {
        var i = 0;
        while (i < quadRenderTextures.Length)
        {
            // Only textures that exist but have lost their contents are recreated, and the
            // matching camera is pointed at the texture again.
            if (quadRenderTextures[i] && !quadRenderTextures[i].IsCreated())
            {
                quadRenderTextures[i].Create();
                audiencePersonsCamera[i].targetTexture = quadRenderTextures[i];
            }
            ++i;
        }
    }

    /// <summary>
    /// Picks the materialColors entry closest to the requested color under GetColorDiff; on a tie
    /// the earlier entry wins, and an empty list falls back to index 0.
    /// </summary>
    public virtual void ChangeAudienceColor(Team team, Color color)
    {
        int materialColorIndex = 0;
        float minColorDiff = 999999.9f;
        var i = 0;
        while (i < materialColors.Length)
        {
            float colorDiff = StaticVariables.GetColorDiff(materialColors[i].color, color, true);
            if (colorDiff < minColorDiff)
            {
                minColorDiff = colorDiff;
                materialColorIndex = i;
            }
            ++i;
        }
        ChangeAudienceColor(team, materialColorIndex);
    }

    /// <summary>
    /// Gives every person on the chosen team's half the material for its camera group, taken from
    /// the chosen color entry, so materials must hold one entry per team camera.
    /// </summary>
    public virtual void ChangeAudienceColor(Team team, int materialColorIndex)
    {
        var i = 0;
        while (i < audiencePersonsCount)
        {
            AudiencePerson tempPersonScript = audiencePersonsScript[i];
            if (team == Team.Red && !(i >= audiencePersonsCount * 0.5f))
            {
                // Static people carry a MeshRenderer; the animated group head is colored through
                // its SkinnedMeshRenderer instead.
                if (tempPersonScript.meshRenderer)
                    tempPersonScript.meshRenderer.sharedMaterial = materialColors[materialColorIndex].materials[i / angleCount];
                else
                    tempPersonScript.skinnedMeshRenderer.sharedMaterial = materialColors[materialColorIndex].materials[i / angleCount];
            }
            else if (team == Team.Blue && !(i < audiencePersonsCount * 0.5f))
            {
                if (tempPersonScript.meshRenderer)
                    tempPersonScript.meshRenderer.sharedMaterial = materialColors[materialColorIndex].materials[(int)(i / angleCount - audiencePersonsCount * 0.5f / angleCount)];
                else
                    tempPersonScript.skinnedMeshRenderer.sharedMaterial = materialColors[materialColorIndex].materials[(int)(i / angleCount - audiencePersonsCount * 0.5f / angleCount)];
            }
            ++i;
        }
    }

    /// <summary>
    /// Sets the default red and blue crowd colors and records them as the previous team colors.
    /// </summary>
    public virtual void FirstColorChange()
    {
        ChangeAudienceColor(Team.Red, Color.red);
        ChangeAudienceColor(Team.Blue, Color.blue);
        prevRedColor = Color.red;
        prevBlueColor = Color.blue;
    }

    public virtual void ChangeColorToShirtsLike()
    {
    }

    /// <summary>
    /// Fills a with slot numbers 0, 1, 2 and so on, then sorts the range l..r by each player's z
    /// distance to the team's goal, nearest first, using a shell sort.
    /// </summary>
    public virtual void ShellsortIndexes(int[] a, int l, int r, Team team)
    {
        int i = default(int);
        int j = default(int);
        int x = default(int);
        int h = default(int);
        int k = default(int);
        float redDistZ = default(float);
        float redDistZNext = default(float);
        // Every value placed in a is used as an index into players, so players needs at least
        // a.Length entries; a null array leaves a unchanged.
        CPlayer[] localPlayers = GameManager.instance.players;
        if (localPlayers == null)
            return;
        var i4 = 0;
        while (i4 < a.Length)
        {
            a[i4] = i4;
            ++i4;
        }
        Vector3 redGoalPos = default(Vector3);

        // If the goal object is missing the distance is measured from z = 0.
        if (team == Team.Red)
        {
            if (GameManager.instance.goalRed)
                redGoalPos = GameManager.instance.goalRed.transform.position;
        }
        else
        {
            if (GameManager.instance.goalBlue)
                redGoalPos = GameManager.instance.goalBlue.transform.position;
        }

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

        // Sixteen decreasing gaps ending at 1; a gap larger than r - l does nothing because its
        // first j is already past r.
        x = 0;
        while (x < 16)
        {
            h = incs[x];
            j = l + h;
            while (j <= r)
            {
                // Slots without an existing red or blue player that has an object use distance
                // 99999, so they end up after all real players.
                redDistZ = 99999f;
                if (localPlayers[a[j]].exist && (localPlayers[a[j]].team == Team.Red || localPlayers[a[j]].team == Team.Blue) && localPlayers[a[j]].@object)
                    redDistZ = Mathf.Abs(redGoalPos.z - localPlayers[a[j]].@object.transform.position.z);
                k = a[j];
                i = j;
                redDistZNext = 99999f;
                if (localPlayers[a[i - h]].exist && (localPlayers[a[i - h]].team == Team.Red || localPlayers[a[i - h]].team == Team.Blue) && localPlayers[a[i - h]].@object)
                    redDistZNext = Mathf.Abs(redGoalPos.z - localPlayers[a[i - h]].@object.transform.position.z);
                // Gapped insertion: larger distances shift forward by h until the slot being
                // placed fits, and the stopping test i >= h assumes l is 0.
                while (i >= h && redDistZNext > redDistZ)
                {
                    a[i] = a[i - h];
                    i -= h;
                    if (i >= h)
                    {
                        if (localPlayers[a[i - h]].exist)
                        {
                            if (localPlayers[a[i - h]].team == Team.Red || localPlayers[a[i - h]].team == Team.Blue)
                            {
                                if (localPlayers[a[i - h]].@object)
                                {
                                    redDistZNext = Mathf.Abs(redGoalPos.z - localPlayers[a[i - h]].@object.transform.position.z);
                                    // Refreshes the compared distance at the new position; the
                                    // fallback below sets it to 99999 when that slot has no usable
                                    // player.
                                    continue;
                                }
                            }
                        }
                        redDistZNext = 99999f;
                    }
                }
                a[i] = k;
                ++j;
            }
            ++x;
        }
    }

    public virtual void Main()
    {
    }
}
