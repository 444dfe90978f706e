/*
 * Keeps the whole save game in static fields: per-smashy arrays, grids of 5 worlds by 31 levels,
 * and settings. The static constructor fills the challenge table, then Clear resets every field to
 * new-game values. Save writes each field named in SAVED to smashy.json by reflection. Load reads
 * them back into the arrays Clear allocated, so Clear must run before Load. The other methods
 * count stars, smashies and ads from these fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

public static class GameManager {

	public const int WORLDS = 5;

	public static class SmashyMonsterNames {
		public const int SmashyFairy = 4;
	}

	public static string[] smashies = { "Flamey", "Shelly", "Puff", "Rocky", "Dunky", "Cacty", "Zappy", "Steve", "Bunny", "Greedy", "Chilly", "Spooky", "Ixmenia" };
	/// <summary>
	/// Both tables swap 7 and 11 and keep the rest in place. That swap is its own inverse, so the
	/// sort and its reverse are equal.
	/// </summary>
	public static int[] smashysort = { 0, 1, 2, 3, 4, 5, 6, 11, 8, 9, 10, 7, 12 };
	public static int[] reversesort = { 0, 1, 2, 3, 4, 5, 6, 11, 8, 9, 10, 7, 12 };
	public static int[] UNLOCKSTARS = { 0, 30, 60, 90, 999 };
	public static int[,] CHALLENGES = new int[WORLDS, 31];

	public static bool[] unlockedsmashies, boughtsmashies;
	public static int[] smashyhearts, smashyMAXhearts, smashylove, activeChallenges;
	public static int[,,] smashystars;
	public static int currentSmashy, previousSmashy, trialSmashy, pachinkoSmashy;
	public static int coins, coinsSpentOnPachinko;

	public static int[,] highscores, stars;
	public static bool[,] unlockedlevels, watched_ad, currentChallenges;
	public static bool[] unlockedworlds;
	public static int currentworld;
	public static int[] currentlevel;

	public static bool[] tutorials, settings, FLAGS;
	public static int[] achievements;
	public static DateTime revive_timer;
	public static int last_ad, adAccumulator;
	public static float recentAd;
	public static bool update, loaded;

	public static bool fucked { get { return settings[0]; } }

	/// <summary>
	/// Each name must match a public static field, because Save and Load look it up with GetField.
	/// Fields left out, such as currentlevel, recentAd and loaded, keep their Clear values across a
	/// reload.
	/// </summary>
	static string[] SAVED = { "unlockedsmashies", "boughtsmashies", "smashyhearts", "smashyMAXhearts", "smashylove", "activeChallenges", "smashystars",
		"currentSmashy", "previousSmashy", "trialSmashy", "pachinkoSmashy", "coins", "coinsSpentOnPachinko", "highscores", "stars", "unlockedlevels",
		"watched_ad", "currentChallenges", "unlockedworlds", "currentworld", "tutorials", "settings", "FLAGS", "achievements", "revive_timer",
		"last_ad", "adAccumulator", "update" };

	static GameManager() {
		// Worlds 0 to 3 and levels 0 to 29 cycle through 1 to 12. For example, [0,1] is 2 and
		// [1,0] is 1 + 30 % 12 = 7. World 4 and column 30 stay 0.
		for (int w = 0; w < WORLDS - 1; w++)
			for (int l = 0; l < 30; l++)
				CHALLENGES[w, l] = 1 + (w * 30 + l) % 12;
		// Runs after the table is filled, because Clear reads CHALLENGES.
		Clear();
	}

	public static void Clear() {
		int n = smashies.Length;
		unlockedsmashies = new bool[n];
		unlockedsmashies[0] = true;
		boughtsmashies = new bool[n];
		smashyhearts = new int[n];
		smashyMAXhearts = new int[n];
		for (int i = 0; i < n; i++) smashyhearts[i] = smashyMAXhearts[i] = 3;
		smashylove = new int[n];
		activeChallenges = new int[n];
		smashystars = new int[n, WORLDS, 31];
		currentSmashy = previousSmashy = trialSmashy = pachinkoSmashy = 0;
		coins = coinsSpentOnPachinko = 0;
		highscores = new int[WORLDS, 31];
		stars = new int[WORLDS, 31];
		unlockedlevels = new bool[WORLDS, 31];
		watched_ad = new bool[WORLDS, 31];
		currentChallenges = new bool[WORLDS, 31];
		for (int w = 0; w < WORLDS; w++) {
			unlockedlevels[w, 0] = true;
			// Only cells the static constructor filled start as current challenges.
			for (int l = 0; l < 31; l++) currentChallenges[w, l] = CHALLENGES[w, l] > 0;
		}
		unlockedworlds = new bool[WORLDS];
		unlockedworlds[0] = true;
		currentworld = 0;
		currentlevel = new int[WORLDS];
		tutorials = new bool[10];
		settings = new bool[] { false, true, true, true };
		FLAGS = new bool[10];
		achievements = new int[28];
		revive_timer = DateTime.MinValue;
		last_ad = adAccumulator = 0;
		recentAd = 0;
		update = loaded = false;
	}

	static string file { get { return Path.Combine(Application.persistentDataPath, "smashy.json"); } }

	public static void Save() {
		Dictionary<string, object> data = new Dictionary<string, object>();
		foreach (string s in SAVED) {
			object v = typeof(GameManager).GetField(s).GetValue(null);
			Array a = v as Array;
			// System.Text.Json can't write multidimensional arrays, so these are copied byte for
			// byte, row by row, into a flat array of the same element type. For example,
			// stars[5,31] becomes 155 ints.
			if (a != null && a.Rank > 1) {
				Array flat = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				Buffer.BlockCopy(a, 0, flat, 0, Buffer.ByteLength(a));
				v = flat;
			}
			data[s] = v;
		}
		File.WriteAllText(file, JsonSerializer.Serialize(data));
	}

	public static void Load() {
		// Set even when there is no save file, in which case every field keeps its Clear value.
		loaded = true;
		if (!File.Exists(file)) return;
		using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
		JsonElement root = doc.RootElement;
		foreach (string s in SAVED) {
			FieldInfo f = typeof(GameManager).GetField(s);
			// An array field is read as a one-dimensional array of its element type, so int[,,]
			// smashystars reads back as the flat int[] that Save wrote.
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType().MakeArrayType() : f.FieldType;
			// JsonElement.GetProperty throws KeyNotFoundException when a listed name is missing
			// from the file.
			object v = root.GetProperty(s).Deserialize(t);
			// Arrays are filled in place and keep the shape Clear gave them. A shorter saved array
			// leaves the tail at Clear's values, and a longer one makes BlockCopy throw.
			if (f.FieldType.IsArray) Buffer.BlockCopy((Array)v, 0, (Array)f.GetValue(null), 0, Buffer.ByteLength((Array)v));
			else f.SetValue(null, v);
		}
	}

	public static void unlockAll() {
		// Covers only worlds 0 to 3 and levels 0 to 29. Unplayed levels get one star and a high
		// score of at least 1000.
		for (int w = 0; w < WORLDS - 1; w++) {
			for (int l = 0; l < 30; l++) {
				unlockedlevels[w, l] = true;
				if (stars[w, l] == 0) {
					stars[w, l] = 1;
					highscores[w, l] = Mathf.Max(highscores[w, l], 1000);
				}
			}
			unlockedworlds[w] = true;
		}
	}

	public static void addCoin() { coins++; }
	public static void addCoin(int n) { coins += n; }
	public static void addCoins(int n) { coins += n; }
	public static void subtractCoin(int n) { coins -= n; }

	public static void addLove(int love) { smashylove[currentSmashy] += love; }

	public static void refreshAllHearts() {
		for (int i = 0; i < smashies.Length; i++) smashyhearts[i] = smashyMAXhearts[i];
	}

	public static GameObject smashyResourceLoader(int i) {
		// A challenge value of exactly 5 uses the skin from Resources when one exists, and the
		// mesh otherwise.
		if (activeChallenges[i] == 5) {
			UnityEngine.Object skin = Resources.Load("SmashySkins/" + smashies[i]);
			if (skin != null) return (GameObject)skin;
		}
		return (GameObject)Resources.Load("SmashyMeshes/" + smashies[i]);
	}

	public static int totalStars() {
		int s = 0;
		foreach (int x in stars) s += x;
		return s;
	}

	public static int totalStarsInLatestGroup() {
		// LastIndexOf finds the highest unlocked world, and its 31 level slots are summed.
		int w = Array.LastIndexOf(unlockedworlds, true), s = 0;
		for (int l = 0; l < 31; l++) s += stars[w, l];
		return s;
	}

	public static int howManySmashiesUnlocked() {
		int n = 0;
		foreach (bool b in unlockedsmashies) if (b) n++;
		return n;
	}

	public static int totalSmashies() { return howManySmashiesUnlocked(); }

	public static int getSmashiesAlive() {
		int n = 0;
		for (int i = 0; i < smashies.Length; i++) if (unlockedsmashies[i] && smashyhearts[i] > 0) n++;
		return n;
	}

	public static int getSmashiesDead() { return howManySmashiesUnlocked() - getSmashiesAlive(); }

	public static int getLevelsBeat() {
		int n = 0;
		foreach (int x in stars) if (x > 0) n++;
		return n;
	}

	public static int levelsSinceAd() { return last_ad; }

	public static float adPressedPct(int world) {
		int n = 0;
		for (int l = 0; l < 30; l++) if (watched_ad[world, l]) n++;
		// Gives a percentage of the first 30 levels: 3 watched gives 10.
		return n * 100f / 30f;
	}

	public static bool areAllSmashiesUnlocked() {
		for (int i = 0; i < smashies.Length; i++)
			if (!unlockedsmashies[i] && i != 7 && i != 9 && i != 12) return false;
		return true;
	}
}
