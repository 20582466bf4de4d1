/*
 * Recolours the first two materials of this object's renderer with random colours every blinkTime
 * seconds. The timer uses StaticVariables.UnscaledDeltaTimeOrPause rather than Time.deltaTime. The
 * renderer needs at least two materials.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class BlinkingBall : MonoBehaviour
{
    public float blinkTime;
    private float blinkingGoalTimer;
    private Color blinkingColor;
    public virtual void Update()
    {
        blinkingGoalTimer += StaticVariables.UnscaledDeltaTimeOrPause();
        if (blinkingGoalTimer > blinkTime)
        {
            blinkingGoalTimer = 0;
            blinkingColor = new Color(Random.Range(0, 1f), Random.Range(0, 1f), Random.Range(0, 1f));
            // Reading Renderer.materials gives this renderer its own material instances, so other
            // objects that share the same material keep their colour.
            GetComponent<Renderer>().materials[0].SetColor("_Color", blinkingColor);
            blinkingColor = new Color(Random.Range(0, 1f), Random.Range(0, 1f), Random.Range(0, 1f));
            GetComponent<Renderer>().materials[1].SetColor("_Color", blinkingColor);
        }
    }
    public virtual void Main()
    {
    }
    public BlinkingBall() : 
        base()
    {
        // Because the timer starts far above any normal blinkTime, the first Update recolours at
        // once instead of waiting a full interval.
        blinkingGoalTimer = 9999f;
    }
}
