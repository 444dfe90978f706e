/*
 * Rebuilds this object's mesh as a 10 by 10 vertex grid, one unit apart, with random depth between
 * 0 and -2. UVs equal the grid coordinates, and each of the 81 cells is split into two triangles.
 */
using UnityEngine;

public class GenerateMesh : MonoBehaviour {

	MeshFilter meshF;
	// Use this for initialization
	void Start ()
	{
		meshF = GetComponent<MeshFilter>();
		Mesh mesh = meshF.mesh;

		Vector3[] points = new Vector3[10*10];
		Vector2[] uvs = new Vector2[10*10];
		for (int i = 0; i < 10; i++)
		{
			for (int j = 0; j < 10; j++)
			{
				// Vertex index is row*10+column, so row 2, column 3 is index 23.
				points[i*10+j] = new Vector3(j,i,-Random.value*2);
				uvs[i*10+j] = new Vector2(j,i);
			}
		}

		mesh.vertices = points;
		mesh.uv = uvs;

		int[] tris = new int[9*9*6];
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				// Each cell fills six slots starting at (i*9+j)*6; cell (0,0) gets triangles
				// 10,1,0 and 1,10,11.
				tris[(i*9+j)*6] = (i+1)*10+j;
				tris[(i*9+j)*6+1] = i*10+j+1;
				tris[(i*9+j)*6+2] = i*10+j;
				tris[(i*9+j)*6+4] = (i+1)*10+j;
				tris[(i*9+j)*6+5] = (i+1)*10+j+1;
				tris[(i*9+j)*6+3] = i*10+1+j;
			}
		}

		mesh.triangles = tris;

		mesh.RecalculateNormals();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
