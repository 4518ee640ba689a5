/*
 * Shows a selfie stick model in place of the tracked remote. ShowAfterOpen enables the skinned
 * mesh and deactivates TrackedRemote, and HideAfterClose reverses both. IsShowing reports the mesh
 * renderer's state, and the mesh starts hidden in Start.
 */
using UnityEngine;

public class SelfieStick : MonoBehaviour
{
    public SkinnedMeshRenderer SkinnedMeshRenderer;
    public Animator Animator;
    public Transform CameraPivot;
    public GameObject TrackedRemote;
    // If defined, the transform's position and rotation will be added to the equipment to reflect
    // the position in the remote.
    public Transform CustomPose;
    public bool IsLocalUser;
    public bool IsRightHand;

    Transform lastCustomPose;
    bool isShowingMultiplayerSelfieStick;

    public bool IsShowing => SkinnedMeshRenderer.enabled;

    void Start()
    {
        if (SkinnedMeshRenderer)
        {
            this.SkinnedMeshRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Both references are optional; a missing one is skipped.
    /// </summary>
    public void ShowAfterOpen()
    {
        if (SkinnedMeshRenderer)
        {
            this.SkinnedMeshRenderer.enabled = true;
        }
        if (TrackedRemote)
        {
            this.TrackedRemote.SetActive(false);
        }
    }

    public void HideAfterClose()
    {
        if (SkinnedMeshRenderer)
        {
            this.SkinnedMeshRenderer.enabled = false;
        }
        if (TrackedRemote)
        {
            this.TrackedRemote.SetActive(true);
        }
    }
    
}
