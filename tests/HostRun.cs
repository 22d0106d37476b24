using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start (Host.Run) in this process as a new launch: every static of the game, the
/// stand-ins and the host goes back to its first value, then the commands run.
/// </summary>
public static class HostRun
{
	static readonly List<(FieldInfo, object)> firstValues = new List<(FieldInfo, object)>();

	/// <summary>Takes the first values when the tests load, before any test changes one.</summary>
	[ModuleInitializer]
	internal static void TakeFirstValues()
	{
		foreach (Assembly a in new[] { typeof(Game).Assembly, typeof(UnityEngine.Engine).Assembly, typeof(Host).Assembly })
			foreach (Type t in a.GetTypes().Where(t => !t.ContainsGenericParameters))
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsLiteral) firstValues.Add((f, f.GetValue(null)));
	}

	/// <summary>Every static back to its first value and an empty scene: a new launch.</summary>
	public static void ResetStatics()
	{
		foreach ((FieldInfo f, object value) in firstValues) f.SetValue(null, value);
		UnityEngine.Engine.Reset();
	}

	/// <summary>The path of a new prefs file in the temporary folder.</summary>
	public static string NewPrefs()
	{
		return Path.Combine(Path.GetTempPath(), "maze-" + Guid.NewGuid().ToString("N") + ".prefs");
	}

	/// <summary>One launch with these commands (one a line); returns standard output.</summary>
	public static string Run(string commands, string prefs = null, string platform = "Android", Action beforeStart = null)
	{
		ResetStatics();
		beforeStart?.Invoke();
		StringWriter output = new StringWriter();
		List<string> args = new List<string> { "--platform", platform };
		if (prefs != null) args.AddRange(new[] { "--prefs", prefs });
		Host.Run(args.ToArray(), new StringReader(commands), output);
		return output.ToString();
	}
}
