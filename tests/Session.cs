using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Runs the example, the game's start, in its own process as a user would: options, then commands on
/// standard input. Each session has its own data folder, removed when the tests end.
/// </summary>
public sealed class Session
{
	public const string Boot = "boot";

	public string Output { get; private set; }
	public string Errors { get; private set; }
	public readonly string Data;

	static readonly System.Collections.Concurrent.ConcurrentBag<string> folders = new System.Collections.Concurrent.ConcurrentBag<string>();

	static Session()
	{
		AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
		{
			foreach (string folder in folders.Where(Directory.Exists)) Directory.Delete(folder, true);
		};
	}

	public Session()
	{
		Data = Path.Combine(Path.GetTempPath(), "coaster-test-" + Guid.NewGuid().ToString("N"));
		folders.Add(Data);
	}

	/// <summary>Runs the commands; with paid set, the billing stand-in is switched to paid first (StartupHook).</summary>
	public Session Run(string[] commands, string[] options = null, bool paid = false)
	{
		var start = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		foreach (string option in (options ?? new string[0]).Concat(new[] { "--data", Data })) start.ArgumentList.Add(option);
		if (paid) start.Environment["DOTNET_STARTUP_HOOKS"] = typeof(Session).Assembly.Location;
		using (Process process = Process.Start(start))
		{
			Task<string> errors = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(string.Join("\n", commands) + "\n");
			process.StandardInput.Close();
			Output = process.StandardOutput.ReadToEnd();
			Errors = errors.Result;
			Assert.True(process.WaitForExit(120000), "the example did not end");
		}
		return this;
	}

	public static Session Start(params string[] commands) => new Session().Run(commands);

	/// <summary>The output printed after the command that starts with this text.</summary>
	public string After(string command) => Output.Substring(Output.IndexOf("> " + command, StringComparison.Ordinal));

	/// <summary>The line of a shown object whose name is given.</summary>
	public string Line(string name, string from = null) =>
		(from == null ? Output : After(from)).Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(name + " ") || l.TrimStart() == name) ?? "";
}
