/*
 * Applies the inspector-set anisotropy level and filter mode to the renderer's main texture once,
 * at Start.
 */
using UnityEngine;

public class TextureParamsChanger : MonoBehaviour {

	public int anisoLevel;
	public FilterMode filterMode;
	
	void Start () {
		
		GetComponent<Renderer>().material.mainTexture.anisoLevel = anisoLevel;
		GetComponent<Renderer>().material.mainTexture.filterMode = filterMode;
	}
	
}
