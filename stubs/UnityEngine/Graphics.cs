// Stand-in for the Unity engine's graphics (UnityEngine.Mesh, MeshFilter, Renderer, MeshRenderer,
// SpriteRenderer, Material, Shader, Texture, Sprite, RenderTexture, Camera, Graphics, Gizmos and
// UnityEngine.Rendering's CommandBuffer): meshes and materials keep their data, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine {

	public enum MeshTopology { Triangles, Lines, LineStrip }

	public sealed class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		Vector3[] norms = new Vector3[0];
		readonly Vector4[][] uvChannels = new Vector4[8][];
		readonly List<int[]> indices = new List<int[]>();
		readonly List<MeshTopology> topologies = new List<MeshTopology>();

		public Bounds bounds { get; private set; }

		internal Mesh Copy(){
			Mesh copy = new Mesh();
			copy.name = name;
			copy.verts = verts;
			copy.norms = norms;
			Array.Copy(uvChannels, copy.uvChannels, uvChannels.Length);
			copy.indices.AddRange(indices);
			copy.topologies.AddRange(topologies);
			copy.bounds = bounds;
			return copy;
		}

		public int vertexCount { get { return verts.Length; } }
		public int subMeshCount { get { return indices.Count; } }

		public Vector3[] vertices {
			get { return (Vector3[])verts.Clone(); }
			set { verts = (Vector3[])value.Clone(); }
		}

		public Vector3[] normals {
			get { return (Vector3[])norms.Clone(); }
			set { norms = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv {
			get {
				Vector4[] channel = uvChannels[0] ?? new Vector4[0];
				return Array.ConvertAll(channel, v => new Vector2(v.x, v.y));
			}
			set { uvChannels[0] = Array.ConvertAll(value, v => (Vector4)v); }
		}

		/// The indices of every triangle submesh.
		public int[] triangles {
			get {
				List<int> all = new List<int>();
				for(int i = 0; i < indices.Count; i++){
					if(topologies[i] == MeshTopology.Triangles) all.AddRange(indices[i]);
				}
				return all.ToArray();
			}
			set {
				indices.Clear();
				topologies.Clear();
				SetIndices(value, MeshTopology.Triangles, 0);
			}
		}

		public void SetVertices(List<Vector3> inVertices){ verts = inVertices.ToArray(); }
		public void SetUVs(int channel, List<Vector2> uvs){ uvChannels[channel] = uvs.ConvertAll(v => (Vector4)v).ToArray(); }
		public void SetUVs(int channel, List<Vector3> uvs){ uvChannels[channel] = uvs.ConvertAll(v => (Vector4)v).ToArray(); }

		public void GetUVs(int channel, List<Vector3> uvs){
			uvs.Clear();
			foreach(Vector4 v in uvChannels[channel] ?? new Vector4[0]) uvs.Add(v);
		}

		public void SetIndices(int[] newIndices, MeshTopology topology, int submesh){
			while(indices.Count <= submesh){
				indices.Add(new int[0]);
				topologies.Add(MeshTopology.Triangles);
			}
			indices[submesh] = (int[])newIndices.Clone();
			topologies[submesh] = topology;
			RecalculateBounds();
		}

		public int[] GetIndices(int submesh){ return (int[])indices[submesh].Clone(); }
		public MeshTopology GetTopology(int submesh){ return topologies[submesh]; }

		/// Each vertex gets the average of the normals of the triangles that use it.
		public void RecalculateNormals(){
			Vector3[] sum = new Vector3[verts.Length];
			for(int s = 0; s < indices.Count; s++){
				if(topologies[s] != MeshTopology.Triangles) continue;
				int[] t = indices[s];
				for(int i = 0; i + 2 < t.Length; i += 3){
					Vector3 n = Vector3.Cross(verts[t[i + 1]] - verts[t[i]], verts[t[i + 2]] - verts[t[i]]).normalized;
					sum[t[i]] += n;
					sum[t[i + 1]] += n;
					sum[t[i + 2]] += n;
				}
			}
			norms = Array.ConvertAll(sum, n => n.normalized);
		}

		public void RecalculateBounds(){
			if(verts.Length == 0){
				bounds = new Bounds();
				return;
			}
			Vector3 min = verts[0], max = verts[0];
			foreach(Vector3 v in verts){
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public sealed class MeshFilter : Component {
		[SerializeField] Mesh m_Mesh;
		bool instanced;

		public Mesh sharedMesh {
			get { return m_Mesh; }
			set { m_Mesh = value; instanced = false; }
		}

		/// A shared mesh is copied for this filter the first time it is asked for, as in Unity.
		public Mesh mesh {
			get {
				if(m_Mesh != null && !instanced){
					m_Mesh = m_Mesh.Copy();
					instanced = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; instanced = true; }
		}
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		bool instanced;

		public bool enabled {
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial {
			get {
				// Unlike Unity, where sharedMaterial is null until one is assigned, this stub
				// creates and keeps a blank material on first read.
				if(m_Material == null) m_Material = new Material((Shader)null);
				return m_Material;
			}
			set { m_Material = value; instanced = false; }
		}

		/// One instance per renderer, made the first time it is asked for.
		public Material material {
			get {
				if(!instanced){
					m_Material = new Material(sharedMaterial);
					instanced = true;
				}
				return m_Material;
			}
			set { m_Material = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Material : Object {
		readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);

		/// <summary>
		/// The shader argument is ignored here; Unity builds the material from it.
		/// </summary>
		public Material(Shader shader){ name = "Default-Material"; }

		public Material(Material source){
			name = source.name;
			foreach(KeyValuePair<string, object> pair in source.values) values[pair.Key] = pair.Value;
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { values["_MainTex"] = value; }
		}

		public void SetFloat(string propertyName, float value){ values[propertyName] = value; }
		public void SetVector(string propertyName, Vector4 value){ values[propertyName] = value; }
		public float GetFloat(string propertyName){ object v; return values.TryGetValue(propertyName, out v) && v is float ? (float)v : 0f; }
		public Vector4 GetVector(string propertyName){ object v; return values.TryGetValue(propertyName, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
		public Texture GetTexture(string propertyName){ object v; values.TryGetValue(propertyName, out v); return v as Texture; }

		/// Host-facing: the values set on the material, for the dump.
		public override string ToString(){
			StringBuilder text = new StringBuilder(name);
			foreach(KeyValuePair<string, object> pair in values){
				Object obj = pair.Value as Object;
				text.Append(" " + pair.Key + "=" + (obj != null ? obj.name : string.Format("{0:F2}", pair.Value)));
			}
			return text.ToString();
		}
	}

	public class Shader : Object {
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		public static int PropertyToID(string name){
			int id;
			if(!ids.TryGetValue(name, out id)){
				id = ids.Count + 1;
				ids[name] = id;
			}
			return id;
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture {
		/// <summary>
		/// The size is ignored; this stub has no width or height, unlike Unity's Texture2D.
		/// </summary>
		public Texture2D(int width, int height){ }
	}

	public class RenderTexture : Texture {
		public RenderTexture(int width, int height, int depth){ }
	}

	/// A blank placeholder: there is no art here.
	public sealed class Sprite : Object { }

	public enum FilterMode { Point, Bilinear }
	public enum RenderTextureFormat { ARGB32, RGB565 }

	public static class Graphics {
		/// <summary>
		/// Does nothing here; Unity renders source into dest through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat){ }
	}

	public static class Gizmos {
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to){ }
		public static void DrawSphere(Vector3 center, float radius){ }
	}

	/// A pinhole camera looking along its forward axis with a 60 degree vertical field of view.
	public class Camera : Behaviour {
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		readonly Dictionary<CameraEvent, List<CommandBuffer>> commandBuffers = new Dictionary<CameraEvent, List<CommandBuffer>>();

		/// The first enabled camera of the scene.
		public static Camera main {
			// Unlike Unity, which also requires the MainCamera tag, this stub takes the first
			// enabled camera it finds.
			get {
				foreach(Camera cam in FindObjectsOfType<Camera>()){
					if(cam.enabled) return cam;
				}
				return null;
			}
		}

		/// <summary>
		/// The vertical field of view is fixed at 60 degrees here, since this stub has no
		/// fieldOfView to change it, unlike Unity.
		/// </summary>
		static float Tan { get { return Mathf.Sin(30f * Mathf.Deg2Rad) / Mathf.Cos(30f * Mathf.Deg2Rad); } }
		static float Aspect { get { return 1f * Screen.width / Screen.height; } }

		/// <summary>
		/// Unlike Unity, rect is ignored and the ray starts at the camera position rather than on
		/// the near plane; the whole screen maps to the view.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position){
			float x = (2f * position.x / Screen.width - 1f) * Tan * Aspect;
			float y = (2f * position.y / Screen.height - 1f) * Tan;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
		}

		/// <summary>
		/// As in ScreenPointToRay, rect is ignored here, unlike Unity, which maps through the
		/// camera's pixel rect.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position){
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((p.x / (p.z * Tan * Aspect) + 1f) * 0.5f * Screen.width, (p.y / (p.z * Tan) + 1f) * 0.5f * Screen.height, p.z);
		}

		List<CommandBuffer> Buffers(CameraEvent evt){
			if(!commandBuffers.ContainsKey(evt)) commandBuffers[evt] = new List<CommandBuffer>();
			return commandBuffers[evt];
		}

		public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer){ Buffers(evt).Add(buffer); }
		public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer){ Buffers(evt).Remove(buffer); }
		public CommandBuffer[] GetCommandBuffers(CameraEvent evt){ return Buffers(evt).ToArray(); }
	}
}

namespace UnityEngine.Rendering {

	public enum CameraEvent { BeforeForwardOpaque, AfterEverything }

	/// Records its commands by name; nothing is drawn.
	public class CommandBuffer {
		public string name;
		public readonly List<string> commands = new List<string>();

		public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format){ commands.Add("GetTemporaryRT"); }
		public void SetRenderTarget(int rt){ commands.Add("SetRenderTarget"); }
		public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor){ commands.Add("ClearRenderTarget"); }
		public void DrawRenderer(Renderer renderer, Material material){ commands.Add("DrawRenderer " + renderer.name); }
		public void ReleaseTemporaryRT(int nameID){ commands.Add("ReleaseTemporaryRT"); }
	}
}
