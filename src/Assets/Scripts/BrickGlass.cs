/*
 * Breaks at once on a special hit. Otherwise each hit lowers health and swaps the ice mesh, so
 * with health 2 the third hit breaks it.
 */
using UnityEngine;

public class BrickGlass : MonoBehaviour, IBrick {

	public Mesh ice1, ice2;

	public int health = 2;
	public void Collide(Ball b, int special){

		if(special > 0 || health == 0){
			AudioManager.instance.playSound(15);
			ParticleManager.instance.breakGlass(transform.position);
			Shake.instance.shake(0.5f, 1.0f);
			GetComponent<DestroyBrick>().die();
		}else{
			health--;
			if(health == 1){
				GetComponentInChildren<MeshFilter>().mesh = ice1;
			}else{
				GetComponentInChildren<MeshFilter>().mesh = ice2;
			}
			AudioManager.instance.playSound(18);
		}
	}
}
