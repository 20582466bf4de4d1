/*
 * Places a flat blob shadow under targetObject each LateUpdate, scaling it up and fading it out as
 * the target rises above the ground plane. Awake makes the renderer's material opaque and caches
 * it, Start looks up the player index, and LateUpdate writes position, scale and alpha.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Shadow : MonoBehaviour
{
    public GameObject targetObject;
    public float startShadowPositionY;
    public float minShadowSize;
    public float maxShadowSize;
    private Material sharedMaterialCache;
    private int playerIndex;
    public Shadow()
    {
        startShadowPositionY = 0.01f;
        minShadowSize = 0.3f;
        maxShadowSize = 5f;
    }

    public virtual void Awake()
    {
        // Reading material gives this renderer its own copy, so the sharedMaterial cached below is
        // that copy and later alpha edits touch only this shadow.
        var color = GetComponent<Renderer>().material.color;
        color.a = 1f;
        GetComponent<Renderer>().material.color = color;
        sharedMaterialCache = GetComponent<Renderer>().sharedMaterial;
    }

    public virtual void Start()
    {
        if (GameManager.instance)
        {
            playerIndex = GameManager.instance.FindPlayerIndex(targetObject);
        }
    }

    public virtual void LateUpdate()
    {
        if (GlobalManager.instance.isDedicated)
        {
            return;
        }
        // Reset each frame so the shadow stays level in world space.
        transform.rotation = Quaternion.Euler(0, 0, 0);
        transform.position = new Vector3(targetObject.transform.position.x, startShadowPositionY, targetObject.transform.position.z);
        // Size grows by 0.01 per unit of height: a target at y 10.01 gives 0.3 + 10 * 0.01 = 0.4,
        // capped at maxShadowSize.
        var size = minShadowSize + (targetObject.transform.position.y - startShadowPositionY) * 0.01f;
        if (!(size <= maxShadowSize))
        {
            size = maxShadowSize;
        }
        transform.localScale = new Vector3(size, size, size);
        // Alpha falls by 0.1 per unit of height: at y 5.01 it is 0.5, at 10.01 it reaches 0, and
        // it is not clamped beyond that.
        var alpha = 1f - (targetObject.transform.position.y - startShadowPositionY) * 0.1f;
        var shadowColor = sharedMaterialCache.color;
        shadowColor.a = alpha;
        sharedMaterialCache.color = shadowColor;
        // The main ball's shadow is hidden during races.
        if (GameManager.instance && GameManager.instance.isRacing && (Object) targetObject == (Object) GameManager.instance.ballObjects[0].ballObject)
        {
            GetComponent<Renderer>().enabled = false;
        }
        else
        {
            GetComponent<Renderer>().enabled = true;
        }
    }

    public virtual void Main()
    {
    }
}
