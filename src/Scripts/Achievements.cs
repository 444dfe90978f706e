/*
 * Static registry of achievements, keyed by index, whose progress lives in
 * GameManager.achievements: a value counts up to its requirement, and -1 marks one already
 * redeemed. Begin tops up the coin achievements, then copies the stored progress into each entry.
 * showAchievement picks the first completed entry, and redeemAchievement marks it redeemed and
 * returns its value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class Achievements {

	/// <summary>
	/// Keys are the listed indices, gaps included, so callers must pass one of these.
	/// </summary>
	public static Dictionary<int, Cheevo> achievements = new Cheevo[] {
		new Cheevo(0, "SMASHING START", "Beat level 3 of a world", 25, 1),
		new Cheevo(1, 1, "STARGAZER", "Collect 30 stars", 50, 30),
		new Cheevo(2, "ACE", "Win a level without whiffing a shot", 50, 1),
		new Cheevo(3, "CLUTCH", "Win a level on your last trampoline", 50, 1),
		new Cheevo(4, 1, "STARSTRUCK", "Collect 90 stars", 75, 90),
		new Cheevo(5, 1, "SUPERNOVA", "Collect 180 stars", 100, 180),
		new Cheevo(6, 1, "GALAXY", "Collect all 270 stars", 200, 270),
		new Cheevo(7, 2, "PIGGY BANK", "Have 100 coins", 25, 100),
		new Cheevo(8, 2, "MONEYBAGS", "Have 250 coins", 50, 250),
		new Cheevo(9, 2, "TYCOON", "Have 500 coins", 100, 500),
		new Cheevo(12, "COUCH POTATO", "Watch 5 ads", 50, 5),
		new Cheevo(14, "HOT STUFF", "Score 30,000 on level 2-21 with Flamey", 100, 1),
		new Cheevo(15, "THRIFTY", "Beat level 1-13 with 4 trampolines left as Zappy", 100, 1),
		new Cheevo(16, "ROCK SOLID", "Score 20,000 on level 1-8 with Rocky", 100, 1),
		new Cheevo(19, "SPOOKED", "Beat level 2-5 with Spooky's power smash", 100, 1),
		new Cheevo(20, "EGGSPLOSION", "Beat level 1-25 with Bunny's super", 100, 1),
		new Cheevo(22, "NICE CATCH", "Catch a falling brick with a trampoline", 50, 1),
		new Cheevo(24, "COIN SHOWER", "Leave 10 coins flying when levels end", 50, 10),
		new Cheevo(25, "???", "A secret", 250, 1),
		new Cheevo(27, "BOSS SLAYER", "Beat the boss with 3 different smashies", 150, 3),
	}.ToDictionary(c => c.index);

	static Cheevo shown;

	/// <summary>
	/// Coin entries are topped up before every entry's progress is copied from the stored array.
	/// </summary>
	public static void Begin() {
		checkCoinAchievement();
		Initialize();
	}

	public static void Initialize() {
		foreach (Cheevo c in achievements.Values) c.progress = GameManager.achievements[c.index];
	}

	/// <summary>
	/// Redeemed entries (-1) are left alone. Others add n but stop at the requirement, so 28 of 30
	/// plus 5 gives 30.
	/// </summary>
	public static void addToAchievement(int i, int n = 1) {
		if (GameManager.achievements[i] >= 0)
			GameManager.achievements[i] = achievements[i].progress = Mathf.Min(achievements[i].requirement, GameManager.achievements[i] + n);
	}

	public static void addToAchievementGroup(int group, int n) {
		foreach (Cheevo c in achievements.Values) if (c.group == group) addToAchievement(c.index, n);
	}

	/// <summary>
	/// Raises each group 2 entry to the coin total and never lowers it: with 80 stored and 120
	/// coins it adds 40, which is capped at 100 for a requirement of 100.
	/// </summary>
	public static void checkCoinAchievement() {
		foreach (Cheevo c in achievements.Values)
			if (c.group == 2 && GameManager.achievements[c.index] < GameManager.coins) addToAchievement(c.index, GameManager.coins - GameManager.achievements[c.index]);
	}

	public static Cheevo showAchievement() {
		// Returns null when no entry is complete; redeemed entries hold -1, so they never match
		// again.
		shown = achievements.Values.FirstOrDefault(c => GameManager.achievements[c.index] >= c.requirement);
		return shown;
	}

	/// <summary>
	/// Uses the entry from the last showAchievement call, so this must follow a non-null result.
	/// </summary>
	public static int redeemAchievement() {
		GameManager.achievements[shown.index] = shown.progress = -1;
		return shown.value;
	}
}
