/*
 * Holds one chat line's text, which starts empty, and a timer for it.
 */
using System;

[Serializable]
public class CGameChatLine
{
    public float timer;
    public string str;

    public CGameChatLine()
    {
        str = string.Empty;
    }
}
