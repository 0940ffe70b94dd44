// Stand-in of the Unity engine: assets, renderers, camera, canvas, animator and audio as plain values (nothing is drawn or played).
using System;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Mesh : Object { }

	public class AudioClip : Object { }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingLayerID { get; set; }
		public int sortingOrder { get; set; }
		/// <summary>
		/// Reading material here returns the stored object, or null if none was set, and it is not
		/// tied to sharedMaterials; Unity's Renderer.material makes and returns a copy of the first
		/// shared material for this renderer.
		/// </summary>
		public Material material { get; set; }
		public Material[] sharedMaterials { get; set; } = new Material[0];
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public sealed class CanvasRenderer : Component
	{
		Material[] materials = new Material[0];

		public int materialCount
		{
			get { return materials.Length; }
			set { Array.Resize(ref materials, value); }
		}

		public void SetMesh(Mesh mesh) { }
		public void SetMaterial(Material material, int index) { materials[index] = material; }
	}

	// An orthographic camera looking at its x/y position, the view orthographicSize world units high.
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float pixelsPerUnit = Screen.height / (2f * orthographicSize);
			Vector3 d = position - transform.position;
			return new Vector3(Screen.width / 2f + d.x * pixelsPerUnit, Screen.height / 2f + d.y * pixelsPerUnit, d.z);
		}
	}

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
	}

	public sealed class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
	}

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	// No animation runs.
	public sealed class Animator : Behaviour
	{
		public AnimatorUpdateMode updateMode { get; set; }

		public void SetTrigger(string name) { }
	}

	public sealed class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;

		public void Play() { }
		public void Pause() { }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	// Linear between its keys (no tangents).
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve() { keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			return keys[keys.Length - 1].value;
		}
	}
}
