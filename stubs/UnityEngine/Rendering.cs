// Stand-in for the Unity engine: meshes, renderers, lights, particles, animation, audio, cameras and text assets.
// No renderer: these keep the state the game sets, so the host can read it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];

		/// <summary>Joins the meshes, each instance's vertices moved by its matrix.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
		{
			var v = new List<Vector3>();
			var t = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int offset = v.Count;
				foreach (Vector3 p in ci.mesh.vertices) v.Add(ci.transform.MultiplyPoint3x4(p));
				foreach (int i in ci.mesh.triangles) t.Add(i + offset);
			}
			vertices = v.ToArray();
			triangles = t.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Here mesh is the shared mesh itself. Unity's mesh getter gives the filter its own copy
		/// on first use.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		/// <summary>
		/// SetColor keeps its colors apart from color, so SetColor with "_Color" leaves color
		/// unchanged. In Unity, color is the "_Color" property.
		/// </summary>
		public void SetColor(string propertyName, Color c) { colors[propertyName] = c; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class Flare : Object { }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public Flare flare;
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public float startLifetime = 1f;
		public bool isPlaying = true;

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
			{
				ps.isPlaying = true;
			}
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Clear() { }
	}

	public class Animator : Behaviour
	{
		[System.NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
	}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged "MainCamera" in the scene.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.objects)
				{
					if (go.tag != "MainCamera" || !go.inScene || !go.activeInHierarchy) continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}
	}

	public class TextAsset : Object
	{
		public readonly string text;
		public TextAsset(string text) { this.text = text; }
	}
}
