// Starts a game the way the host does (same options, scenes and frame clock), with a fresh save folder per test.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>A host on a new save folder (or the given one, to play on a saved game), started.</summary>
	public static Host Start(string game = "lanlemex", string saves = null, params string[] args)
	{
		Engine.Reset();
		Engine.ThrowExceptions = false;
		saves ??= Path.Combine(Path.GetTempPath(), "hex-tests", Guid.NewGuid().ToString("N"));
		var options = HostOptions.Parse(args);
		options.game = game;
		options.saves = saves;
		var host = new Host(options);
		StringManager.refreshLang();
		host.Start();
		return host;
	}

	/// <summary>Runs host commands, one a line; fails on any script error they raise.</summary>
	public static string Run(this Host host, string commands)
	{
		var output = new StringBuilder();
		foreach (var line in commands.Split('\n')) output.Append(host.Execute(line));
		Assert.DoesNotContain("[error]", output.ToString());
		return output.ToString();
	}

	public static string Screen(this Host host) => host.Run("show");

	/// <summary>Restarts the host on the same saves, as a player quitting and starting again.</summary>
	public static Host Restart(this Host host, params string[] args)
	{
		host.Stop();
		return Start(host.options.game, host.options.saves, args);
	}
}
