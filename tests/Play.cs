using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene from the host, driven with the host's commands; log lines are kept.
/// </summary>
public class Play {
	public readonly List<string> Log = new List<string>();
	public readonly Host Host;

	public Play(int seed = 1) {
		Engine.Output = Log.Add;
		UnityEngine.Random.seed = seed;
		Host = new Host();
		Host.Frames(1);
	}

	public Scene Scene { get { return Host.Scene; } }

	public void Run(params string[] commands) {
		foreach (string command in commands) { Host.Run(command); }
	}

	/// <summary>
	/// Runs frames until the condition holds, for at most the given game time.
	/// </summary>
	public bool Until(Func<bool> condition, float seconds) {
		for (int i = 0; i < seconds * 60 && !condition(); i++) { Host.Frames(1); }
		return condition();
	}

	/// <summary>
	/// The active components of a type, in the order they were made.
	/// </summary>
	public static T[] All<T>() where T : Component {
		return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(T)), o => (T)o);
	}

	public static Enemy[] Enemies() {
		return Array.ConvertAll(GameObject.FindGameObjectsWithTag("Enemy"), go => go.GetComponent<Enemy>());
	}

	/// <summary>
	/// Presses the begin button and runs until the first enemy pops; returns it.
	/// </summary>
	public Enemy FirstEnemy() {
		Run("press BeginItem");
		Assert.True(Until(() => Enemies().Length > 0, 3));
		return Enemies()[0];
	}

	public static Transform Child(string path) {
		int slash = path.IndexOf('/');
		return GameObject.Find(path.Substring(0, slash)).transform.Find(path.Substring(slash + 1));
	}

	public static string Text(Transform line, string label) {
		return line.Find(label).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// The game time from an enemy's pop to its peak.
	/// </summary>
	public static float ToPeak(Enemy e) { return e.WaitTime + e.mAwakeTime + e.PeakTime; }

	/// <summary>
	/// Presses a key that number of frames from the enemy's peak. The key's frame sees the enemy as
	/// the frame before left it.
	/// </summary>
	public void KeyOffPeak(Enemy e, int frames) {
		Assert.True(Until(() => e.Elapsed - ToPeak(e) >= (frames - 0.5f) * Host.Step, 10));
		Run("key");
	}

	/// <summary>
	/// With auto play on, plays until the round's result opens, then steps through it with keys.
	/// </summary>
	public void PlayRound() {
		Assert.True(Until(() => Scene.RoundResult.gameObject.activeSelf, 120));
		Run("wait 3", "key", "wait 2");
	}
}
