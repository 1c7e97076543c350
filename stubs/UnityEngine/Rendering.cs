// Stands in for the Unity engine: cameras and rendering state kept as data; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public Color backgroundColor;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get { return Player.components.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera"); }
		}

		float HalfHeight { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Projects with only this camera's field of view and the fixed screen size, ignoring any
		/// target texture or viewport rect that Unity would apply.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((p.x / (p.z * HalfHeight * Aspect) + 1) * 0.5f * Screen.width,
				(p.y / (p.z * HalfHeight) + 1) * 0.5f * Screen.height, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 dir = new Vector3((2 * position.x / Screen.width - 1) * HalfHeight * Aspect, (2 * position.y / Screen.height - 1) * HalfHeight, 1);
			return new Ray(transform.position, transform.rotation * dir);
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		readonly HashSet<string> keywords = new HashSet<string>();
		public int renderQueue = 2000;

		public Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
			keywords = new HashSet<string>(source.keywords);
			renderQueue = source.renderQueue;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string property, Color value) { properties[property] = value; }
		public Color GetColor(string property) { return properties.TryGetValue(property, out object v) ? (Color)v : Color.white; }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public void SetInt(string property, int value) { properties[property] = value; }
		public void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
	}

	public class Renderer : Component
	{
		public int sortingOrder;
		public Material sharedMaterial;
		bool ownsMaterial;

		public Material material
		{
			get
			{
				if (!ownsMaterial && sharedMaterial != null)
				{
					sharedMaterial = new Material(sharedMaterial);
					ownsMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownsMaterial = false; }
		}

		internal override void OnCloned() { ownsMaterial = false; }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;

		/// <summary>
		/// These line-setting methods ignore their arguments, so unlike Unity no color, width or
		/// point is kept.
		/// </summary>
		public void SetColors(Color start, Color end) { }
		public void SetWidth(float start, float end) { }
		public void SetPosition(int index, Vector3 position) { }
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public LightType type = LightType.Point;
		public float intensity = 1, range = 10;
	}

	public class Texture : Object { }

	public class RenderTexture : Texture
	{
		public int width, height, depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
	}

	public class Font : Object { }

	public static class Graphics
	{
		/// <summary>
		/// Does nothing, unlike Unity, where Blit renders the source through the material into the
		/// destination.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Gizmos
	{
		/// <summary>
		/// Draws nothing, whereas Unity draws the line in the editor's scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
}

namespace UnityStandardAssets.ImageEffects
{
	// Stands in for Standard Assets' ImageEffectBase: an image effect with its own material.
	public class ImageEffectBase : UnityEngine.MonoBehaviour
	{
		UnityEngine.Material effectMaterial;
		protected UnityEngine.Material material { get { return effectMaterial ?? (effectMaterial = new UnityEngine.Material("ImageEffect")); } }
	}
}
