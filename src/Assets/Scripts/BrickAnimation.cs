/*
 * Gives a brick a random look and an optional drop-in. Start saves the resting spot with a small
 * random z offset and, when animate is on, moves the brick up to y 9. Lerp applies the random
 * rotation, mirroring, mesh and color. It then either eases the brick back down or tells
 * GameplayManager at once that the brick is done.
 */
using UnityEngine;
using System.Collections;

public class BrickAnimation : MonoBehaviour {

	Vector3 savePos;

	public MeshFilter mesh;
	
	public bool animate = true;
	public bool rotate = true;
	public bool scale = true;
	public int matNum;

	MeshRenderer m;

	// Use this for initialization
	void Start () {
		savePos = transform.position + new Vector3(0, 0, Random.Range(-0.05f, 0.05f));
		if(animate){
			transform.position = new Vector3(transform.position.x, 9, transform.position.z);
		}else{
			transformations();
		}
	}

	public void Lerp(){
		transformations();
		if(animate){
			StartCoroutine(lerp());
		}else if(GameplayManager.instance != null){
			GameplayManager.instance.brickDoneLerping();
		}
	}

	IEnumerator lerp(){
		// The base delay grows with the height of the rest spot: y 2 adds 1 s and y -2 adds none,
		// plus up to 0.3 s at random.
		yield return new WaitForSeconds(Random.Range(0, 0.3f) + ((savePos.y + 2)/4));

		float l = 0.01f;
		while(transform.position.y - savePos.y > 0.01f){
			// l grows by a seventh each frame, so the easing speeds up until the brick is within
			// 0.01 above its spot.
			l += l/7;
			transform.position = Vector3.Lerp(transform.position, savePos, l);
			yield return null;
		}

		transform.position = savePos;
		if(GameplayManager.instance != null){
			GameplayManager.instance.brickDoneLerping();
		}

		// Only this component is removed and the brick stays.
		Destroy (this);
	}

	void transformations(){
		int chance1 = Random.Range(0, 2);
		int chance2 = Random.Range(0, 2);
		int chance3 = Random.Range(0, 2);
		int chance4 = Random.Range(0, 2);
		int color = Random.Range(0, 3);
		if(rotate){
			transform.Rotate(new Vector3(0, 0, chance1 * 180));
		}
		if(scale){
			// Each axis is mirrored on its own with a 50% chance.
			transform.localScale = new Vector3((chance2 * 2 - 1) * transform.localScale.x, (chance3 * 2 - 1) * transform.localScale.y, transform.localScale.z);
		}
		if(chance4 == 0 && mesh != null){
			mesh.mesh = ParticleManager.instance.altbrick;
		}

		if(transform.childCount > 0){
			m = transform.GetChild(0).GetComponent<MeshRenderer>();
		}
		if(m != null){
			if(matNum != -1 && LevelStyle.instance != null && LevelStyle.instance.colors.Length > 0){
				MaterialPropertyBlock mpb = new MaterialPropertyBlock();
				// The color index runs from 0 to 2 and wraps on the palette length, so with two
				// colors index 2 maps to 0.
				mpb.SetColor("_Color", LevelStyle.instance.colors[color % LevelStyle.instance.colors.Length]);
				m.SetPropertyBlock(mpb);
			}
			DestroyBrick db = GetComponent<DestroyBrick>();
			if(db != null){
				if(matNum > -1){
					// The color is read from the shared material, not from the property block set
					// above.
					db.brickColor = m.sharedMaterial.color;
				}
			}
		}
	}
}
