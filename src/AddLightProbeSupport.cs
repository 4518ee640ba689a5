/*
 * Editor-mode component that exposes a parent transform and a Run toggle as inspector fields.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AddLightProbeSupport : MonoBehaviour
{
	public Transform	ParentToRemoveOnChildren;
	public bool			Run;
}
