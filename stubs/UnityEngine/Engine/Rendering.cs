// Stand-in for Unity (UnityEngine): rendering kept as data (renderers, materials, meshes, sprites, lights, camera, particles, canvas, gizmos).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Sprite : Object { }

	public class Material : Object {
		public Color color = Color.white;
		[NonSerialized] internal Renderer owner;
		readonly Dictionary<string, object> props = new();
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; props = new(source.props); }
		public void SetColor(string n, Color c) { if (n == "_Color") color = c; else props[n] = c; }
		public Color GetColor(string n) => n == "_Color" ? color : props.TryGetValue(n, out var v) ? (Color)v : default;
	}

	public class MaterialPropertyBlock {
		internal Dictionary<string, object> props = new();
		public void SetColor(string n, Color c) => props[n] = c;
		public Color GetColor(string n) => props.TryGetValue(n, out var v) ? (Color)v : default;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		[NonSerialized] internal MeshFilter owner;
		/// <summary>
		/// Empty here: this stub keeps no normals at all, while Unity rebuilds them from the
		/// vertices and triangles.
		/// </summary>
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		public Mesh mesh {
			get { if (sharedMesh is null || sharedMesh.owner != this) { var m = sharedMesh is null ? new Mesh() : (Mesh)sharedMesh.Copy(); m.owner = this; sharedMesh = m; } return sharedMesh; }
			set => sharedMesh = value;
		}
	}

	public class Renderer : Behaviour {
		public Material[] sharedMaterials = { new() { name = "Default-Material" } };
		public int sortingOrder;
		public MaterialPropertyBlock propertyBlock;
		public Material sharedMaterial { get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null; set { sharedMaterials = sharedMaterials.Length > 0 ? (Material[])sharedMaterials.Clone() : new Material[1]; sharedMaterials[0] = value; } }
		Material Own(Material m) => m is null || m.owner == this ? m : new Material(m) { name = m.name + " (Instance)", owner = this };
		public Material material { get => sharedMaterial = Own(sharedMaterial); set => sharedMaterial = value; }
		public Material[] materials { get { sharedMaterials = sharedMaterials.Select(Own).ToArray(); return (Material[])sharedMaterials.Clone(); } set => sharedMaterials = (Material[])value.Clone(); }
		public void SetPropertyBlock(MaterialPropertyBlock b) => propertyBlock = b is null ? null : new MaterialPropertyBlock { props = new(b.props) };
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class ParticleSystemRenderer : Renderer { public Mesh mesh; }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }

	public class Light : Behaviour { public float intensity = 1; public Color color = Color.white; }

	/// <summary>
	/// Fixed, writable sizes here, unlike Unity, where Screen.width and height are read-only and
	/// come from the window or display.
	/// </summary>
	public static class Screen { public static int width = 720, height = 1280; }

	public class Camera : Behaviour {
		public float orthographicSize = 10;
		public static Camera main { get { foreach (var g in GameObject.FindGameObjectsWithTag("MainCamera")) { var c = g.GetComponent<Camera>(); if (c && c.en) return c; } return null; } }
		float K => 2 * orthographicSize / Screen.height;
		/// <summary>
		/// Assumes an orthographic camera and ignores its rotation and any perspective, unlike
		/// Unity. Example: size 10 and height 1280 give K = 1/64, so the screen centre (360, 640)
		/// maps to the camera's own x and y.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 s) { var c = transform.position; return new(c.x + (s.x - Screen.width / 2f) * K, c.y + (s.y - Screen.height / 2f) * K, s.z + c.z); }
	}

	public class Canvas : Behaviour { public int sortingOrder; }

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		public float startSize = 1, emissionRate = 10;
		public bool enableEmission = true, isPlaying;
		public int emitted, particleCount;
		/// <summary>
		/// Particles here are only counts that never expire, so particleCount grows until Clear,
		/// unlike Unity's count of live particles.
		/// </summary>
		public void Emit(int count) { emitted += count; particleCount += count; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Clear() => particleCount = 0;
	}

	public static class RenderSettings { public static Color ambientLight = new(0.2f, 0.2f, 0.2f); }

	public static class Gizmos {
		public static Color color = Color.white;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
	}
}
