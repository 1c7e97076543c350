// The host's input commands: what a person would do, turned into the stand-in engine's input and frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Takes one line: text after '#' is dropped, the rest is trimmed and split at the first space into
/// a command word and its argument, so 'click Canvas/ButtonSave # save' gives 'click' and
/// 'Canvas/ButtonSave'. A blank or comment-only line does nothing. A bad number or a missing object
/// throws, and Program.Main prints the error and reads on.
/// </summary>
public static class Commands
{
	public static void Run(string line)
	{
		int hash = line.IndexOf('#');
		string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "frames": Player.Frames(int.Parse(arg)); break;
			case "point": Point(arg); break;
			// A missing button number means the left button, 0.
			case "down": Input.SetMouseButton(arg == "" ? 0 : int.Parse(arg), true); break;
			case "up": Input.SetMouseButton(arg == "" ? 0 : int.Parse(arg), false); break;
			// Press and release each get a frame of their own, so they never both land between the
			// same two frames.
			case "click":
				Point(arg);
				Input.SetMouseButton(0, true);
				Player.Frame();
				Input.SetMouseButton(0, false);
				Player.Frame();
				break;
			case "keydown": Input.SetKey(arg, true); break;
			case "keyup": Input.SetKey(arg, false); break;
			case "key":
				Input.SetKey(arg, true);
				Player.Frame();
				Input.SetKey(arg, false);
				Player.Frame();
				break;
			case "axis":
				// The axis name may hold spaces and the value is the last word: 'axis Mouse
				// ScrollWheel 0.5' sets 'Mouse ScrollWheel' to 0.5. An argument with no space
				// throws.
				int space = arg.LastIndexOf(' ');
				Input.SetAxis(arg.Substring(0, space), float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture));
				break;
			case "set":
				string[] pv = arg.Split(new[] { ' ' }, 2);
				GameObject target = Find(pv[0]);
				string value = pv.Length > 1 ? pv[1] : "";
				// A slider takes the value as an invariant float; any other target has it written
				// as an input field's text, and an empty value clears that text.
				if (target.GetComponent<Slider>() != null) target.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
				else target.GetComponent<InputField>().text = value;
				break;
			case "dump": Dump(arg); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	/// <summary>
	/// Only objects active in the hierarchy are found, and a miss throws with the path in its
	/// message.
	/// </summary>
	static GameObject Find(string path)
	{
		GameObject g = GameObject.Find(path);
		if (g == null) throw new ArgumentException("no active object " + path);
		return g;
	}

	// A UI object gets the pointer and the mouse; a world object brings the mouse to the screen point of the top of its collider.
	static void Point(string path)
	{
		GameObject g = Find(path);
		if (g.transform is RectTransform)
		{
			Input.SetMousePosition(g.transform.position);
			EventSystem.PointAt(g);
			return;
		}
		EventSystem.PointAt(null);
		Bounds b = g.GetComponent<Collider>().bounds;
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(b.center.x, b.max.y, b.center.z)));
	}

	/// <summary>
	/// With a path, dumps that object's subtree; with none, dumps every active root of
	/// Player.Objects under its own name.
	/// </summary>
	static void Dump(string path)
	{
		if (path != "") Dump(Find(path).transform, path);
		else foreach (GameObject g in Player.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy)) Dump(g.transform, g.name);
	}

	static void Dump(Transform t, string path)
	{
		// An inactive object is skipped along with all of its children.
		if (!t.gameObject.activeInHierarchy) return;
		RectTransform rect = t as RectTransform;
		// The quoted text comes from the first of Text, InputField or Slider found on the object.
		string text = t.GetComponent<Text>() != null ? t.GetComponent<Text>().text : t.GetComponent<InputField>() != null ? t.GetComponent<InputField>().text
			: t.GetComponent<Slider>() != null ? t.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture) : null;
		Console.WriteLine(path + " " + (rect != null ? rect.anchoredPosition.ToString() : t.position.ToString()) + (text != null ? " \"" + text + "\"" : ""));
		foreach (Transform child in t) Dump(child, path + "/" + child.name);
	}
}
