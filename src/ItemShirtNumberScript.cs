/*
 * Places a set of shirt number objects on a hero model, either an in-game player's or the shop
 * preview hero's, and shows or hides them. StartNumber records the owner, fills in the text and
 * activates the objects, and StopNumber deactivates them. LateUpdate keeps copying the hero's
 * model anchor through SyncPosition every frame.
 */
using UnityEngine;

[System.Serializable]
public class ItemShirtNumberScript : MonoBehaviour
{
    public GameObject[] objects;
    [System.NonSerialized]
    public int playerIndex = -999;

    public ItemShirtNumberScript()
    {

    }

    public virtual void StartNumber(int playerIndex_, int shirtNumber)
    {
        playerIndex = playerIndex_;
        SyncPosition();
        for (var i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(true);
            // Only the first five objects get text and are expected to have a TextMesh. Numbers
            // outside 1..99, such as 0 or 100, blank the text while the objects still turn on.
            if (i >= 0 && i <= 4)
                if (shirtNumber >= 1 && shirtNumber <= 99)
                    ((TextMesh)objects[i].GetComponent(typeof(TextMesh))).text = shirtNumber.ToString();
                else
                    ((TextMesh)objects[i].GetComponent(typeof(TextMesh))).text = string.Empty;
        }
    }

    public virtual void StopNumber()
    {
        for (var i = 0; i < objects.Length; i++)
            objects[i].SetActive(false);
    }

    public virtual void LateUpdate()
    {
        // Running in LateUpdate reads the hero pose after this frame's Update calls have moved it.
        SyncPosition();
    }

    public virtual void SyncPosition()
    {
        // The checks accept -1 for the preview, or an index inside players whose entry exists, has
        // an object and is not a spectator. Any other value leaves the transform unchanged.
        if (playerIndex == -1 || (playerIndex >= 0 && playerIndex < GameManager.instance.players.Length))
            if (playerIndex == -1 || (GameManager.instance.players[playerIndex].exist && GameManager.instance.players[playerIndex].@object && GameManager.instance.players[playerIndex].team != Team.Spec))
                if (playerIndex == -1 || GameManager.instance.players[playerIndex].@object)
                {
                    GameObject heroObject = null;
                    if (playerIndex == -1)
                        heroObject = ShopManager.instance.previewHeroObject;
                    else
                        heroObject = GameManager.instance.players[playerIndex].@object;
                    GameObject heroModelObject = (heroObject.GetComponent(typeof(Hero)) as Hero).heroModelObject;
                    GameObject heroModelObjectEmptyObject = (heroObject.GetComponent(typeof(Hero)) as Hero).heroModelObjectEmptyObject;
                    if (heroModelObjectEmptyObject)
                    {
                        transform.position = heroModelObjectEmptyObject.transform.position;
                        transform.rotation = heroModelObjectEmptyObject.transform.rotation;
                        // Scale copies the model's x but takes y from the model's z and z from the
                        // model's y, so a model scaled (1, 2, 3) gives (1, 3, 2).
                        var localScale = transform.localScale;
                        localScale.x = heroModelObject.transform.localScale.x;
                        transform.localScale = localScale;
                        localScale = transform.localScale;
                        localScale.y = heroModelObject.transform.localScale.z;
                        transform.localScale = localScale;
                        localScale = transform.localScale;
                        localScale.z = heroModelObject.transform.localScale.y;
                        transform.localScale = localScale;
                    }
                    // In racing modes the numbers of in-game players are moved to y -9000, far
                    // below the scene, while the preview hero keeps its number.
                    if (GameManager.instance)
                        if (GameManager.instance.isRacing || GameManager.instance.isRacingBall)
                            if (playerIndex >= 0)
                            {
                                var position = transform.position;
                                position.y = -9000f;
                                transform.position = position;
                            }
                }
    }
}
