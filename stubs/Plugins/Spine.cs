// Stands in for the Spine runtime (namespaces Spine and Spine.Unity): nothing is drawn; SkeletonAnimation keeps the
// animation state of its tracks and, driven by the engine's frames, fires Complete a fixed time after an animation
// starts (again after each loop of a looped one).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		// Every animation lasts this long (simulated seconds).
		public const float FixedDuration = 0.5f;

		public string Name;
		public float Duration = FixedDuration;

		public Animation(string name)
		{
			Name = name;
		}
	}

	public class TrackEntry
	{
		public int TrackIndex;
		public Animation Animation;
		public bool Loop;
		public float TrackTime;

		public override string ToString()
		{
			return Animation.Name;
		}
	}

	public class AnimationState
	{
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event CompleteDelegate Complete;

		private readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			while (tracks.Count <= trackIndex)
				tracks.Add(null);
			TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop };
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public void ClearTracks()
		{
			tracks.Clear();
		}

		// Advances every track; an animation completes at the end of its duration, a looped one at the end of each loop.
		// A finished animation that does not loop stays on its track, as in Spine.
		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry entry = tracks[i];
				if (entry == null)
					continue;
				float duration = entry.Animation.Duration;
				int loopsBefore = (int)(entry.TrackTime / duration);
				entry.TrackTime += delta;
				int loopsAfter = (int)(entry.TrackTime / duration);
				if (loopsAfter > loopsBefore && (entry.Loop || loopsBefore == 0) && Complete != null)
					Complete(this, i, loopsAfter);
			}
		}

		// The names of the animations on the tracks, as Spine writes them.
		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();
			foreach (TrackEntry entry in tracks)
			{
				if (entry == null)
					continue;
				if (buffer.Length > 0)
					buffer.Append(", ");
				buffer.Append(entry.ToString());
			}
			return buffer.Length == 0 ? "<none>" : buffer.ToString();
		}
	}

	public class Skeleton
	{
		// No pose is kept, so there is nothing to reset.
		public void SetToSetupPose()
		{
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public float timeScale = 1f;
		public bool loop;
		[SerializeField]
		private string _animationName;

		[NonSerialized]
		private Spine.AnimationState animationState;
		[NonSerialized]
		private Skeleton skeletonData;

		public Spine.AnimationState state
		{
			get
			{
				Initialize(false);
				return animationState;
			}
		}

		public Skeleton skeleton
		{
			get
			{
				Initialize(false);
				return skeletonData;
			}
		}

		public string AnimationName
		{
			get
			{
				TrackEntry entry = state.GetCurrent(0);
				return entry == null ? null : entry.Animation.Name;
			}
			set
			{
				state.SetAnimation(0, value, loop);
			}
		}

		public void Initialize(bool overwrite)
		{
			if (animationState != null && !overwrite)
				return;
			animationState = new Spine.AnimationState();
			skeletonData = new Skeleton();
			if (!string.IsNullOrEmpty(_animationName))
				animationState.SetAnimation(0, _animationName, loop);
		}

		private void Awake()
		{
			Initialize(false);
		}

		private void Update()
		{
			state.Update(Time.deltaTime * timeScale);
		}
	}
}
