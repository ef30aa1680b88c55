// The console host: `dotnet run --project example [-- solrelio|panel] [script] [--saves DIR] [--offline] ...`
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		var options = HostOptions.Parse(args);
		if (options.game == "panel") return PanelExample.Run();
		var host = new Host(options);
		// Commands come from the script file if one was named, else from standard input.
		TextReader reader = options.script != null ? new StreamReader(options.script) : Console.In;
		Console.WriteLine("[host] " + options.game + ", saves in " + options.saves);
		host.Start();
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			// Script lines are echoed so the output shows each command.
			if (options.script != null) Console.WriteLine("> " + line);
			var output = host.Execute(line);
			if (output.Length > 0) Console.Write(output);
			// Quit or the end of input ends the loop; Stop runs in both cases.
			if (host.Quit) break;
		}
		host.Stop();
		return 0;
	}
}
