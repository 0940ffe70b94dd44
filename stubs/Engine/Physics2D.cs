// Stand-in of the Unity engine: 2D boxes, trigger enter messages between overlapping boxes, and ray casts against them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public class Collider2D : Behaviour { }

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; }

		/// <summary>
		/// The box stays lined up with the world axes, ignoring the transform's rotation, while
		/// Unity's BoxCollider2D turns with its object.
		/// </summary>
		internal Rect WorldBox()
		{
			Vector3 s = transform.lossyScale;
			Vector2 c = (Vector2)transform.position + Vector2.Scale(offset, s);
			Vector2 e = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y));
			return new Rect(c.x - e.x / 2f, c.y - e.y / 2f, e.x, e.y);
		}
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public float distance;
		public Collider2D collider;

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		static List<BoxCollider2D> Boxes()
		{
			return Engine.Objects().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<BoxCollider2D>()).Where(b => b.enabled && !b.destroyed).ToList();
		}

		// Called once per frame after FixedUpdate: OnTriggerEnter2D on both sides of each pair that starts to overlap.
		internal static void Simulate()
		{
			// Every overlapping pair counts here, with no trigger flag or Rigidbody2D needed, and
			// only the enter message is sent; Unity sends OnTriggerEnter2D only when one collider
			// is a trigger and a Rigidbody2D is involved, and it also sends stay and exit
			// messages.
			List<BoxCollider2D> boxes = Boxes();
			HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
					if (boxes[i].gameObject != boxes[j].gameObject && boxes[i].WorldBox().Overlaps(boxes[j].WorldBox()))
						now.Add((boxes[i], boxes[j]));
			HashSet<(BoxCollider2D, BoxCollider2D)> before = touching;
			touching = now;
			foreach ((BoxCollider2D a, BoxCollider2D b) in now)
			{
				if (before.Contains((a, b)) || before.Contains((b, a))) continue;
				if (!a.destroyed && !b.destroyed) Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
				if (!a.destroyed && !b.destroyed) Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
			}
		}

		internal static void Reset() { touching.Clear(); }

		// The nearest box on the layers of the mask that the ray meets within distance.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
			Vector2 d = direction.normalized;
			foreach (BoxCollider2D box in Boxes())
			{
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Rect r = box.WorldBox();
				float tMin = 0f, tMax = distance;
				if (!Slab(origin.x, d.x, r.x, r.x + r.width, ref tMin, ref tMax) || !Slab(origin.y, d.y, r.y, r.y + r.height, ref tMin, ref tMax)) continue;
				if (tMin < best.distance) best = new RaycastHit2D { point = origin + d * tMin, distance = tMin, collider = box };
			}
			return best.collider == null ? new RaycastHit2D() : best;
		}

		static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
		{
			if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			tMin = Math.Max(tMin, Math.Min(t1, t2));
			tMax = Math.Min(tMax, Math.Max(t1, t2));
			return tMin <= tMax;
		}
	}
}
