/*
 * Editor-mode component holding two parent transforms, a prefab and Run, on by default.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReposNewPrefab : MonoBehaviour
{
	public Transform	ParentToCreate;
	public Transform	ParentWithChildrenToCopyTransform;
	public GameObject	Prefab;
	
	public bool			Run = true;
}
