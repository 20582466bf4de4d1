/*
 * One child renderer's lightmap record for LightmapHelper; the -1 indexes and (1, 1, 0, 0)
 * scale-offset stay when parsing fails, and indexRecalculated marks an already remapped index.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class LightmapInfo
{
	/** @type {int} **/
	public int childIndex;
	/** @type {int} **/
	public int lightmapIndex;
	/** @type {Vector4} **/
	public Vector4 lightmapScaleOffset;
	/** @type {boolean} **/
	public bool indexRecalculated;
	
	public LightmapInfo() {
		childIndex = (-(1));
		lightmapIndex = (-(1));
		this.lightmapScaleOffset = new Vector4(1,1,0,0);
	}
}
