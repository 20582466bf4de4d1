/*
 * Shows a popup emote above either an in-game player or the shop preview hero and hides it after a
 * fixed time. StartEmotion opens the emote through the PopupEmote on the same object and starts
 * the timer. Each Update moves the object onto its owner, turns it toward a camera, and closes the
 * emote once the timer passes 3.5 seconds or a ball crowds it on screen. timer also serves as the
 * state: -1 means idle, and any value from zero up means an emote is showing or closing.
 */
using UnityEngine;

[System.Serializable]
public class ItemEmotion : MonoBehaviour
{
    [System.NonSerialized]
    public int playerIndex = -1;
    [System.NonSerialized]
    public float timer = -1f;
    [System.NonSerialized]
    public float duration = 3.5f;
    [System.NonSerialized]
    public bool isStopping = false;
    Transform cacheTransform;
    PopupEmote cachePopupEmote;

    public ItemEmotion()
    {

    }

    public virtual void Awake()
    {
        cacheTransform = transform;
        // StartEmotion and StopEmotion call into this cached component.
        cachePopupEmote = this.gameObject.GetComponent(typeof(PopupEmote)) as PopupEmote;
    }

    public virtual void Update()
    {
        if (GameManager.instance || playerIndex == -1)
            if (playerIndex >= 0)
            {
                if (GameManager.instance.players[playerIndex].exist)
                    if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
                    {
                        cacheTransform.position = GameManager.instance.players[playerIndex].cacheTransform.position;
                        if (Camera.main)
                            cacheTransform.LookAt(Camera.main.transform.position, Vector3.up);
                    }
            }
            else
            {
                if (ShopManager.instance.previewHeroObject)
                    cacheTransform.position = ShopManager.instance.previewHeroObject.transform.position;
                if (ShopManager.instance.previewCamera)
                    cacheTransform.LookAt(ShopManager.instance.previewCamera.transform.position, Vector3.up);
            }
        // For another player's emote on a client outside replay, the emote is cut short when its
        // owner is within emojiWorldDistance of a ball and also within emojiScreenDistance of it
        // on screen. Setting timer to 9999 lets the check below close it in the same frame.
        if (timer >= 0f)
            if (GlobalManager.instance && !GlobalManager.instance.isDedicated)
                if (Camera.main)
                    if (GameManager.instance)
                        if (playerIndex >= 0 && playerIndex != GameManager.instance.localPlayerIndex)
                            if (!ReplayManager.instance || !ReplayManager.instance.isPlaying)
                            {
                                Vector3 screenPos = Camera.main.WorldToScreenPoint(cacheTransform.position);
                                // Dividing by the pixel size turns both positions into 0..1
                                // viewport fractions, so emojiScreenDistance does not depend on
                                // resolution.
                                screenPos.x *= 1f / ((float)Camera.main.pixelWidth);
                                screenPos.y *= 1f / ((float)Camera.main.pixelHeight);
                                screenPos.z = 0;
                                for (var i = 0; i < GameManager.instance.currentBallsCount; i++)
                                    if (Vector3.Distance(cacheTransform.position, GameManager.instance.ballObjects[i].ballObject.transform.position) < StaticVariables.emojiWorldDistance)
                                    {
                                        Vector3 ballScreenPos = Camera.main.WorldToScreenPoint(GameManager.instance.ballObjects[i].ballObject.transform.position);
                                        ballScreenPos.x *= 1f / ((float)Camera.main.pixelWidth);
                                        ballScreenPos.y *= 1f / ((float)Camera.main.pixelHeight);
                                        ballScreenPos.z = 0;
                                        if (Vector3.Distance(screenPos, ballScreenPos) < StaticVariables.emojiScreenDistance)
                                        {
                                            timer = 9999f;
                                            break;
                                        }
                                    }
                            }
        if (timer >= 0f)
            timer += Time.unscaledDeltaTime;
        if (timer > 3.5f)
        {
            // A player emote goes idle at once, while a preview emote keeps counting until 4.5 and
            // cannot restart during that extra second.
            if (playerIndex >= 0 || timer > 4.5f)
                timer = -1f;
            if (!isStopping)
                StopEmotion(false);
            // Setting isStopping after StopEmotion has cleared it makes the preview close only
            // once. For example, at 3.6 it closes and sets the flag; at 4.5 timer becomes -1, and
            // the flag stays set until StartEmotion.
            if (playerIndex == -1 && timer >= 0f)
                isStopping = true;
        }
    }

    public virtual void StartEmotion(int emotionIndex)
    {
        // Only an idle emote can start, so a call while one is showing is ignored.
        if (timer == -1f)
        {
            timer = 0;
            cachePopupEmote.ShowEmoteIndex(emotionIndex);
            isStopping = false;
        }
    }

    public virtual void StopEmotion(bool resetTimer)
    {
        // Update passes false, which keeps the timer running and leaves the reset to idle to
        // Update.
        if (resetTimer)
            timer = -1f;
        cachePopupEmote.CloseEmote();
        isStopping = false;
    }
}
