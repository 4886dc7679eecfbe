using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The stand-in engine is one global world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh world: the splash scene (music, pool holder) first, then its own scene
/// loaded as the game would. A test fails if a script threw along the way.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest () {
		Host.Setup();
	}

	public void Dispose () {
		Assert.Empty(Engine.Errors);
	}

	protected static void Load (string scene) {
		if (Application.loadedLevel < 0 && scene != Engine.SceneName(0))
			Application.LoadLevel(0);
		Application.LoadLevel(scene);
	}

	protected static string Scene { get { return Application.loadedLevelName; } }

	protected static GameObject Find (string name) {
		GameObject go = Engine.Find(name);
		Assert.True(go != null, "no object named " + name);
		return go;
	}

	/// <summary>
	/// The pooled copies of a prefab under the pool holder, active ones or despawned ones.
	/// </summary>
	protected static List<Transform> Spawned (string prefab, bool active = true) {
		List<Transform> found = new List<Transform>();
		foreach (Transform c in Find("GameStuff").transform)
			if (c.name == prefab + "(Clone)" && c.gameObject.activeSelf == active)
				found.Add(c);
		return found;
	}

	protected static T Get<T> (string name) where T : class { return Find(name).GetComponent<T>(); }

	protected static string Text (string name) { return Get<TextMesh>(name).text; }

	protected static void Wait (float seconds) { Engine.Wait(seconds); }

	protected static void Key (KeyCode key) {
		Engine.PressKey(key);
		Engine.Step();
	}

	protected static void Button (string name) {
		Engine.PressButton(name);
		Engine.Step();
	}

	/// <summary>
	/// A click on the screen pixel where the main camera shows the object.
	/// </summary>
	protected static void Click (string name) {
		Vector3 p = Build.ScreenPoint(Find(name).transform.position);
		Click(p.x, p.y);
	}

	protected static void Click (float x, float y) {
		Engine.Click(x, y);
		Engine.Step();
	}

	protected static void Touch (string a, string b) { Engine.Touch(Find(a), Find(b)); }
	protected static void Part (string a, string b) { Engine.Part(Find(a), Find(b)); }
}
