/*
 * Instantiates a grid of brick prefabs as children of this object on Awake, and draws the same
 * grid as wire-mesh gizmos in the editor with identical position math, so lay and OnDrawGizmos
 * must be changed together. The outer loop steps upward by columnMargin, the inner loop steps
 * sideways by rowMargin, odd lines shift by offset, and fencepost adds one extra brick to some
 * lines. Start hooks into GameplayManager: levelStart sets the active flag and playerStart makes
 * this object's Rigidbody2D non-kinematic.
 */
using UnityEngine;

/// <summary>
/// Generates and lays out bricks in a level.
/// </summary>
public class BrickLayer : MonoBehaviour {

    public GameObject brick;
    public int rows;
    public int columns;
    public float rowMargin = 0.8f;
    public float columnMargin = 0.4f;
    public float offset;
    public float scale = 0.7f;
    public MeshFilter gizmoMesh;
    public bool fencepost;

    private BoxCollider2D[] brickColliders;
    private bool active;
    private Transform head;

	void Awake () {
        lay();
	}

    void Start() {
        // With no GameplayManager nothing is subscribed, so the Rigidbody2D keeps its starting
        // kinematic setting.
        if (GameplayManager.instance != null) {
            GameplayManager.instance.levelStart += activate;
            GameplayManager.instance.playerStart += findRigid;
        }
    }

    /// <summary>
    /// Lays the bricks out in a grid.
    /// </summary>
    public void lay() {
        for (int j = 0; j < columns; j++) {
            if (fencepost && (rows % 2) == (j % 2) && (rows % 2) == 1) {
                Vector3 brickPos = transform.position + new Vector3(-1 * rowMargin + (offset * (j % 2)), j * columnMargin, 0) - new Vector3(rows * rowMargin / 2, columns * columnMargin / 2, 0); ;
                GameObject go = Instantiate(brick, brickPos * scale / 0.7f, Quaternion.identity) as GameObject;
                go.transform.parent = transform;
                go.transform.localScale = new Vector3(scale, scale, scale);
            }

            for (int i = 0; i < rows; i++) {
                // Position is the object's position plus the cell minus half the grid size, and
                // the whole sum, origin included, is multiplied by scale/0.7. Example with scale
                // 0.7, rows 4, rowMargin 0.8, offset 0: i=0 lands at position.x - 1.6 and i=3 at
                // position.x + 0.8.
                Vector3 brickPos = transform.position + new Vector3(i * rowMargin + (offset * (j % 2)), j * columnMargin, 0) - new Vector3(rows * rowMargin / 2, columns * columnMargin / 2, 0);
                GameObject go = Instantiate(brick, brickPos * scale / 0.7f, Quaternion.identity) as GameObject;
                go.transform.parent = transform;
                go.transform.localScale = new Vector3(scale, scale, scale);
            }

            if (fencepost && (rows % 2) == (j % 2) && (rows % 2) == 0) {
                Vector3 brickPos = transform.position + new Vector3(rows * rowMargin + (offset * (j % 2)), j * columnMargin, 0) - new Vector3(rows * rowMargin / 2, columns * columnMargin / 2, 0); ;
                GameObject go = Instantiate(brick, brickPos * scale / 0.7f, Quaternion.identity) as GameObject;
                go.transform.parent = transform;
                go.transform.localScale = new Vector3(scale, scale, scale);
            }
        }
    }

    public void activate() {
        active = true;
    }

    void OnDrawGizmos() {
        if (gizmoMesh != null) {
            for (int j = 0; j < columns; j++) {
                if (fencepost && (rows % 2) == (j % 2) && (rows % 2) == 1) {
                    Vector3 brickPos = transform.position + new Vector3( -1 * rowMargin + offset * (j % 2), j * columnMargin, 0) - new Vector3(rows * rowMargin / 2, columns * columnMargin / 2, 0);
                    Vector3 size = new Vector3(scale, scale, scale);
                    Gizmos.DrawWireMesh(gizmoMesh.sharedMesh, brickPos * scale / 0.7f, Quaternion.identity, size);
                }

                for (int i = 0; i < rows; i++) {
                    Vector3 brickPos = transform.position + new Vector3(i * rowMargin + offset * (j % 2), j * columnMargin, 0) - new Vector3(rows * rowMargin / 2, columns * columnMargin / 2, 0);
                    Vector3 size = new Vector3(scale, scale, scale);
                    Gizmos.DrawWireMesh(gizmoMesh.sharedMesh, brickPos * scale / 0.7f, Quaternion.identity, size);
                }

                if (fencepost && (rows % 2) == (j % 2) && (rows % 2) == 0) {
                    Vector3 brickPos = transform.position + new Vector3(rows * rowMargin + offset * (j % 2), j * columnMargin, 0) - new Vector3(rows * rowMargin / 2, columns * columnMargin / 2, 0); ;
                    Vector3 size = new Vector3(scale, scale, scale);
                    Gizmos.DrawWireMesh(gizmoMesh.sharedMesh, brickPos * scale / 0.7f, Quaternion.identity, size);
                }
            }
        }
    }

    /// <summary>
    /// Runs when the player starts; an object without a Rigidbody2D is left as it is.
    /// </summary>
    void findRigid() {
        Rigidbody2D rigid = GetComponent<Rigidbody2D>();
        if (rigid != null) {
            rigid.isKinematic = false;
        }
    }
}
