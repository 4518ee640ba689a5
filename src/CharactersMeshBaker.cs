/*
 * On Awake, collects the GameObject of every Renderer under this transform, passes them to the
 * sibling MB3_MeshBaker and applies the bake.
 */
using UnityEngine;

public class CharactersMeshBaker : MonoBehaviour
{
    MB3_MeshBaker skinnedMeshBaker;
    GameObject[] objsToAdd;

    void Awake()
    {
        skinnedMeshBaker = GetComponent<MB3_MeshBaker>();
        Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
        objsToAdd = new GameObject[renderers.Length];

        for (int i = 0; i < renderers.Length; i++)
        {
            objsToAdd[i] = renderers[i].gameObject;
        }

        skinnedMeshBaker.AddDeleteGameObjects(objsToAdd, null, true);
        skinnedMeshBaker.Apply();
    }
}
