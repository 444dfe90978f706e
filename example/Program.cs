/*
 * Command-line runner: it registers all scenes, loads the one named by the first argument (default
 * "title"), runs it for the given seconds (default 8), then prints every visible non-empty Text.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

static class Program {
	static void Main(string[] args) {
		Scenes.RegisterAll();
		Host.onSceneLoaded = s => Console.WriteLine("scene: " + s);
		Host.LoadScene(args.Length > 0 ? args[0] : "title");
		// The invariant culture makes "2.5" parse as 2.5 seconds whatever the system's locale.
		Host.Run(args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 8f);
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (t.enabled && t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)) Console.WriteLine(t.text);
	}
}
