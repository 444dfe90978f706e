/*
 * Shows a credits screen. It loads saved progress, then shows the steve object and story text only
 * when unlock flag 7 is set; otherwise it titles the screen CREDITS and clears the story.
 * Meanwhile a coroutine spawns each mesh from the SmashyMeshes resources folder with a name label.
 * title saves and loads the worlds scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Credits : MonoBehaviour {
	public GameObject name;
	public GameObject steve;
	public Text text;
	public Text story;

	public string[] smashycredits;

	void Start () {
		GameManager.Load();
		StartCoroutine(spawnSmashies());

		steve.SetActive(GameManager.unlockedsmashies[7]);
		if(!GameManager.unlockedsmashies[7]){
			text.text = "CREDITS";
			story.text = string.Empty;
		}
	}

	public void title(){
		GameManager.Save();
		Application.LoadLevel("worlds");
	}


	IEnumerator spawnSmashies(){
		yield return new WaitForSeconds(1f);
		Object[] smashies = Resources.LoadAll("SmashyMeshes");
		for(int i=0; i<smashies.Length; ++i){
			yield return new WaitForSeconds(0.1f);
			GameObject smashy = Instantiate(smashies[i]) as GameObject;
			smashy.transform.parent = transform;
			// Entries alternate sides and step down 1.5 units: i=0 sits at x=-2, y=-12 and i=1 at
			// x=2, y=-13.5. The label's x of 0.5 or -0.5 puts it beside its mesh.
			smashy.transform.localPosition = new Vector3(-2+4*(i%2),-12 - i*1.5f,0);
			GameObject credit = Instantiate(name);
			credit.transform.parent = transform;
			credit.transform.localPosition = new Vector3(.5f -1*(i%2),-12 - i*1.5f,0);
			// smashycredits needs at least as many entries as there are loaded meshes, paired by
			// load order.
			credit.GetComponent<Text>().text = smashycredits[i];
		}
	}
}
