/*
 * Invariant-culture text helpers and small vector and color math, used by level loading and the
 * UI.
 */
using System.Globalization;
using UnityEngine;

public static class ExtensionMethods {

	public static string FormatString(this string format, params object[] args) {
		return string.Format (CultureInfo.InvariantCulture, format, args);
	}

	/// <summary>
	/// Needs at least three parts after the split and ignores any extras, so '1, 2.5,3' gives (1,
	/// 2.5, 3).
	/// </summary>
	public static Vector3 FromString(this Vector3 v, string str, char separator) {
		string[] parts = str.Split (separator);
		return new Vector3 (
			float.Parse (parts[0].Trim (), CultureInfo.InvariantCulture),
			float.Parse (parts[1].Trim (), CultureInfo.InvariantCulture),
			float.Parse (parts[2].Trim (), CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Only T = Vector3 works; any other T throws InvalidCastException at the cast.
	/// </summary>
	public static T FromString<T>(this string str, char separator) {
		return (T)(object)default(Vector3).FromString (str, separator);
	}

	/// <summary>
	/// The result lies in [0, m) for positive m: -1 mod 4 is (-1 + 4) % 4 = 3.
	/// </summary>
	public static float Mod(this float f, float m) {
		return (f % m + m) % m;
	}

	public static Vector3 Round(this Vector3 v) {
		return new Vector3 (Mathf.Round (v.x), Mathf.Round (v.y), Mathf.Round (v.z));
	}

	public static Color Darker(this Color c, float factor) {
		return new Color (c.r * factor, c.g * factor, c.b * factor, c.a);
	}

	public static Color SetAlpha(this Color c, float alpha) {
		return new Color (c.r, c.g, c.b, alpha);
	}
}
