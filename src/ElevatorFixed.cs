/*
 * While any camera sees this object's renderer, resets it to its starting world rotation in
 * LateUpdate, cancelling any rotation applied earlier in the frame.
 */
using UnityEngine;

public class ElevatorFixed : MonoBehaviour
{
    private Transform tr;
    private Quaternion initialRotation;
    private bool visible = false;

    void Start()
    {
        tr = transform;
        initialRotation = tr.rotation;
    }

    void LateUpdate()
    {
        if (visible)
        {
            tr.rotation = initialRotation;
        }
    }

    private void OnBecameVisible()
    {
        visible = true;
    }

    private void OnBecameInvisible()
    {
        visible = false;
    }
}
