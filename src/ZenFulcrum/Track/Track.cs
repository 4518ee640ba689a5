// A small replacement for the ZenFulcrum track asset, written for this project: only the members the project
// calls, plus what moving a cart along a track needs.
using System;
using UnityEngine;

namespace ZenFulcrum.Track {
	/**
	A piece of track: a path of points in this object's space, the force that pushes carts along it, its
	brakes, and what a cart does at its end: go on to the next track, stop, or fall off.
	 */
	public class Track : MonoBehaviour {
		public enum EndOfLineBehavior {
			Stop,
			FallOffTrack,
		}

		/** Pushes (or holds) a cart toward targetSpeed with at most maxForce, in m/s². */
		[Serializable]
		public struct SpeedAndForce {
			public enum ActDirection {
				Forward,
				Backward,
				Both,
			}

			public ActDirection direction;
			public float maxForce;
			public float targetSpeed;

			public bool ActsOn(float speed) {
				return maxForce > 0 && (direction == ActDirection.Both || (direction == ActDirection.Forward) == (speed >= 0));
			}
		}

		public Vector3[] Path = new Vector3[0];
		public Track NextTrack;
		public SpeedAndForce acceleration;
		public SpeedAndForce brakes;
		public EndOfLineBehavior outOfTrack;

		Vector3[] points;
		float[] lengths;

		public float Length {
			get {
				Build();
				return lengths[lengths.Length - 1];
			}
		}

		void Build() {
			if (points != null) return;
			points = new Vector3[Path.Length];
			lengths = new float[Path.Length];
			for (int i = 0; i < Path.Length; i++) {
				points[i] = transform.TransformPoint(Path[i]);
				lengths[i] = i == 0 ? 0 : lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
			}
		}

		int Segment(float distance) {
			Build();
			int i = 0;
			while (i < lengths.Length - 2 && lengths[i + 1] < distance) i++;
			return i;
		}

		public Vector3 GetPoint(float distance) {
			int i = Segment(distance);
			return Vector3.Lerp(points[i], points[i + 1], Mathf.InverseLerp(lengths[i], lengths[i + 1], distance));
		}

		public Vector3 GetDirection(float distance) {
			int i = Segment(distance);
			return (points[i + 1] - points[i]).normalized;
		}

		/** How the direction turns per metre around this distance. */
		public Vector3 GetCurvature(float distance) {
			float step = Mathf.Min(2f, Length / 4);
			int from = Segment(distance - step), to = Segment(distance + step);
			if (from == to) return Vector3.zero;
			Vector3 turn = (points[to + 1] - points[to]).normalized - (points[from + 1] - points[from]).normalized;
			return turn / ((lengths[to] + lengths[to + 1] - lengths[from] - lengths[from + 1]) / 2);
		}

		/** The distance along the track of the point nearest to position. */
		public float GetNearestDistance(Vector3 position, out float sqrDistance) {
			Build();
			float nearest = 0;
			sqrDistance = float.MaxValue;
			for (int i = 0; i + 1 < points.Length; i++) {
				Vector3 segment = points[i + 1] - points[i];
				float t = Mathf.Clamp01(Vector3.Dot(position - points[i], segment) / segment.sqrMagnitude);
				float d = (points[i] + segment * t - position).sqrMagnitude;
				if (d < sqrDistance) {
					sqrDistance = d;
					nearest = Mathf.Lerp(lengths[i], lengths[i + 1], t);
				}
			}
			return nearest;
		}
	}
}
