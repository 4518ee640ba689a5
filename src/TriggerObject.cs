/*
 * Shows or hides Object on each player entry, alternating between the two unless NeverDoInverse is
 * set.
 */
using UnityEngine;

public class TriggerObject : TriggerOptimization
{
    public GameObject Object;

    public bool ActivateImmediate;
    public bool DeactivateImmediate;

    void Awake()
    {
        // An object meant to be activated starts inactive.
        if (ActivateImmediate)
        {
            Object.SetActive(false);
        }
        AlreadyInitialized = true;
    }

    public override void DoAction(Transform other, bool fromCheckpoint)
    {
        if (other.tag == "Player" && Object)
        {
            if (VerifyConditions())
            {
                // Deactivation runs before activation, so with both flags set the object ends
                // active. Flipping the flags makes the next entry do the opposite: show now, hide
                // next.
                if (DeactivateImmediate)
                {
                    Object.SetActive(false);
                }
                if (ActivateImmediate)
                {
                    Object.SetActive(true);
                }

                if (!NeverDoInverse)
                {
                    ActivateImmediate = !ActivateImmediate;
                    DeactivateImmediate = !DeactivateImmediate;
                }
            }
        }
    }
}
