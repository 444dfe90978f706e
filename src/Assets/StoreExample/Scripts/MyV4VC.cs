/*
 * Wraps AdColony rewarded video. Initialize registers the app with two zones, and PlayV4VCAd shows
 * an ad only if the zone has one, sending ShowResultAdColony to this object once a video has been
 * shown.
 */
using UnityEngine;

public class MyV4VC : MonoBehaviour {

	static string[] zones = { "vz00000000000000000001", "vz00000000000000000002" };

	public void Initialize() {
		AdColony.Configure("version:1.0,store:google", "app00000000000000000000", zones);
	}

	public static string getZoneID(int i) {
		return zones[i];
	}

	public bool PlayV4VCAd(string zone, bool prePopup, bool postPopup) {
		if (!AdColony.IsV4VCAvailable(zone)) return false;
		AdColony.OnVideoFinished = videoFinished;
		return AdColony.ShowV4VC(prePopup, zone);
	}

	void videoFinished(bool shown) {
		if (shown) SendMessage("ShowResultAdColony");
	}
}
