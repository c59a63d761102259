using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the arena from standard input, one line at a time: &lt;steps&gt; [keys…] [mouse=X,Y]
/// [wheel=W] [restart]. The named keys are held for that many steps of 0.02 s and the others
/// released; after each line one status line is printed.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// Only an argument exactly equal to movement passes true, the flag the older-controls
		// tests also start with; anything else starts with false.
		Arena.Start(args.Contains("movement"));
		int steps = 0;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// A blank line is skipped with no status line printed for it.
			if (line.Trim().Length == 0)
				continue;
			if (!Read(line, out int count, out HashSet<KeyCode> keys, out Vector2? mouse, out float wheel, out bool restart))
			{
				Console.Error.WriteLine("skipped, can't read: " + line);
				continue;
			}
			if (restart)
			{
				// Restart runs before the keys and steps, and only while the panel is shown;
				// otherwise this line still plays its steps.
				if (Arena.Manager._restartPanel.activeSelf)
					Arena.Manager.RestartScene();
				else
					Console.Error.WriteLine("restart: the restart panel is not shown");
			}
			// Every key the line does not name is released, so a key stays held only while each
			// line names it again.
			foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
				if (keys.Contains(key))
					Host.Hold(key);
				else
					Host.Release(key);
			if (mouse.HasValue)
				Host.SetMouse(mouse.Value.x, mouse.Value.y);

			// Clips are counted before stepping so that only this line's clips are printed; a
			// source made during the steps has no entry and is read from its first clip.
			Dictionary<AudioSource, int> heard = Sources().ToDictionary(s => s, s => Host.Played(s).Count);
			for (int i = 0; i < count; i++, steps++)
			{
				// The wheel is given once, on the first step; with a count of 0 it is never given.
				if (i == 0 && wheel != 0)
					Host.SetWheel(wheel);
				Host.Step();
			}
			List<string> clips = new List<string>();
			foreach (AudioSource source in Sources())
				clips.AddRange(Host.Played(source).Skip(heard.TryGetValue(source, out int before) ? before : 0).Select(c => c.name));
			Console.WriteLine(Status(steps) + " clips=" + (clips.Count > 0 ? string.Join(",", clips) : "-"));
		}
	}

	static bool Read(string line, out int count, out HashSet<KeyCode> keys, out Vector2? mouse, out float wheel, out bool restart)
	{
		// A null separator splits on any whitespace; the blank-line check in Main guarantees
		// words[0].
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		keys = new HashSet<KeyCode>();
		mouse = null;
		wheel = 0;
		restart = false;
		// A count of 0 is allowed: keys and mouse are set and the status prints without a step.
		if (!int.TryParse(words[0], out count) || count < 0)
			return false;
		// Any other word fails the whole line; IsDefined turns away numbers that Enum.TryParse
		// accepts. A later wheel= or mouse= overrides an earlier one.
		foreach (string word in words.Skip(1))
		{
			if (word == "restart")
				restart = true;
			else if (word.StartsWith("wheel="))
			{
				if (!float.TryParse(word.Substring(6), NumberStyles.Float, CultureInfo.InvariantCulture, out wheel))
					return false;
			}
			else if (word.StartsWith("mouse="))
			{
				string[] xy = word.Substring(6).Split(',');
				if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
					|| !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
					return false;
				mouse = new Vector2(x, y);
			}
			else if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(typeof(KeyCode), key))
				keys.Add(key);
			else
				return false;
		}
		return true;
	}

	static IEnumerable<AudioSource> Sources()
	{
		foreach (Transform character in Arena.Characters)
			yield return character.GetComponent<AudioSource>();
	}

	/// <summary>Game time, hero, hearts, boss, archers alive of all, camera size, and what the end shows.</summary>
	static string Status(int steps)
	{
		CharacterStats hero = Arena.Hero.GetComponent<CharacterStats>();
		Vector3 at = Arena.Hero.transform.position;
		string hearts = "";
		foreach (Transform heart in GameObject.FindGameObjectWithTag("Life").transform)
			hearts += heart.GetComponent<Image>().sprite.name[0];
		CharacterStats boss = Arena.Boss.GetComponent<CharacterStats>();
		List<archerMove> archers = new List<archerMove>();
		foreach (Transform character in Arena.Characters)
			if (character.GetComponent<archerMove>())
				archers.Add(character.GetComponent<archerMove>());
		GameManager manager = Arena.Manager;
		// t is steps times the current Time.deltaTime: 50 steps at 0.02 s print t=1.00.
		string status = string.Format(CultureInfo.InvariantCulture,
			"t={0:0.00} hero=({1:0.00},{2:0.00}) life={3:0.#} hearts={4} boss={5:0.#} bar={6:0.00} archers={7}/{8} camera={9:0.#}",
			steps * Time.deltaTime, at.x, at.y, hero.life, hearts, boss.life, boss.bossHealth.fillAmount,
			archers.Count(a => !a.isDead), archers.Count, Camera.main.orthographicSize);
		if (manager.endGameBackground.gameObject.activeSelf)
			status += string.Format(CultureInfo.InvariantCulture, " end={0:0.00}", manager.endGameBackground.color.a);
		if (manager.winGameBackground.gameObject.activeSelf)
			status += string.Format(CultureInfo.InvariantCulture, " win={0:0.00}", manager.winGameBackground.color.a);
		if (manager._restartPanel.activeSelf)
			status += " restart";
		return status;
	}
}
