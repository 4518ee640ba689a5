/*
 * Editor-mode component that exposes collider options as inspector fields: LOD level (default -1),
 * trigger, box, convex mesh and prefix.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LODColliderAdder : MonoBehaviour
{
	public int LodLevelDesired	= -1;
	public bool IsTrigger;
	public bool RunBoxCollider;
	public bool ConvexMeshCollider;
	public bool RunMeshCollider;
	public string Prefix;
}
