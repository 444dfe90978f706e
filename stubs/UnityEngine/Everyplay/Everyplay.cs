// Stand-in for Everyplay (gameplay replay recording and sharing): a supported device that records nothing.
public static class Everyplay
{
	public static bool IsSupported() { return true; }
	public static void SetMetadata(string key, object value) { }
	public static void StopRecording() { }
	public static void ShowSharingModal() { }
}
