// Stand-in for Unity Ads (UnityEngine.Advertisements): always ready; each ad ends at once with `result` (watched to the end unless a test sets it).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static int shown;
		public static ShowResult result = ShowResult.Finished;

		public static bool IsReady() { return true; }
		public static bool IsReady(string placement) { return true; }

		public static void Show(string placement = null, ShowOptions options = null)
		{
			shown++;
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
