// The start: builds the scenes, runs the frames, and turns typed lines into the engine's clicks, shots and events.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Handles one input line at a time, each followed by one status line from Show: "Name.Method
	/// argument" is sent to the first active object of that name and runs one frame, while "wait
	/// seconds" runs that many frames.
	/// </summary>
	public static void Main()
	{
		Application.identifier = "com.example.zombies";
		// Main runs again in the same process, once per test, so the flag is cleared first.
		Application.quit = false;
		SceneManager.scenes = new() { ("MainMenu", BuildMainMenu), ("Level", BuildLevel) };
		SceneManager.LoadScene(0);
		// The built-in first wait runs one frame, so scene 0 is built and printed before any input
		// is read; end of input or a quit request ends the loop.
		for (string line = "wait 0.125"; line != null; line = Application.quit ? null : Console.ReadLine())
		{
			string[] words = line.Split(' ', 2);
			try
			{
				if (words[0] != "wait")
				{
					// A word with no dot throws on target[1], and an unknown or inactive name
					// makes Find return null; both are caught below before any frame runs.
					string[] target = words[0].Split('.');
					GameObject.Find(target[0]).SendMessage(target[1], words.ElementAtOrDefault(1));
				}
				float seconds = words[0] == "wait" ? float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) : Engine.step;
				// "wait 0.375" runs 3 frames and "wait 0.1" runs none; multiples of 0.125 add up
				// exactly in binary.
				for (float t = Engine.step; t <= seconds; t += Engine.step)
				{
					Engine.Frame();
				}
			}
			catch (Exception e)
			{
				// GetBaseException unwraps the reflection wrapper from SendMessage, so the game
				// method's own message is printed.
				Console.WriteLine("Error: " + e.GetBaseException().Message);
			}
			Show();
		}
		// Gives awoken behaviours their OnDestroy and empties the object list for the next Main;
		// ToList copies the list because DestroyNow removes from it.
		GameObject.all.ToList().ForEach(o => o.DestroyNow());
	}

	static void Show()
	{
		// Numbers below use the current culture, so 3.5 prints as "3,5" under de-DE.
		string line = SceneManager.GetActiveScene().name + (AudioListener.pause ? " (muted):" : ":");
		var player = GameObject.FindGameObjectWithTag("Player");
		foreach (var o in GameObject.all.Where(o => o.activeSelf))
		{
			if (o.tag == "UI")
			{
				line += " " + o.name + ((o.GetComponent<Text>()?.text ?? o.GetComponent<Image>()?.fillAmount.ToString()) is string value ? "=" + value : "");
			}
			else if (o == player)
			{
				line += " | health " + player.GetComponent<vp_FPPlayerDamageHandler>().health;
			}
			else if (o.name is "Enemy" or "Blood" or "Ragdoll")
			{
				var animator = o.GetComponent<Animator>();
				line += $" | {o.name} {Vector3.Distance(o.transform.position, player.transform.position):0.##}" + (animator?.GetBool("Move") == true ? " Move" : "") + (animator?.GetBool("PlayerDead") == true ? " PlayerDead" : "");
			}
		}
		Console.WriteLine(line);
	}

	static void BuildMainMenu()
	{
		Make("FacebookAdManager").AddComponent<FacebookAdManager>().interstitialId = "placement-id";
		var menu = Make("MainMenu").AddComponent<MainMenu>();
		menu.SoundOnBtn = Make("SoundOnBtn", true, "UI");
		menu.SoundOffBtn = Make("SoundOffBtn", false, "UI");
		menu.loadingObj = Make("Loading", false, "UI");
		menu.Loadingstatus = menu.loadingObj.AddComponent<Image>();
		menu.LevelButton = Enumerable.Range(0, 20).Select(i => Make("Level" + i, false, "UI")).ToArray();
		menu.LevelLock = Enumerable.Range(0, 20).Select(i => Make("Lock" + i, true, "UI")).ToArray();
	}

	static void BuildLevel()
	{
		var spawnMain = Make("SpawnPoints");
		foreach (var position in new[] { new Vector3(10, 0, 0), new Vector3(0, 0, 10) })
		{
			var point = Make("SpawnPoint").transform;
			point.position = position;
			point.parent = spawnMain.transform;
		}
		var zombie = Make("Zombie", false);
		zombie.AddComponent<NavMeshAgent>();
		zombie.AddComponent<Animator>();
		var movement = zombie.AddComponent<EnemyMovement>();
		movement.ragdoll = Make("Ragdoll", false);
		movement.blood = Make("Blood", false);
		var manager = Make("GameManager").AddComponent<GameManager>();
		manager.enemy = new[] { zombie };
		manager.spawnMain = spawnMain;
		manager.LevelCompleteMenu = Make("LevelCompleteMenu", false, "UI");
		manager.GameOverMenu = Make("GameOverMenu", false, "UI");
		manager.TotalEnemyText = Make("Counter", true, "UI").AddComponent<Text>();
		// Holds 2 to 21, so level 3's counter starts at 5 and level 19's at 21.
		manager.totalEnemy = Enumerable.Range(2, 20).ToArray();
		manager.zombieDeathclip = new[] { new AudioClip { name = "ZombieDeath" } };
		manager.ad = manager.gameObject.AddComponent<AudioSource>();
		Make("Player", true, "Player").AddComponent<vp_FPPlayerDamageHandler>();
	}

	static GameObject Make(string name, bool active = true, string tag = null)
	{
		var o = new GameObject(name) { tag = tag };
		o.SetActive(active);
		return o;
	}
}
