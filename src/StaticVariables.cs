using System.Text;
using UnityEngine;

/// <summary>
/// The game's constants, session values and helpers, shared by every scene.
/// </summary>
public static partial class StaticVariables
{
	// The smallest screen mode the game accepts: its menus are laid out for 960x600.
	public static int minWidth = 960;
	public static int minHeight = 600;

	// Colours of the codes ^0..^9 (^0 is white, the base colour).
	private static readonly string[] digitColors = {
		"ffffff", "ff3030", "30ff30", "4080ff", "ffff30", "30ffff", "ff40ff", "ff9020", "a0a0a0", "000000"
	};

	// Colours of the pro codes ^a..^z (^x is black, the shadow under a nick).
	private static readonly string[] letterColors = {
		"ff8080", "80ff80", "8080ff", "ffd700", "c0c0c0", "cd7f32", "ff69b4", "8a2be2", "00ced1", "7fff00", "ff4500", "1e90ff", "ff1493",
		"228b22", "daa520", "9400d3", "00fa9a", "dc143c", "4682b4", "d2691e", "6a5acd", "2e8b57", "b22222", "000000", "ffa07a", "20b2aa"
	};

	/// <summary>
	/// Turns the colour codes ^0..^9 (and ^a..^z when proColors is set) into rich-text colour
	/// tags. removeColors strips every code instead and adds no tag. ^0 returns to the label's own
	/// colour, unless autoAddWhite is set: then text before the first code and after ^0 is white.
	/// Without proColors a letter code is dropped and its text keeps the current colour. A ^ that
	/// is not followed by a code stays as it is.
	/// </summary>
	public static string ColorsToHTML(string str, bool removeColors = false, bool autoAddWhite = false, bool proColors = false)
	{
		if (string.IsNullOrEmpty(str))
			return str;
		StringBuilder sb = new StringBuilder(str.Length + 32);
		bool open = false;
		if (autoAddWhite && !removeColors && !(str.Length > 1 && str[0] == '^' && IsCode(str[1]))) {
			sb.Append("<color=#").Append(digitColors[0]).Append(">");
			open = true;
		}
		for (int i = 0; i < str.Length; i++) {
			char c = str[i];
			if (c != '^' || i + 1 >= str.Length || !IsCode(str[i + 1])) {
				sb.Append(c);
				continue;
			}
			char code = char.ToLowerInvariant(str[++i]);
			if (removeColors)
				continue;
			string color = null;
			if (code >= '0' && code <= '9') {
				if (code != '0' || autoAddWhite)
					color = digitColors[code - '0'];
			}
			else if (proColors)
				color = letterColors[code - 'a'];
			else
				continue;
			if (open)
				sb.Append("</color>");
			open = color != null;
			if (open)
				sb.Append("<color=#").Append(color).Append(">");
		}
		if (open)
			sb.Append("</color>");
		return sb.ToString();
	}

	private static bool IsCode(char c)
	{
		c = char.ToLowerInvariant(c);
		return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'z');
	}
}
