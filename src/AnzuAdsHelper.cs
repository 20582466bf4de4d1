/*
 * Every frame, forces the first shared material's main texture to trilinear filtering with
 * anisotropic level 7, the same settings AdsManager gives ad images.
 */
using System;
using UnityEngine;

[Serializable]
public class AnzuAdsHelper : MonoBehaviour
{
	private Renderer cacheRenderer;

	private Material[] sharedMaterials;

	public void Awake()
	{
	}

	public void Start()
	{
		cacheRenderer = GetComponent<Renderer>();
		if (cacheRenderer)
		{
			sharedMaterials = cacheRenderer.sharedMaterials;
		}
	}

	public void LateUpdate()
	{
		if (!cacheRenderer)
		{
			// The renderer lookup is retried here if it was not found at Start.
			cacheRenderer = GetComponent<Renderer>();
			if (cacheRenderer)
			{
				sharedMaterials = cacheRenderer.sharedMaterials;
			}
		}
		if (cacheRenderer && sharedMaterials != null && sharedMaterials.Length > 0 && sharedMaterials[0].mainTexture)
		{
			// The texture is written only when its settings differ, and because the material is
			// shared, the change reaches every renderer that uses it.
			if (sharedMaterials[0].mainTexture.filterMode != FilterMode.Trilinear || sharedMaterials[0].mainTexture.anisoLevel != 7)
			{
				sharedMaterials[0].mainTexture.filterMode = FilterMode.Trilinear;
				sharedMaterials[0].mainTexture.anisoLevel = 7;
			}
		}
	}
}
