/*
 * Draws one empty-labelled 200 by 30 button inside a GUILayout area at (100, 100) using the
 * assigned skin, ignoring whether it is clicked.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[global::System.Serializable]
public class ButtonGraphics : MonoBehaviour
{
    public GUISkin skin;
    public virtual void OnGUI()
    {
        GUI.skin = skin;
        GUILayout.BeginArea(new Rect(100, 100, 200, 200));
        GUILayout.Button(string.Empty, new GUILayoutOption[]{GUILayout.Width(200), GUILayout.Height(30)});
        GUILayout.EndArea();
    }
    public virtual void Main()
    {
    }
    public ButtonGraphics() : 
        base()
    {
    }
}
