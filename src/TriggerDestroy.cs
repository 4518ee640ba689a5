/*
 * Destroys Object once the player enters and the coaster and cart conditions pass. Nothing undoes
 * this, and a missing Object does nothing.
 */
using UnityEngine;

public class TriggerDestroy : TriggerOptimization
{
    public GameObject Object;

    private void Awake()
    {
        AlreadyInitialized = true;
    }

    public override void DoAction(Transform other, bool fromCheckpoint)
    {
        if (other.tag == "Player" && Object)
        {
            if (VerifyConditions())
            {
                Destroy(Object);
            }
        }
    }
}
