/*
 * On Awake, gathers the renderers of active GameObjects bound to the PlayableDirector's timeline
 * tracks, hands their objects to the MB3_MeshBaker and applies it. Animators on those objects are
 * set to always animate, and for LOD groups only the last LOD's renderers are kept: other LODs'
 * renderer objects are destroyed and the group is disabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;

public class TimelineMeshBaker : MonoBehaviour
{
	private PlayableDirector playable;
	private MB3_MeshBaker skinnedMeshBaker;
	
	GameObject[] objsToAdd;

	void Awake()
	{
		playable = GetComponent<PlayableDirector>();
		skinnedMeshBaker = GetComponent<MB3_MeshBaker>();

		List<UnityEngine.Playables.PlayableBinding> outputs = playable.playableAsset.outputs.ToList();
		List<Renderer> renderers = new List<Renderer>();
		for (int e = 0; e < outputs.Count; e++)
		{

			GameObject go = playable.GetGenericBinding(outputs[e].sourceObject) as GameObject;
			if (go != null && go.GetType() == typeof(GameObject))
			{
				if (go.activeSelf)
				{
					Animator animator = go.GetComponent<Animator>();
					if (animator != null)
					{
						// Keeps animation running when the object is off screen.
						animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
					}
					Renderer[] _renderers = null;
					LODGroup lod = go.GetComponent<LODGroup>();
					if (lod != null)
					{
						//get only the last LOD
						LOD[] LODs = lod.GetLODs();
						int last = 0;
						last = LODs.Length - 1;

						_renderers = LODs[last].renderers;
						for (int i = 0; i < LODs.Length; i++)
						{
							if (i != last)
							{
								for (int j = 0; j < LODs[i].renderers.Length; j++)
								{
									// Renderers shared with the last LOD survive; Destroy takes
									// effect at the end of the frame.
									if (!_renderers.Contains(LODs[i].renderers[j]))
									{
										Destroy(LODs[i].renderers[j].gameObject);
									}
								}
							}
						}
						lod.enabled = false;
					}
					else
						_renderers = go.GetComponentsInChildren<Renderer>();

					if (_renderers != null)
					{
						for (int i = 0; i < _renderers.Length; i++)
						{
							// Each renderer is added once even if it is bound on several tracks.
							if (!renderers.Contains(_renderers[i]))
								renderers.Add(_renderers[i]);
						}
					}
				}
			}
		}
		objsToAdd = new GameObject[renderers.Count];
		for (int i = 0; i < renderers.Count; i++)
		{
			objsToAdd[i] = renderers[i].gameObject;
		}

		skinnedMeshBaker.AddDeleteGameObjects(objsToAdd, null, true);
		skinnedMeshBaker.Apply();
	}
}
