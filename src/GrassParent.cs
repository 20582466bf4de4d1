/*
 * Distance culling for the grass renderers under this object. Awake collects every Renderer in the
 * hierarchy, moves each one onto the grid cell matching its index through
 * GrassManager.GetComponentPosition, and caches its enabled flag and transform. Update then
 * enables the renderers within GrassManager.cameraVisibleDistance of the main camera and disables
 * the rest, touching a renderer only when its cached flag must change. Awake relies on
 * GrassManager.instance already being set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

[Serializable]
public class GrassParent : MonoBehaviour
{
    public Component[] combinedRenderers;
    public bool[] combinedRenderersEnabled; // cache
    public Transform[] combinedRenderersTransforms; // cache


    public virtual void Awake ()
    {
        combinedRenderers = GetComponentsInChildren(typeof(Renderer));
        combinedRenderersEnabled = new bool[combinedRenderers.Length];
        combinedRenderersTransforms = new Transform[combinedRenderers.Length];

        for (int i2 = 0; i2 < combinedRenderers.Length; i2++)
        {
            combinedRenderers[i2].gameObject.transform.localPosition = GrassManager.instance.GetComponentPosition(i2); // need for correct renderer shutting down
            // Every entry starts from the renderer's current state, so the first Update enables
            // in-range renderers and disables out-of-range ones.
            combinedRenderersEnabled[i2] = ((Renderer)combinedRenderers[i2]).enabled;
            combinedRenderersTransforms[i2] = combinedRenderers[i2].gameObject.transform;
        }
    }


    public virtual void Start ()
    {
        // A dedicated instance destroys the whole grass object.
        if (GlobalManager.instance.isDedicated) Destroy(gameObject);
    }


    public virtual void Update ()
    {
        // enable only renderers near to camera
        if (Camera.main)
        {
            Vector3 p2;
            p2 = Camera.main.transform.position;
            Vector3 t2;
        float w;
        for (int i2 = 0; i2 < combinedRenderers.Length; i2++)
            {
            t2 = combinedRenderersTransforms[i2].position;
                // Squared distance to the renderer's transform, which Awake placed at its cell's
                // low corner, is compared with the squared radius: with radius 20, a renderer 25
                // units away gives 625 > 400 and is disabled.
                w = (t2.x - p2.x) * (t2.x - p2.x)
                    + (t2.y - p2.y) * (t2.y - p2.y)
                    + (t2.z - p2.z) * (t2.z - p2.z);

                if (w > GrassManager.instance.cameraVisibleDistance * GrassManager.instance.cameraVisibleDistance)
                {
                    if (combinedRenderersEnabled[i2])
                    {
                        ((Renderer)combinedRenderers[i2]).enabled = false;
                        combinedRenderersEnabled[i2] = false;
                    }
                }
                else
                    if (!combinedRenderersEnabled[i2])
                    {
                        ((Renderer)combinedRenderers[i2]).enabled = true;
                        combinedRenderersEnabled[i2] = true;
                    }
            }
        }
    }
} // class GrassParent
