using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps one world, so the tests play one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the arena that the example builds, step by step, as its input lines do.</summary>
static class Play
{
	public static void Steps(int count)
	{
		for (int i = 0; i < count; i++)
			Host.Step();
	}

	public static void Seconds(float seconds) => Steps((int)Math.Round(seconds / Time.deltaTime));

	/// <summary>Holds the key for one step and lets it go.</summary>
	public static void Press(KeyCode key)
	{
		Host.Hold(key);
		Host.Step();
		Host.Release(key);
	}

	public static bool StepUntil(Func<bool> done, int most)
	{
		for (int i = 0; i < most && !done(); i++)
			Host.Step();
		return done();
	}

	public static List<string> Clips(GameObject character) => Host.Played(character.GetComponent<AudioSource>()).Select(c => c.name).ToList();

	public static string Hearts()
	{
		string hearts = "";
		foreach (Transform heart in GameObject.FindGameObjectWithTag("Life").transform)
			hearts += heart.GetComponent<Image>().sprite.name[0];
		return hearts;
	}

	public static T Part<T>(GameObject owner, string path)
	{
		Transform t = owner.transform;
		foreach (string name in path.Split('/'))
			t = t.Find(name);
		return t.GetComponent<T>();
	}
}
