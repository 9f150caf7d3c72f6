// The start: a console program doing the engine's part. It loads the scene, runs frames in
// simulated time, takes typed commands one a line, and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Scene.Build();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) { continue; }
			switch (words[0])
			{
				case "wait":
					int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameTime);
					for (int i = 0; i < frames; i++) { Engine.RunFrame(); }
					break;
				case "tap":
					Engine.Tap();
					Engine.RunFrame();
					break;
				case "click":
					Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
					break;
				case "look":
					Look();
					break;
				case "background":
					Engine.SendToAll("OnApplicationPause", true);
					Engine.SendToAll("OnApplicationFocus", false);
					break;
				case "foreground":
					Engine.SendToAll("OnApplicationPause", false);
					Engine.SendToAll("OnApplicationFocus", true);
					break;
				case "quit":
					Engine.SendToAll("OnApplicationQuit");
					return;
				default:
					Console.WriteLine("commands: wait S, tap, click NAME [N], look, background, foreground, quit");
					break;
			}
		}
		Engine.SendToAll("OnApplicationQuit");
	}

	/// <summary> Shown: active, not scaled to nothing, and not under a disabled canvas. </summary>
	private static bool Visible(GameObject go)
	{
		if (!go.activeInHierarchy) { return false; }
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			Canvas canvas = t.GetComponent<Canvas>();
			if (t.localScale.x == 0f || (canvas != null && !canvas.enabled)) { return false; }
		}
		return true;
	}

	private static void Click(string name, int index)
	{
		Button button = Engine.Objects.Where(go => go.name == name && Visible(go))
			.Select(go => go.GetComponent<Button>()).Where(b => b != null && b.enabled).Skip(index - 1).FirstOrDefault();
		if (button == null)
		{
			Console.WriteLine("no button " + name + (index > 1 ? " " + index : string.Empty));
			return;
		}
		button.onClick.Invoke();
		Engine.RunFrame();
	}

	private static void Look()
	{
		List<string> shapes = new List<string>();
		Dictionary<string, int> counts = new Dictionary<string, int>();
		Color top = RenderSettings.skybox.GetColor("_ColorHigh"), bottom = RenderSettings.skybox.GetColor("_ColorLow");
		Console.WriteLine("Sky: " + top + " / " + bottom);
		if (Camera.main.transform.position != Scene.CameraPosition) { Console.WriteLine("Camera: " + Camera.main.transform.position); }
		foreach (GameObject go in Engine.Objects.Where(Visible))
		{
			Text text = go.GetComponent<Text>();
			TextMesh mesh = go.GetComponent<TextMesh>();
			Image image = go.GetComponent<Image>();
			if (text != null) { Console.WriteLine(go.name + ": " + text.text); }
			if (mesh != null) { Console.WriteLine(go.name + ": " + mesh.text); }
			if (go.GetComponent<Button>() != null) { Console.WriteLine("[" + go.name + "]"); }
			if (image != null && image.fillAmount < 1f) { Console.WriteLine(go.name + ": " + Mathf.RoundToInt(image.fillAmount * 100f) + "%"); }
			else if (image != null && image.color != Color.white) { Console.WriteLine(go.name + ": " + image.color); }
			MeshRenderer renderer = go.GetComponent<MeshRenderer>();
			if (renderer == null && go.GetComponent<SpriteRenderer>() == null) { continue; }
			string shape = go.name;
			if (renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.name != string.Empty)
			{
				shape += " [" + renderer.sharedMaterial.name + "]";
			}
			if (!counts.ContainsKey(shape)) { shapes.Add(shape); counts[shape] = 0; }
			counts[shape]++;
		}
		foreach (string label in GUI.Labels) { Console.WriteLine("GUI: " + label); }
		Console.WriteLine("3D: " + string.Join(", ", shapes.Select(s => s + " x" + counts[s])));
	}
}
