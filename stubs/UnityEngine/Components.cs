// Stands in for the game engine's built-in components and assets: camera, physics, canvas, renderers, animator.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	// Looks straight down: screen point (x, y) is the world column (x, z).
	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				if (Engine.MainCamera != null && Engine.MainCamera.m_OnEnabled) return Engine.MainCamera;
				foreach (Camera lCamera in Engine.Running<Camera>()) return lCamera;
				return null;
			}
		}

		public static Camera[] allCameras => new List<Camera>(Engine.Running<Camera>()).ToArray();
		public float depth { get; set; }
		public float aspect => (float)pixelWidth / pixelHeight;
		public float nearClipPlane => 0.3f;
		public int pixelWidth => 1080;
		public int pixelHeight => 1920;
		public RenderTexture targetTexture { get; set; }
		public void Render() {}
		public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, transform.position.y, pos.y), new Vector3(0f, -1f, 0f));
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; }

		public Vector3 origin { get; set; }
	}

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
	}

	public static class Physics
	{
		// Hits every active box (a unit cube on its object) whose x/z extent holds the ray's column (rays are vertical).
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			List<RaycastHit> lHits = new List<RaycastHit>();
			foreach (BoxCollider lBox in Engine.Running<BoxCollider>())
			{
				Vector3 lCenter = lBox.transform.position;
				if (Math.Abs(ray.origin.x - lCenter.x) <= 0.5f && Math.Abs(ray.origin.z - lCenter.z) <= 0.5f)
				{
					lHits.Add(new RaycastHit { transform = lBox.transform });
				}
			}
			return lHits.ToArray();
		}
	}

	public class Collider : Component {}

	public class BoxCollider : Collider {}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public class Renderer : Component
	{
		private Material m_Material;
		[NonSerialized] private bool m_OwnMaterial;

		// Each renderer gets its own copy on first use, as in the engine.
		public Material material
		{
			get
			{
				if (!m_OwnMaterial) m_Material = new Material(m_Material);
				m_OwnMaterial = true;
				return m_Material;
			}
			set
			{
				m_Material = value;
				m_OwnMaterial = true;
			}
		}
	}

	public class MeshRenderer : Renderer {}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Material : Object
	{
		private Material() {}

		public Material(Material source)
		{
			if ((object)source == null) return;
			name = source.name;
		}

		public void SetColor(string name, Color value) {}
		public void SetFloat(string name, float value) {}
	}

	public sealed class Sprite : Object
	{
		public Rect rect { get; set; }
	}

	public class Texture : Object {}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) {}
		public void Release() {}
	}

	public class RectOffset {}

	// Parameters are dropped: there are no clips, so every awaited state counts as reached.
	public sealed class Animator : Behaviour
	{
		public void SetTrigger(string name) {}
		public void SetBool(string name, bool value) {}
		public void SetInteger(string name, int value) {}
		public void SetFloat(string name, float value) {}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default(AnimatorStateInfo);
	}

	public struct AnimatorStateInfo
	{
		public bool IsName(string name) => true;
	}
}
