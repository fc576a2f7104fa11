using UnityEngine;

public static class ColorExtensions
{
	/// <summary>
	/// "#RRGGBB", as rich text colour tags take it.
	/// </summary>
	public static string ToRGBHex(this Color color)
	{
		Color32 c = color;
		return "#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
	}
}
