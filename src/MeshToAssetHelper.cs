/*
 * Declares a component that also runs in edit mode; its constructor, Start and Main all have empty
 * bodies.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[Serializable]
public class MeshToAssetHelper : MonoBehaviour
{
    public MeshToAssetHelper()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Main()
    {
    }
}
