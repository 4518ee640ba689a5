/*
 * Editor tool that runs once when Run is ticked. It merges matching children of several terrain
 * copies into LOD groups under this object, then deletes the source terrains and this component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class JoinTerrainsLODs : MonoBehaviour
{
	public GameObject[]		terrains;
	
	public bool				Run;
	
	void Update ()
	{
		if (Run) {
			Run	= false;
			Join ();
		}
	}
	
	void Join ()
	{
		int totalTarrains	= terrains.Length;
		int totalChilds		= terrains [0].transform.childCount;
		Transform[][] transforms	= new Transform[totalTarrains][];

		Debug.Log ("totalChilds1: " + totalChilds);

		for (int i = 0; i < totalTarrains; i++) {
			transforms [i]	= terrains[i].transform.GetComponentsInChildren <Transform>();
		}

		// Starts at 1 because GetComponentsInChildren puts the root itself at index 0. Entries are
		// matched by index across terrains, so every hierarchy must have the same size and order
		// as the first one.
		for (int i = 1; i < transforms [0].Length; i++) {
			GameObject baseObject		= new GameObject (transforms [0] [i].name);

			baseObject.transform.parent	= gameObject.transform;
			baseObject.transform.localPosition	= Vector3.zero;
			LODGroup lodgroup = baseObject.AddComponent <LODGroup>();

			LOD[] lods	= new LOD[totalTarrains];

			for (int k = 0; k < totalTarrains; k++) {
				GameObject LODObject		= transforms [k] [i].gameObject;
				// Reparenting moves the object out of its terrain, so the later DestroyImmediate
				// on the terrains does not take it with them.
				LODObject.transform.parent	= baseObject.transform;
				LODObject.name				= LODObject.name + "_LOD" + k;

				Debug.Log ("LOD" + k + ": " + ((k + 1.0f)*(1.0f/totalTarrains)));
				// Thresholds fall evenly: with 4 terrains, LOD0 to LOD3 get 0.75, 0.5, 0.25 and 0.
				lods [k]	= new LOD (1 - ((k + 1.0f)*(1.0f/totalTarrains)), LODObject.GetComponents <Renderer>());
			}
			lodgroup.SetLODs (lods);
			lodgroup.RecalculateBounds ();
		}

		foreach (GameObject item in terrains) {
			DestroyImmediate (item);
		}
		DestroyImmediate (this);

	}
}
