/*
 * Editor-mode component that exposes prefab replacement settings; Run defaults to true.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReplacePrefab : MonoBehaviour
{
	public GameObject	NewPrefab;
	public Transform	ParentToReplace;
	public string		Filter;
	public bool			CopyHierarchyActives;
	
	public bool			Run	= true;
}
