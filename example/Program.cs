using System;
using System.IO;

/// <summary>
/// The start: a console program that does Unity's part for the game (see Host). Options set the device
/// and the services; commands come on standard input, one a line.
/// </summary>
public static class Program
{
	const string Usage = "usage: Example [--device daydream|cardboard] [--magic-window] [--language English|Portuguese|Spanish|French|German|Chinese|Korean|Japanese|Russian]\n" +
		"       [--offline] [--account signed-in|signed-out|not-installed] [--storage granted|denied|ask] [--data DIR] [--cdn DIR]\n" +
		"       [--model DEVICE-MODEL] [--gpu GPU-NAME] [--logs]";

	public static int Main(string[] args)
	{
		Options options;
		try
		{
			options = Options.Parse(args);
		}
		catch (ArgumentException e)
		{
			Console.Error.WriteLine(e.Message);
			Console.Error.WriteLine(Usage);
			return 2;
		}

		var host = new Host(options);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!host.Execute(line)) break;
		}
		if (options.Data == null && Directory.Exists(UnityEngine.Application.persistentDataPath))
		{
			Directory.Delete(UnityEngine.Application.persistentDataPath, true);
		}
		return 0;
	}
}
