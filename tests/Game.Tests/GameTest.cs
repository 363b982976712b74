// Each test starts from a fresh engine: every static of the game, the stand-ins and the start back at its first
// value, a fresh persistentDataPath, the start's levels registered and MainMenu loaded; the tests run one at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	protected readonly Commands play;

	// Every static field of the game, the stand-ins and the start, with its first value (collections start empty);
	// the engine's own state is Host.Reset's.
	static readonly List<KeyValuePair<FieldInfo, object>> statics = new[] { typeof(AI), typeof(HUDText), typeof(Commands) }
		.SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters && t != typeof(Host))
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

	protected GameTest()
	{
		foreach (var s in statics)
			s.Key.SetValue(null, s.Value is ICollection && !(s.Value is Array) ? Activator.CreateInstance(s.Value.GetType()) : s.Value);
		Host.Reset(1, dataPath);
		Levels.Register();
		play = new Commands();
		Application.LoadLevel("MainMenu");
		Host.Step();
		Host.Step();
		play.Flush();
	}

	public void Dispose()
	{
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	/// <summary>Runs the commands as a player types them; returns all they printed.</summary>
	protected string Do(params string[] lines)
	{
		return string.Join("\n", lines.Select(play.Run));
	}
}
