// Starts a game the way the host does (same options, scenes and frame clock), with a fresh save folder per test.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	static readonly string root = Path.Combine(Path.GetTempPath(), "hex-tests");

	/// <summary>The save folders of an earlier run go first.</summary>
	static Play()
	{
		if (Directory.Exists(root)) Directory.Delete(root, true);
	}

	/// <summary>A new, empty save folder.</summary>
	public static string NewSaves() => Path.Combine(root, Guid.NewGuid().ToString("N"));

	/// <summary>A new save folder holding the given saved keys (key, JSON, key, JSON, ...).</summary>
	public static string Saves(params string[] keyJson)
	{
		var saves = NewSaves();
		Directory.CreateDirectory(Path.Combine(saves, "save"));
		for (int i = 0; i < keyJson.Length; i += 2)
			File.WriteAllText(Path.Combine(saves, "save", keyJson[i] + ".json"), keyJson[i + 1]);
		return saves;
	}

	/// <summary>A host on a new save folder (or the given one, to play on a saved game), started.</summary>
	public static Host Start(string game = "lanlemex", string saves = null, params string[] args)
	{
		Engine.Reset();
		Engine.ThrowExceptions = false;
		saves ??= NewSaves();
		var options = HostOptions.Parse(args);
		options.game = game;
		options.saves = saves;
		var host = new Host(options);
		StringManager.refreshLang();
		host.Start();
		return host;
	}

	/// <summary>Runs host commands, one a line, and returns all the host prints; fails on any script error they raise,
	/// a button that is not there or a mistyped command.</summary>
	public static string Run(this Host host, string commands)
	{
		var output = new StringWriter();
		var stdout = Console.Out;
		Console.SetOut(output);
		try
		{
			foreach (var line in commands.Split('\n')) output.Write(host.Execute(line));
		}
		finally
		{
			Console.SetOut(stdout);
		}
		foreach (var fault in new[] { "[error]", "no active button at", "unknown command" })
			Assert.DoesNotContain(fault, output.ToString());
		return output.ToString().Replace("\r", "");
	}

	public static string Screen(this Host host) => host.Run("show");

	/// <summary>Restarts the host on the same saves, as a player quitting and starting again.</summary>
	public static Host Restart(this Host host, params string[] args)
	{
		host.Stop();
		return Start(host.options.game, host.options.saves, args);
	}
}
