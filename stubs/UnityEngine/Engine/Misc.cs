// Stand-in for Unity (UnityEngine): logging, inspector attributes, layer names and URL escaping.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) => Host.Print(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Host.Print("Warning: " + message);
		public static void LogError(object message) => Host.Print("Error: " + message);
	}

	/// <summary>
	/// Only Unity's built-in layer names are known here, so a layer name defined in a project gives
	/// -1.
	/// </summary>
	public struct LayerMask { public static int NameToLayer(string layerName) => Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }, layerName); }

	public static class WWW {
		public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}
