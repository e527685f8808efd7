using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A delegate among the lines typed into Program.Main runs between them, in the live scene.
public class JobTests
{
	const string Level = "MainMenu.LevelSelection 0\nwait 0.375";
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
	public void LevelSelectionShowsLoadingAndStartsTheLevel()
	{
		string screen = Run("MainMenu.LevelSelection 3\nwait 0.375");
		Assert.Contains(" Loading=0.3 ", screen);
		Assert.Contains("Level: Counter=5 ", screen);
	}
}
