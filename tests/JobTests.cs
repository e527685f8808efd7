/*
 * Drives Program.Main end to end and checks the status lines that Show prints. Each test passes
 * lines and delegates to Run, which redirects the console, feeds the lines through Script and
 * returns everything printed. Script gives Main one line at a time and runs any waiting delegates
 * first, after the previous line's frames and status line. The constructor resets static state
 * that outlives a Main run (saved prefs, reachability and the ad manager's instance), because
 * every test shares one process.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A delegate among the lines typed into Program.Main runs between them, in the live scene.
public class JobTests
{
	/// <summary>
	/// Selects level 0, then waits three frames so the asynchronous load can reach 0.9 and build
	/// Level.
	/// </summary>
	const string Level = "MainMenu.LevelSelection 0\nwait 0.375";
	/// <summary>
	/// Level 0 as first shown: counter 2, full health and no enemy yet.
	/// </summary>
	const string Fresh = "\nLevel: Counter=2 | health 10";
	const string Kill = "wait 1\nEnemy.Damage 10,0,0,0\nwait 5\nEnemy.Damage 10,0,0,0";

	public JobTests()
	{
		PlayerPrefs.SetInt("Sound", 0);
		PlayerPrefs.SetInt("LevelNo", 0);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		FacebookAdManager._instance = null;
	}

	static string Run(params object[] steps)
	{
		var output = new StringWriter();
		Console.SetOut(output);
		Console.SetIn(new Script(steps.SelectMany(s => s is string line ? line.Split('\n') : new[] { s }).ToArray()));
		Program.Main();
		return output.ToString();
	}

	class Script(object[] steps) : TextReader
	{
		int next;

		/// <summary>
		/// An assertion that fails inside a delegate surfaces from ReadLine, which Main calls
		/// outside its try block, so it ends Main and fails the test; after the last step, null
		/// ends the input.
		/// </summary>
		public override string ReadLine()
		{
			for (; next < steps.Length && steps[next] is Delegate check; next++)
			{
				check.DynamicInvoke();
			}
			return next < steps.Length ? (string)steps[next++] : null;
		}
	}

	[Fact]
	public void MainMenuOpensWithUnlockedLevels()
	{
		PlayerPrefs.SetInt("LevelNo", 2);
		Time.timeScale = 0;
		Assert.Contains(": SoundOnBtn Level0 Level1 Level2 Lock3 ", Run());
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SoundIsSavedAndPausesAudioInMenuAndLevel()
	{
		// The last delegate clears the pause just before the level is chosen, so "Level (muted)"
		// can only come from the saved Sound setting.
		Assert.Matches(@"\(muted\).*\nMainMenu:.*\n.*\(muted\)[\s\S]*Level \(muted\)", Run("MainMenu.SoundOff", () => Assert.Equal(1, PlayerPrefs.GetInt("Sound")),
			"MainMenu.SoundOn", () => Assert.Equal(0, PlayerPrefs.GetInt("Sound")), "MainMenu.SoundOff", () => AudioListener.pause = false, Level));
	}

	[Fact]
	public void LevelSelectionShowsLoadingAndStartsTheLevel()
	{
		string screen = Run("MainMenu.LevelSelection 3\nwait 0.375");
		Assert.Contains(" Loading=0.3 ", screen);
		Assert.Contains("Level: Counter=5 ", screen);
	}

	[Fact]
	public void MenuShowsAdOpensStoreAndQuits()
	{
		// Once Yes has asked to quit, Main reads no further line, so the final selection never
		// runs and no Loading appears.
		string screen = Run("MainMenu.Play\nwait 0.25\nMainMenu.Games\nMainMenu.Yes\nMainMenu.LevelSelection 3");
		Assert.DoesNotContain("Loading", screen);
		Assert.Contains("Interstitial ad shown.\nInterstitial ad loaded.\n", screen);
		Assert.Contains("details?id=com.example.zombies\n", screen);
	}

	[Fact]
	public void EnemiesSpawnEveryFiveSecondsUnderTheGameManager()
	{
		Assert.Contains("health 10" + Fresh + " | Enemy 10" + Fresh + " | Enemy 0.5 Move PlayerDead" + Fresh + " | Enemy 0.25 Move PlayerDead | Enemy 10\n",
			Run(Level, "wait 0.875\nwait 0.125\nwait 4.875\nwait 0.125", () => Assert.Equal(2, GameManager.Instance.transform.childCount)));
	}

	[Fact]
	public void EnemyChasesAndHurtsThePlayerOnlyWithinRange()
	{
		Assert.Contains("health 10 | Enemy 2.25\nLevel: Counter=2 | health 7 | Enemy 2\nLevel: Counter=2 | health 7 | Enemy 1.75 Move PlayerDead\n",
			Run(Level, "wait 1\nEnemy.DamagePlayer 3\nwait 3.875\nEnemy.DamagePlayer 3\nwait 0.125"));
	}

	[Fact]
	public void PlayerDeathStopsEnemiesAndSpawnsAndShowsGameOverTwoSecondsLater()
	{
		Assert.Matches(@"(Level: Counter=2 \| health 0 \| Enemy 2 Move\n){2}.* shown.\n.*\nLevel: GameOverMenu Counter=2 \| health 0 \| Enemy 2 Move\n",
			Run(Level, "wait 5\nEnemy.DamagePlayer 10\nwait 1.75\nwait 0.375"));
	}

	[Fact]
	public void ShotsBleedAndKillAndMalformedShotsThrowFirst()
	{
		CultureInfo.CurrentCulture = new("de-DE");
		// Under de-DE the dotted arguments still convert and Show prints "3,5"; the one-value shot
		// fails with an index error, so health stays 10 - 4.5 = 5.5.
		string screen = Run(Level, "wait 1\nEnemy.Damage 4.5,1,1.5,3\nEnemy.Damage 4", () => Assert.Equal(5.5, GameObject.Find("Enemy").GetComponent<EnemyMovement>().currentHealth),
			"wait 0.875\nEnemy.Damage 5.5,0,0,0\nwait 2.75\nwait 0.125");
		Assert.Contains("| Enemy 10 | Blood 3,5\nError: Index", screen);
		Assert.Contains("| Enemy 8,25\nPlaying ZombieDeath", screen);
		Assert.Contains("Ragdoll 8,25\nLevel: Counter=1 | health 10\n", screen);
	}

	[Fact]
	public void LastKillCompletesTheLevelAndNeverLowersTheUnlock()
	{
		Assert.Contains("Level: Counter=0 | health 10 | Ragdoll 10\nInterstitial ad shown.\nInterstitial ad loaded.\nLevel: LevelCompleteMenu Counter=0 | health 10 | Ragdoll 10\nLevel: LevelCompleteMenu Counter=0 | health 10\n",
			Run(Level, Kill, "wait 1.75\nwait 0.375\nwait 5"));
		Assert.Equal(1, PlayerPrefs.GetInt("LevelNo"));
		PlayerPrefs.SetInt("LevelNo", 5);
		Run(Level, Kill, "wait 2.5");
		Assert.Equal(5, PlayerPrefs.GetInt("LevelNo"));
	}

	[Fact]
	public void PauseStopsTimeAndResumeRunsIt()
	{
		// Three equal lines show the enemy standing still at 9.25 through Pause and a five-second
		// wait; one frame after Resume it is at 9.
		string line = Fresh + " | Enemy 9.25";
		Assert.Contains(line + line + line + Fresh + " | Enemy 9\n", Run(Level, "wait 1.5\nGameManager.Pause\nwait 5\nGameManager.Resume"));
	}

	[Fact]
	public void NextStopsAtTheLastLevelRestartReplaysAndHomeGoesBack()
	{
		string last = "\nLevel: Counter=21 | health 10";
		Assert.Contains("=20 | health 10" + last + last + last + " | Enemy 10" + last + "\nAdViewTest was destroyed!\nMainMenu: ",
			Run("MainMenu.LevelSelection 18\nwait 0.375\nGameManager.Next\nGameManager.Next\nwait 1\nGameManager.Restart\nGameManager.Home"));
	}

	[Fact]
	public void AdsRetryFailedLoadsAndShowOnlyWhenReachable()
	{
		int requests = FacebookAdManager.adCount;
		AudienceNetwork.InterstitialAd.failNextLoad = "No fill";
		Application.internetReachability = NetworkReachability.NotReachable;
		// One failed load and its retry make two requests; with no reachability nothing is shown,
		// and the dispose and destroy lines come from Main's final teardown.
		string screen = Run("MainMenu.Play\nwait 0.25");
		Assert.Equal(requests + 2, FacebookAdManager.adCount);
		Assert.DoesNotContain("shown", screen);
		Assert.EndsWith("disposed.\nAdViewTest was destroyed!\n", screen);
	}
}
