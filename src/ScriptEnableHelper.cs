/*
 * Each frame on non-dedicated instances, sets the enabled state of a referenced component. For
 * FPSDisplayer the InfoDisplayer is enabled every frame; for RaceMiniMap the minimap is enabled
 * only while GameManager reports racing and disabled otherwise.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ScriptEnableHelper : MonoBehaviour
{
    public ScriptType scriptType;
    public Component comp;
    public virtual void Update()
    {
        if (!GlobalManager.instance.isDedicated)
        {
            // Without an assigned component the helper does nothing.
            if (!comp)
            {
                return;
            }
            if (scriptType == ScriptType.FPSDisplayer)
            {
                (comp as InfoDisplayer).enabled = true;
            }
            else
            {
                if (scriptType == ScriptType.RaceMiniMap)
                {
                    // A missing GameManager counts as not racing and disables the minimap.
                    if (GameManager.instance && GameManager.instance.isRacing)
                    {
                        (comp as RaceMiniMap).enabled = true;
                    }
                    else
                    {
                        (comp as RaceMiniMap).enabled = false;
                    }
                }
            }
        }
    }

    public virtual void Main()
    {
    }
}
