using UnityEngine;

/// <summary>
/// The emote bubble of the emotion prefab: ShowEmoteIndex shows one emote's picture, CloseEmote
/// hides the bubble.
/// </summary>
[System.Serializable]
public class PopupEmote : MonoBehaviour
{
	// the bubble and the renderer that shows the picture
	public GameObject popupObject;
	public Renderer emoteRenderer;
	public Texture[] emoteTextures;

	[System.NonSerialized] public int currentEmoteIndex = -1;

	public virtual void ShowEmoteIndex(int index)
	{
		currentEmoteIndex = index;
		if (emoteRenderer && emoteTextures != null && index >= 0 && index < emoteTextures.Length)
			emoteRenderer.material.mainTexture = emoteTextures[index];
		if (popupObject)
			popupObject.SetActive(true);
	}

	public virtual void CloseEmote()
	{
		currentEmoteIndex = -1;
		if (popupObject)
			popupObject.SetActive(false);
	}
}
