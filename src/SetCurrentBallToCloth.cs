/*
 * Keeps a Cloth colliding with the current main ball and pauses it with the game. Update rebinds
 * the cloth's single sphere collider whenever ballObjects[0] changes. In basketball mode it also
 * switches the cloth off while paused and back on afterwards, clearing pending transform motion so
 * movement made while the cloth was off is not fed into the simulation.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class SetCurrentBallToCloth : MonoBehaviour
{
    private Cloth cloth;
    private bool doClear;
    private ClothSphereColliderPair[] sphereColliders;
    private ClothSphereColliderPair spherePair;
    private GameObject lastBallObject;
    public SetCurrentBallToCloth()
    {
        doClear = true;
    }

    public virtual void Awake()
    {
        cloth = GetComponent<Cloth>();
        // Awake sets doClear again, so the first OnEnable after creation clears motion.
        this.doClear = true;
    }

    public virtual void OnEnable()
    {
        if (this.doClear)
        {
            cloth.ClearTransformMotion();
            doClear = false;
        }
    }

    public virtual void Update()
    {
        // Comparing against lastBallObject rebuilds the collider array only when the ball instance
        // changes, not every frame.
        if ((bool) GameManager.instance && GameManager.instance.ballObjects[0].ballObject && (Object) lastBallObject != (Object) GameManager.instance.ballObjects[0].ballObject)
        {
            lastBallObject = GameManager.instance.ballObjects[0].ballObject;
            // The pair uses the ball's SphereCollider as its only sphere; the new array replaces
            // any colliders set earlier.
            spherePair = new ClothSphereColliderPair(lastBallObject.GetComponent<SphereCollider>());
            sphereColliders = new ClothSphereColliderPair[1];
            sphereColliders[0] = spherePair;
            cloth.sphereColliders = sphereColliders;
        }

        if ((bool) GameManager.instance && GameManager.instance.isBasketball && GameManager.instance.ballObjects[0].ballObject)
        {
            if (GameManager.instance.isPaused)
            {
                cloth.enabled = false;
            }
            else
            {
                if (!cloth.enabled)
                {
                    cloth.enabled = true;
                    // The clear is deferred by one frame through the coroutine; doClear also makes
                    // the next OnEnable of this component clear again.
                    StartCoroutine(ClearTransform());
                    doClear = true;
                }
            }
        }
    }

    public virtual IEnumerator ClearTransform()
    {
        yield return null;
        cloth.ClearTransformMotion();
    }

    public virtual void Main()
    {
    }
}
