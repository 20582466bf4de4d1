/*
 * Animates a crowd plane by stepping its texture x offset through four frames 0.25 wide, bouncing
 * back and forth every 0.05 s. Start picks a random first frame. With variation the texture is
 * mirrored and the offset kept negated, so each step un-negates, moves, and negates again.
 */
using System;
using UnityEngine;

[Serializable]
public class PlaneCrowd : MonoBehaviour
{
    public bool variation;
    /// <summary>
    /// Seconds since the last frame step; reset to zero after each step.
    /// </summary>
    float timer;

    /// <summary>
    /// True while frames run backwards toward offset 0.
    /// </summary>
    bool back;

    public PlaneCrowd()
    {
    }

    public virtual void Start()
    {
        // Integer Range excludes the max, so frame is 0 to 3, giving offsets 0, 0.25, 0.5 or 0.75.
        var frame = UnityEngine.Random.Range(0, 4);
        var offsetX = 0.25f * frame;
        var offset = GetComponent<Renderer>().materials[0].mainTextureOffset;
        offset.x = offsetX;
        GetComponent<Renderer>().materials[0].mainTextureOffset = offset;
        if (variation)
        {
            var scale = GetComponent<Renderer>().materials[0].mainTextureScale;
            // Scale -1 mirrors the texture, and the stored offset is negated with it, so frame 2
            // is stored as -0.5.
            scale.x = -1f;
            GetComponent<Renderer>().materials[0].mainTextureScale = scale;
            var mirroredX = GetComponent<Renderer>().materials[0].mainTextureOffset.x * -1;
            var mirroredOffset = GetComponent<Renderer>().materials[0].mainTextureOffset;
            mirroredOffset.x = mirroredX;
            GetComponent<Renderer>().materials[0].mainTextureOffset = mirroredOffset;
        }
    }

    public virtual void Update()
    {
        timer += StaticVariables.UnscaledDeltaTimeOrPause();
        if (!(timer < 0.05f))
        {
            if (variation)
            {
                // The negation is undone first so the bounce tests below see the positive frame
                // offset.
                var unmirroredX = GetComponent<Renderer>().materials[0].mainTextureOffset.x * -1;
                var unmirroredOffset = GetComponent<Renderer>().materials[0].mainTextureOffset;
                unmirroredOffset.x = unmirroredX;
                GetComponent<Renderer>().materials[0].mainTextureOffset = unmirroredOffset;
            }

            // Direction flips at the ends: at 0.75 it counts down and at 0 it counts up. Frames
            // therefore run 0, 0.25, 0.5, 0.75, 0.5, 0.25, 0, and then repeat.
            if (GetComponent<Renderer>().materials[0].mainTextureOffset.x >= 0.75f)
                back = true;
            else if (GetComponent<Renderer>().materials[0].mainTextureOffset.x <= 0) back = false;

            if (back)
            {
                var previousX = GetComponent<Renderer>().materials[0].mainTextureOffset.x - 0.25f;
                var previousOffset = GetComponent<Renderer>().materials[0].mainTextureOffset;
                previousOffset.x = previousX;
                GetComponent<Renderer>().materials[0].mainTextureOffset = previousOffset;
            }
            else
            {
                var nextX = GetComponent<Renderer>().materials[0].mainTextureOffset.x + 0.25f;
                var nextOffset = GetComponent<Renderer>().materials[0].mainTextureOffset;
                nextOffset.x = nextX;
                GetComponent<Renderer>().materials[0].mainTextureOffset = nextOffset;
            }

            if (variation)
            {
                var mirroredX = GetComponent<Renderer>().materials[0].mainTextureOffset.x * -1;
                var mirroredOffset = GetComponent<Renderer>().materials[0].mainTextureOffset;
                mirroredOffset.x = mirroredX;
                GetComponent<Renderer>().materials[0].mainTextureOffset = mirroredOffset;
            }

            timer = 0;
        }
    }

    public virtual void Main()
    {
    }
}
