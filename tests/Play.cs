// Runs the player in a child process with a command script and its own data folder, and gives
// back what it printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Xunit;

public sealed class Play : IDisposable
{
	/// <summary> Level 1's first shot meets the bottom block, then the top one. </summary>
	public static readonly string[] FirstShot = { "wait 3.6", "tap" };

	/// <summary> The next pair of blocks, 45 degrees on, in line. </summary>
	public static readonly string[] NextShot = { "wait 0.733", "tap" };

	/// <summary> A shot into the gap the first shot left: it hits nothing. </summary>
	public static readonly string[] Miss = { "wait 3.6", "tap", "wait 0.2", "tap" };

	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public static string[] Script(params object[] parts)
	{
		List<string> lines = new List<string>();
		foreach (object part in parts)
		{
			if (part is string[] many) { lines.AddRange(many); } else { lines.Add((string)part); }
		}
		return lines.ToArray();
	}

	public string Run(params object[] script)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.Environment["GAME_DATA_DIR"] = DataDir;
		using (Process process = Process.Start(info))
		{
			process.StandardInput.Write(string.Join("\n", Script(script)) + "\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(60000));
			return output;
		}
	}

	/// <summary> Writes a saved game: each key's part as the game stores it. </summary>
	public void Save(string gamedata, string adsdata = null, string sound = null)
	{
		Dictionary<string, string> prefs = new Dictionary<string, string> { { "gamedata", gamedata } };
		if (adsdata != null) { prefs["adsdata"] = adsdata; }
		if (sound != null) { prefs["sound"] = sound; }
		Directory.CreateDirectory(DataDir);
		File.WriteAllText(Path.Combine(DataDir, "playerprefs.json"), JsonConvert.SerializeObject(prefs));
	}

	public Dictionary<string, string> Saved()
	{
		return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(DataDir, "playerprefs.json")));
	}

	/// <summary> The output cut at each look: [1] is the first look and what follows it. </summary>
	public static string[] Looks(string output)
	{
		return output.Split("Sky: ");
	}

	public void Dispose()
	{
		if (Directory.Exists(DataDir)) { Directory.Delete(DataDir, true); }
	}
}
