// Runs the player in a child process with a command script and its own data folder, and gives
// back what it printed.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public sealed class Play : IDisposable
{
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public string Run(params string[] commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.Environment["GAME_DATA_DIR"] = DataDir;
		using (Process process = Process.Start(info))
		{
			process.StandardInput.Write(string.Join("\n", commands) + "\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(60000));
			return output;
		}
	}

	public void Save(string prefsJson)
	{
		Directory.CreateDirectory(DataDir);
		File.WriteAllText(Path.Combine(DataDir, "playerprefs.json"), prefsJson);
	}

	public string Saved()
	{
		return File.ReadAllText(Path.Combine(DataDir, "playerprefs.json"));
	}

	public void Dispose()
	{
		if (Directory.Exists(DataDir)) { Directory.Delete(DataDir, true); }
	}
}
