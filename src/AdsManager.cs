/*
 * Downloads a list of rotating ad images and cycles through the ones that match the player's
 * country. LoadAdsList is a coroutine that fetches a text list with one ad per line, builds a CAd
 * for each line, downloads the image only for lines whose countries match, and then sets adsDone.
 * Update waits for adsDone and advances a timer in unscaled time. When the current ad's time is
 * used up or its texture is missing, Update asks MyNextCountryIndex for the next matching index.
 * One instance survives scene loads, and dedicated servers discard it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One ad entry holds its downloaded image, how long it stays shown, and the country codes it is
/// limited to; null countries means any country.
/// </summary>
[Serializable]
public class CAd
{
	public Texture texture;

	public double time;

	public string[] countries;
}

[Serializable]
public class AdsManager : MonoBehaviour
{
	public Texture defTexture;

	[NonSerialized]
	public CAd[] ads;

	[NonSerialized]
	public int currentAdIndex = -1;

	[NonSerialized]
	public bool adsDone;

	[NonSerialized]
	public bool alreadyLoaded;

	[NonSerialized]
	public static AdsManager instance;

	/// <summary>
	/// Seconds the current ad has been shown, reset to zero on every switch.
	/// </summary>
	private double timer;

	public void Awake()
	{
		if (!instance)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
		if (GlobalManager.instance.isDedicated)
		{
			Destroy(gameObject);
		}
	}

	public void Update()
	{
		if (adsDone && ads != null && ads.Length > 0)
		{
			if (currentAdIndex == -1 || ads[currentAdIndex] != null)
			{
				timer += StaticVariables.UnscaledDeltaTimeOrPause();
				if (currentAdIndex == -1 || timer >= ads[currentAdIndex].time || !ads[currentAdIndex].texture)
				{
					currentAdIndex = MyNextCountryIndex();
					if (currentAdIndex > ads.Length - 1)
					{
						currentAdIndex = 0;
					}
					timer = 0;
				}
			}
		}
	}

	public IEnumerator LoadAdsList()
	{
		if (alreadyLoaded)
		{
			yield break;
		}
		adsDone = false;
		// The two random numbers in the query make each request URL differ.
		string url = StaticVariables.domain + "/tools/images.html?rnd=" + UnityEngine.Random.Range(1, 100000) + "_" + UnityEngine.Random.Range(1, 100000);
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null)
		{
			ads = null;
			adsDone = false;
			yield break;
		}
		string text = www.text;
		string[] lines = text.Split('\n');
		if (lines.Length > 0)
		{
			ads = new CAd[lines.Length];
			for (int i = 0; i < ads.Length; i++)
			{
				string[] parts = lines[i].Split(' ');
				ads[i] = new CAd();
				if (parts.Length <= 0)
				{
					continue;
				}
				// Each line holds an image URL, then seconds, then any number of country codes,
				// separated by spaces. A line with only a URL gets 10 seconds. A seconds field
				// that isn't a non-negative integer leaves time at 0, so Update skips that ad on
				// the next frame.
				if (parts.Length > 1)
				{
					int parsedTime = -1;
					if (int.TryParse(parts[1], out parsedTime) && parsedTime >= 0)
					{
						ads[i].time = Convert.ToDouble(parts[1]);
					}
				}
				else
				{
					ads[i].time = 10;
				}
				if (parts.Length > 2)
				{
					ads[i].countries = new string[parts.Length - 2];
					for (int k = 0; k < ads[i].countries.Length; k++)
					{
						ads[i].countries[k] = parts[k + 2];
					}
				}
				else
				{
					ads[i].countries = null;
				}
				// Here an empty local country code matches any list, so the image is still
				// downloaded.
				bool countryMatches = false;
				if (ads[i].countries == null || ads[i].countries.Length == 0)
				{
					countryMatches = true;
				}
				else
				{
					for (int m = 0; m < ads[i].countries.Length; m++)
					{
						if (ads[i].countries[m].ToUpper() == StaticVariables.countryCode.ToUpper() || StaticVariables.countryCode == string.Empty)
						{
							countryMatches = true;
							break;
						}
					}
				}
				// Ads for other countries keep their slot with no texture, so array indices stay
				// aligned with the list's lines.
				if (!countryMatches)
				{
					ads[i].texture = null;
					continue;
				}
				string imageUrl = parts[0];
				WWW imageWww = new WWW(imageUrl);
				yield return imageWww;
				if (!string.IsNullOrEmpty(imageWww.error) || imageWww.texture == null)
				{
					ads[i].texture = null;
				}
				else
				{
					Texture2D texture = new Texture2D(imageWww.texture.width, imageWww.texture.height, TextureFormat.RGB24, true);
					imageWww.LoadImageIntoTexture(texture);
					ads[i].texture = texture;
					ads[i].texture.filterMode = FilterMode.Trilinear;
					ads[i].texture.anisoLevel = 7;
					ads[i].texture.name = i.ToString();
				}
			}
		}
		Resources.UnloadUnusedAssets();
		adsDone = true;
		alreadyLoaded = true;
		yield return null;
	}

	/// <summary>
	/// Collects, in ascending order, every non-null ad whose country list is empty or contains the
	/// local code. It then returns the first of these after currentAdIndex, wrapping to the first
	/// match. Example: with matches 1, 3 and 4, a current index of 3 gives 4 and a current index of
	/// 4 gives 1. No match gives -1.
	/// </summary>
	public int MyNextCountryIndex()
	{
		List<int> matching = new List<int>();
		for (int e = 0; e < ads.Length; e++)
		{
			if (ads[e] == null)
			{
				continue;
			}
			bool countryMatches = false;
			if (ads[e].countries == null || ads[e].countries.Length == 0)
			{
				countryMatches = true;
			}
			else
			{
				for (int f = 0; f < ads[e].countries.Length; f++)
				{
					if (ads[e].countries[f].ToUpper() == StaticVariables.countryCode.ToUpper())
					{
						countryMatches = true;
						break;
					}
				}
			}
			if (countryMatches)
			{
				matching.Add(e);
			}
		}
		for (int e = 0; e < matching.Count; e++)
		{
			if (matching[e] > currentAdIndex)
			{
				return matching[e];
			}
			if (e == matching.Count - 1)
			{
				return matching[0];
			}
		}
		return -1;
	}
}
