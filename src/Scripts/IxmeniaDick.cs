/*
 * Each frame, moves each bone onto its matching rigid transform, using the bone's starting
 * rotation as an offset applied after the rigid's rotation. bones needs at least as many entries
 * as rigids, and null rigids are skipped.
 */
using UnityEngine;

public class IxmeniaDick : MonoBehaviour {

	public Transform[] rigids;
	public Transform[] bones;
	private Quaternion[] boners;

	void Start () {
		boners = new Quaternion[bones.Length];
		for (int i = 0; i < bones.Length; i++){
			boners[i] = bones[i].rotation;
		}
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < rigids.Length; i++){
			if (rigids[i] != null) {
				bones[i].position = rigids[i].position;
				bones[i].rotation = rigids[i].rotation * boners[i];
			}
		}
	}
}
