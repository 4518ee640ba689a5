// A small replacement for the ZenFulcrum track asset, written for this project: the project only looks for
// this component, on checkpoints that sit on a track.
using UnityEngine;

namespace ZenFulcrum.Track {
	/** Marks an object that sits on a track. */
	public class SnapToTrack : MonoBehaviour {
	}
}
