/*
 * When the player enters, every LODGroup under GroupToForce is forced to a chosen level; on the
 * next entry it is forced back to the level seen before. Awake starts all groups at their last
 * level. AlreadyTriggered flips on each accepted entry and picks between indexToForce and the
 * saved previousIndexToForce.
 */
using UnityEngine;

public class TriggerForceLOD : TriggerOptimization
{
    LODGroup[] lodGroups;
    public Transform GroupToForce;
    public int indexToForce;
    private int previousIndexToForce = -2;

    void Awake()
    {
        lodGroups = GroupToForce.GetComponentsInChildren<LODGroup>();
        for (int i = 0; i < lodGroups.Length; i++)
        {
            lodGroups[i].ForceLOD(lodGroups[i].GetLODs().Length - 1);
        }
        AlreadyInitialized = true;
    }

    public override void DoAction(Transform other, bool fromCheckpoint)
    {
        // Chosen before AlreadyTriggered flips: the first entry uses the field, and the second
        // uses the saved level unless NeverDoInverse is set.
        int indexToForce = AlreadyTriggered && !NeverDoInverse ? previousIndexToForce : this.indexToForce;

        if (other.CompareTag("Player") && VerifyConditions())
        {
            AlreadyTriggered = !AlreadyTriggered;

            for (int i = 0; i < lodGroups.Length; i++)
            {
                // A value of -2 marks that no level has been saved yet. The scan keeps the highest
                // LOD index with a visible renderer, and once one group sets it, later groups skip
                // the scan.
                if (previousIndexToForce == -2) // is -2 the last value that we can save. If true, save the previous
                {
                    LOD[] lods = lodGroups[i].GetLODs();
                    for (int j = 0; j < lods.Length; j++)
                    {
                        for (int k = 0; k < lods[j].renderers.Length; k++)
                        {
                            if (lods[j].renderers[k] != null && lods[j].renderers[k].isVisible)
                            {
                                previousIndexToForce = j; 
                                break;
                            }
                        }
                    }
                }
                // Any index above 5 forces the group's last level instead.
                if (indexToForce > 5) // LOD of limit values (all grey or an invalid
                {
                    lodGroups[i].ForceLOD(lodGroups[i].GetLODs().Length - 1);
                }
                else
                {
                    lodGroups[i].ForceLOD(indexToForce);
                }
            }
        }
    }
}
