/*
 * Lays bricks evenly along an arc centred on this object, then spins the ring. Rings that are not
 * the boss's build their bricks in Awake and draw the same layout as editor gizmos. Boss rings
 * instead look up the neck joint and receive their bricks later through spawnCircle, which also
 * counts the bricks in GameplayManager and sets the ring's angular velocity. Once GameplayManager
 * fires levelStart, Update rotates the ring every frame, and playerStart makes its Rigidbody2D
 * non-kinematic.
 */
using UnityEngine;

public class BrickCircle : MonoBehaviour {

	public GameObject brick;
	public float radius;
	public int bricks;
	public float rotSpeed;
	public float rotateAdj;
	public float arcDegrees = 360;
	public bool boss;

	public MeshFilter gizmoMesh;
	public float offsetDegrees = 0;

	private bool active = false;

	private BoxCollider2D[] brickColliders;
	private Transform head;

	void Awake () {
		if(!boss){
			circle();
		}else{
			head = GameObject.Find("Joint_Neck").transform;
		}
	}

	void Start(){
		if(GameplayManager.instance != null){
			GameplayManager.instance.levelStart += new GameplayManager.startLevel(activate);
			GameplayManager.instance.playerStart += new GameplayManager.startPlay(findRigid);
			// circle has already run in Awake with the inspector offset, so this reset only
			// affects later spawnCircle calls and the gizmos.
			offsetDegrees = 0;
		}
	}

	public void circle(){
		// The angle step is arc/bricks, so a 180-degree arc with 4 bricks puts them at 0, 45, 90
		// and 135 degrees plus the offset. For 360 degrees this keeps the last brick from landing
		// on the first, and the Z rotation follows the same step around the circle.
		float theta = 2 * Mathf.PI * (arcDegrees/360);
		for(int i = 0; i < bricks; i++){
			GameObject newBrick = Instantiate (brick, new Vector3(Mathf.Cos(theta/bricks * i + 2 * Mathf.PI * (offsetDegrees/360)) * radius + gameObject.transform.position.x, Mathf.Sin(theta/bricks * i + 2 * Mathf.PI * (offsetDegrees/360)) * radius + gameObject.transform.position.y, gameObject.transform.position.z), Quaternion.Euler(0, 0, 270 + arcDegrees / bricks * i + rotateAdj + offsetDegrees)) as GameObject;
			newBrick.transform.parent = gameObject.transform;
		}
	}

	public BoxCollider2D[] spawnCircle(GameObject brick, int bricks, float radius, float rotSpeed, bool metal){
		brickColliders = new BoxCollider2D[bricks];
		float theta = 2 * Mathf.PI * (arcDegrees/360);
		for(int i = 0; i < bricks; i++){
			Vector3 pos = new Vector3(Mathf.Cos(theta/bricks * i + 2 * Mathf.PI * (offsetDegrees/360)) * radius + gameObject.transform.position.x, Mathf.Sin(theta/bricks * i + 2 * Mathf.PI * (offsetDegrees/360)) * radius + gameObject.transform.position.y, gameObject.transform.position.z);
			GameObject newBrick = Instantiate (brick, pos, Quaternion.Euler(0, 0, 270 + arcDegrees / bricks * i + rotateAdj)) as GameObject;
			newBrick.transform.parent = gameObject.transform;
			GameplayManager.instance.bricks++;
			// Spawned boss bricks drop BrickAnimation, and their colliders are collected so the
			// caller gets them back.
			Destroy(newBrick.GetComponent<BrickAnimation>());
			brickColliders[i] = newBrick.GetComponent<BoxCollider2D>();
		}
		// This uses the same factor of 100 as Update's Rotate, so rotSpeed means the same rate in
		// degrees per second either way.
		GetComponent<Rigidbody2D>().angularVelocity = 100 * rotSpeed;
		return brickColliders;
	}

	public void activate(){
		active = true;
	}

	void OnDrawGizmos(){
		if(!boss){
			if(gizmoMesh != null){
				float theta = 2 * Mathf.PI * (arcDegrees/360);
				for(int i = 0; i < bricks; i++){
					Vector3 pos = new Vector3(Mathf.Cos(theta/bricks * i + 2 * Mathf.PI * (offsetDegrees/360)) * radius + gameObject.transform.position.x, Mathf.Sin(theta/bricks * i + 2 * Mathf.PI * (offsetDegrees/360)) * radius + gameObject.transform.position.y, gameObject.transform.position.z);
					Vector3 scale = new Vector3(0.7f, 0.7f, 1);
					Gizmos.DrawWireMesh(gizmoMesh.sharedMesh, pos, Quaternion.Euler(0, 0, 270 + arcDegrees / bricks * i + rotateAdj + offsetDegrees), scale);
				}
			}
		}
	}

	void Update(){
		if(active){
			gameObject.transform.Rotate(new Vector3(0, 0, rotSpeed * Time.deltaTime * 100));
		}
		if(boss){
		}

	}

	void findRigid(){
		Rigidbody2D rigid = GetComponent<Rigidbody2D>();
		if(rigid != null){
			rigid.isKinematic = false;
		}
	}
}
