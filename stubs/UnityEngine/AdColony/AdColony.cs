// Stand-in for AdColony (video ads with rewards, V4VC): not available here; no zone ever has an ad.
public class AdColony
{
	public delegate void VideoFinishedDelegate(bool adShown);
	public static VideoFinishedDelegate OnVideoFinished;

	public static void Configure(string version, string appId, params string[] zoneIds) { }
	public static bool IsV4VCAvailable(string zone) { return false; }
	public static bool ShowV4VC(bool popup, string zone) { return false; }
}
