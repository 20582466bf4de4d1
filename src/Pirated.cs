/*
 * On start it opens the address in StaticVariables.domain. Every GUI pass then draws one
 * full-width label, just above mid-screen, in the skin's LabelTitle style.
 */
using System;
using UnityEngine;

[Serializable]
public class Pirated : MonoBehaviour
{
    public GUISkin guiSkin;
    public Pirated()
    {
    }

    public virtual void Start()
    {
        StaticVariables.OpenURLTop(StaticVariables.domain);
    }

    public virtual void OnGUI()
    {
        GUI.skin = guiSkin;
        GUI.Label(new Rect(0, Screen.height * 0.5f - 50, Screen.width, 50), "You can play the game at: www.soccergame.example",
            "LabelTitle");
    }

    public virtual void Main()
    {
    }
}
