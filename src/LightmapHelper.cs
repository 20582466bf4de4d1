/*
 * Applies stored lightmap assignments to this object's child renderers. With saveData set, Awake
 * writes six lines per child renderer to a text file under Assets/Resources: child index, lightmap
 * index and the four scale-offset components. Otherwise it loads that file through Resources into
 * LightmapInfo records, AddLightmaps appends the lightmapFar and lightmapNear textures to the
 * scene's lightmaps and rewrites each record's index to its slot, and LoadDataToObject copies the
 * records onto the children. On a dedicated server only the texture references are cleared.
 */
using UnityEngine;
using System.IO;
using System;
using System.Globalization;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class LightmapHelper : MonoBehaviour
{
	public Texture2D[] lightmapFar;
	public Texture2D[] lightmapNear;
	public String fileName;
	public bool saveData;
	/** @type {StreamWriter} **/
	[NonSerialized]
	public StreamWriter writeFile;
	/** @type {Array} **/
	[NonSerialized]
	public Array lightmapInfo;
	public LightmapsMode lightmapsMode;
	/** @type {Array} **/
	[NonSerialized]
	public Array dynamicLightmapsTab;
	
	public LightmapHelper() {
	}
	
	public virtual void Awake ()
	{
		var i = 0;
		if ((GlobalManager.instance && GlobalManager.instance.isDedicated))
		{
			// Dedicated servers drop the texture references instead of loading anything.
			for (i = 0; (i < lightmapFar.Length); i++)
			{
				lightmapFar[i] = null;
			}
			for (i = 0; (i < lightmapNear.Length); i++)
			{
				lightmapNear[i] = null;
			}
		}
		else
		{
			if (saveData)
			{
				// The file sits under Assets/Resources, so the load branch finds it as
				// LightmapHelper/fileName without the extension.
				var _writeFile_File = File.CreateText("Assets/Resources/LightmapHelper/" + fileName + ".txt");
				writeFile = _writeFile_File;
				// Children without a Renderer write nothing, so the saved childIndex keeps each
				// record tied to the right child across gaps.
				for (i = 0; (i < this.transform.childCount); i++)
				{
					/** @type {Renderer} **/
					var renderer_4 = (this.transform.GetChild(i).GetComponent(typeof(Renderer)) as Renderer);
					SaveDataToFile(renderer_4, i);
				}
				writeFile.Close();
			}
			else
			{
				LightmapSettings.lightmapsMode = lightmapsMode;
				// An existing lightmapInfo list is kept and the parsed records are appended to it.
				if (lightmapInfo == null) { lightmapInfo = new Array();
				}
				dynamicLightmapsTab = new Array();
				/** @type {TextAsset} **/
				var lightmapHelperTextAsset = (Resources.Load((("LightmapHelper/" + fileName))) as TextAsset);
				/** @type {String[]} **/
				var parts = lightmapHelperTextAsset.text.Split("\n".ToCharArray());
				// Only complete six-line groups are read: 13 parts give records at 0 and 6, then i
				// = 12 would need part 17 and the loop stops.
				for (i = 0; ((i + 5) < parts.Length); i = (i + 6))
				{
					/** @type {LightmapInfo} **/
					var lightmapInfo_ = new LightmapInfo();
					/** @type {int} **/
					int childIndex;
					/** @type {int} **/
					int lightmapIndex;
					/** @type {float} **/
					float scaleX;
					/** @type {float} **/
					float scaleY;
					/** @type {float} **/
					float offsetX;
					/** @type {float} **/
					float offsetY;
					// A field that fails to parse keeps LightmapInfo's default.
					if (int.TryParse(parts[i], out childIndex))
					{
						lightmapInfo_.childIndex = childIndex;
					}
					if (int.TryParse(parts[(i + 1)], out lightmapIndex))
					{
						lightmapInfo_.lightmapIndex = lightmapIndex;
					}
					// Invariant culture matches how SaveDataToFile wrote the floats, so a decimal
					// point parses the same under any locale.
					if (float.TryParse(parts[(i + 2)], NumberStyles.Any, CultureInfo.InvariantCulture, out scaleX))
					{
						lightmapInfo_.lightmapScaleOffset.x = scaleX;
					}
					if (float.TryParse(parts[(i + 3)], NumberStyles.Any, CultureInfo.InvariantCulture, out scaleY))
					{
						lightmapInfo_.lightmapScaleOffset.y = scaleY;
					}
					if (float.TryParse(parts[(i + 4)], NumberStyles.Any, CultureInfo.InvariantCulture, out offsetX))
					{
						lightmapInfo_.lightmapScaleOffset.z = offsetX;
					}
					if (float.TryParse(parts[(i + 5)], NumberStyles.Any, CultureInfo.InvariantCulture, out offsetY))
					{
						lightmapInfo_.lightmapScaleOffset.w = offsetY;
					}
					lightmapInfo.Add(lightmapInfo_);
				}
				// AddLightmaps must run first: it rewrites each record's lightmapIndex to the slot
				// in the new lightmap list that LoadDataToObject then assigns.
				AddLightmaps();
				LoadDataToObject();
			}
		}
	}
	
	/// <summary>
	/// Needs writeFile open, as Awake's save branch provides; a null renderer writes nothing.
	/// </summary>
	public virtual void SaveDataToFile (Renderer renderer, int childIndex)
	{
		if ((saveData && renderer))
		{
			writeFile.WriteLine(childIndex);
			writeFile.WriteLine(renderer.lightmapIndex);
			writeFile.WriteLine(renderer.lightmapScaleOffset.x.ToString(CultureInfo.InvariantCulture));
			writeFile.WriteLine(renderer.lightmapScaleOffset.y.ToString(CultureInfo.InvariantCulture));
			writeFile.WriteLine(renderer.lightmapScaleOffset.z.ToString(CultureInfo.InvariantCulture));
			writeFile.WriteLine(renderer.lightmapScaleOffset.w.ToString(CultureInfo.InvariantCulture));
		}
	}
	
	public virtual void LoadDataToObject ()
	{
		// Each record's childIndex picks the child, whose renderer gets the stored index and all
		// four scale-offset components.
		for (/** @type {int} **/ var i = 0; (i < lightmapInfo.length); i++)
		{
			/** @type {Renderer} **/
			var renderer = (this.transform.GetChild((lightmapInfo[i] as LightmapInfo).childIndex).GetComponent(typeof(Renderer)) as Renderer);
			if (renderer)
			{
				renderer.lightmapIndex = (lightmapInfo[i] as LightmapInfo).lightmapIndex;
				{var _obj = renderer.lightmapScaleOffset;
					_obj.x = (lightmapInfo[i] as LightmapInfo).lightmapScaleOffset.x;renderer.lightmapScaleOffset = _obj;}
				{var _obj = renderer.lightmapScaleOffset;
					_obj.y = (lightmapInfo[i] as LightmapInfo).lightmapScaleOffset.y;renderer.lightmapScaleOffset = _obj;}
				{var _obj = renderer.lightmapScaleOffset;
					_obj.z = (lightmapInfo[i] as LightmapInfo).lightmapScaleOffset.z;renderer.lightmapScaleOffset = _obj;}
				{var _obj = renderer.lightmapScaleOffset;
					_obj.w = (lightmapInfo[i] as LightmapInfo).lightmapScaleOffset.w;renderer.lightmapScaleOffset = _obj;}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds LightmapSettings.lightmaps as the current entries followed by each lightmapFar
	/// texture not already present, paired with lightmapNear at the same position when there is
	/// one.
	/// </summary>
	public virtual void AddLightmaps ()
	{
		/** @type {LightmapData} **/
		LightmapData lightmapData_ = null;
		var j = 0;
		var i = 0;
		// Existing entries keep their slots at the front of the new list.
		for (i = 0; (i < LightmapSettings.lightmaps.Length); i++)
		{
			lightmapData_ = new LightmapData();
			lightmapData_ = LightmapSettings.lightmaps[i];
			dynamicLightmapsTab.Add(lightmapData_);
		}
		for (i = 0; (i < lightmapFar.Length); i++)
		{
			/** @type {int} **/
			var foundIndex = -(1);
			for (j = 0; (j < LightmapSettings.lightmaps.Length); j++)
			{
				// A far texture already in the scene reuses its slot instead of being added again.
				if ((LightmapSettings.lightmaps[j].lightmapLight == lightmapFar[i]))
				{
					foundIndex = j;
					break;
				}
			}
			if ((foundIndex == -(1)))
			{
				lightmapData_ = new LightmapData();
				lightmapData_.lightmapLight = lightmapFar[i];
				if ((i < lightmapNear.Length))
				{
					lightmapData_.lightmapDir = lightmapNear[i];
				}
				dynamicLightmapsTab.Add(lightmapData_);
				foundIndex = (dynamicLightmapsTab.length - 1);
			}
			// A record's stored index is read as a position in lightmapFar: with two scene
			// lightmaps and two new far textures, stored 0 becomes 2 and 1 becomes 3.
			// indexRecalculated stops a record rewritten to 2 at i = 0 from being remapped again
			// at i = 2; records holding -1 never match.
			for (j = 0; (j < lightmapInfo.length); j++)
			{
				if (((lightmapInfo[j] as LightmapInfo).lightmapIndex == i) && (!(lightmapInfo[j] as LightmapInfo).indexRecalculated))
				{
					(lightmapInfo[j] as LightmapInfo).lightmapIndex = foundIndex;
					(lightmapInfo[j] as LightmapInfo).indexRecalculated = true;
				}
			}
		}
		/** @type {LightmapData[]} **/
		var lightmapDataArray_ = new LightmapData[dynamicLightmapsTab.length];
		for (i = 0; (i < dynamicLightmapsTab.length); i++)
		{
			lightmapDataArray_[i] = (dynamicLightmapsTab[i] as LightmapData);
		}
		LightmapSettings.lightmaps = lightmapDataArray_;
	}
}
