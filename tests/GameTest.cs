/*
 * Gives every test the same starting point. The static constructor registers the scenes once. Each
 * test's constructor then deletes and reuses a per-process temp folder as the save path, resets
 * the host, and clears the static game, store, ad and UI state left by earlier tests. The helpers
 * load and run scenes, read visible texts, and map world points to screen pixels through the
 * orthographic main camera. Dispose fails the test if the host recorded any error.
 */
using System;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// Base of every test: the example's scenes, a fresh engine, a new game and an empty save folder.
public abstract class GameTest : IDisposable {
	static GameTest() { Scenes.RegisterAll(); Host.echo = false; }

	protected GameTest() {
		string dir = Path.Combine(Path.GetTempPath(), "smashy-tests-" + Environment.ProcessId);
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
		Application.persistentDataPath = dir;
		Host.Reset();
		GameManager.Clear();
		LevelManager.RELAY_MODE = false;
		LevelManager.RELAY_DEAD = new bool[13];
		EndLevelUI.tries = 0;
		GUIManager.newSmashy = 0;
		ChooseWorld.unlock = 0;
		ChooseWorld.able = AudioManager.settingenabled = AudioManager.comboenabled = true;
		LevelStyle.simple = false;
		SoomlaStore.paid = false;
		Advertisement.result = ShowResult.Finished;
		SoomlaStore.asked.Clear();
		StoreEvents.OnItemPurchased = null;
		StoreEvents.OnRestoreTransactionsFinished = null;
		EndLevelUI.timeOfLastAd = -1000000;
		EndLevelUI.showed_the_ad = EndLevelUI.watched_the_ad = ChooseSmashy.locked = ChooseSmashy.recentdeath = false;
	}

	public virtual void Dispose() { Assert.Empty(Host.errors); }

	protected static void Load(string scene, float seconds = 0) { Host.LoadScene(scene); Host.Run(seconds); }

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	protected static string[] Texts() {
		return UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)).Select(t => t.text).ToArray();
	}

	protected static bool Shows(string s) { return Texts().Any(t => t.Contains(s)); }

	// A finger pressed at one world point and lifted at another, as the player draws a trampoline.
	protected static void Draw(Vector2 from, Vector2 to) {
		Host.SetMouse(Screen(from), true);
		Host.Step();
		Host.SetMouse(Screen(to), true);
		Host.Step();
		Host.SetMouse(Screen(to), false);
		Host.Step();
	}

	protected static Vector3 Screen(Vector2 world) {
		Camera c = Camera.main;
		// k is pixels per world unit, because the orthographic size is half the visible height. On
		// a 600-pixel-high screen with size 5, k is 60, and the camera's position lands at the
		// screen centre.
		float k = UnityEngine.Screen.height / (2 * c.orthographicSize);
		return new Vector3((world.x - c.transform.position.x) * k + UnityEngine.Screen.width / 2, (world.y - c.transform.position.y) * k + UnityEngine.Screen.height / 2, 0);
	}
}
