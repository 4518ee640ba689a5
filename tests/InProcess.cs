using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>For rule tests that build a few of the game's objects in this process: each starts with an empty
/// engine and its own data folder.</summary>
[Collection("Engine")]
public abstract class InProcess : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "coaster-unit-" + Guid.NewGuid().ToString("N"));

	protected InProcess()
	{
		Engine.Reset();
		Application.persistentDataPath = data;
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	/// <summary>What a new run of the program would have: the type's static fields back to their defaults.</summary>
	protected static void ResetStatics(Type type)
	{
		foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		}
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Step();
	}

	/// <summary>A GameController that is not started, for the game's classes that ask it about the device.</summary>
	protected static GameController Controller()
	{
		var go = new GameObject("GameController");
		go.SetActive(false);
		GameController controller = go.AddComponent<GameController>();
		IController<GameController>.Instance = controller;
		return controller;
	}
}
