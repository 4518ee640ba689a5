/*
 * Enables or disables the renderers under RenderTransform on player entry, alternating each time
 * unless NeverDoInverse is set. The first script on a transform to run Init caches the renderers
 * that are enabled at that moment. They go into the static listOfRenderList under the transform's
 * instance ID, so several scripts on one transform share one list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerRenderer : TriggerOptimization
{
    public static Dictionary<int, Renderer[]> listOfRenderList = new Dictionary<int, Renderer[]>();

    public Transform RenderTransform;

    public bool ActivateImmediate;
    public bool DeactivateImmediate;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        if (RenderTransform)
        {
            int id = RenderTransform.GetInstanceID();
            // Enabled renderers are counted first so the array has the exact size, then it is
            // filled. With ActivateImmediate set, those renderers are disabled so they start
            // hidden.
            if (!listOfRenderList.ContainsKey(id))
            {
                Renderer[] renders = RenderTransform.GetComponentsInChildren<Renderer>();
                int count = 0;
                for (int i = 0; i < renders.Length; i++)
                {
                    if (renders[i].enabled) count++;
                }

                int count2 = 0;
                Renderer[] rendersList = new Renderer[count];

                for (int i = 0; i < renders.Length; i++)
                {
                    if (renders[i].enabled)
                    {
                        rendersList[count2++] = renders[i];

                        if (ActivateImmediate)
                        {
                            renders[i].enabled = false;
                        }
                    }

                }
                listOfRenderList.Add(id, rendersList);
            }
            else // this second add is due to only 1 transform can be used in more than 1 script
            {
                // A later script cannot rescan, because the first one may already have disabled
                // the renderers; it reuses the cached list instead.
                if (ActivateImmediate)
                {
                    for (int i = 0; i < listOfRenderList[id].Length; i++)
                    {
                        listOfRenderList[id][i].enabled = false;
                    }
                }
            }
        }
        AlreadyInitialized = true;
    }

    /// <summary>
    /// All the work happens before the yield. Destroyed renderers are skipped, and
    /// ActivateImmediate flips afterward so the next entry does the opposite.
    /// </summary>
    IEnumerator UpdateSlowly(int id)
    {
        if (listOfRenderList.ContainsKey(id))
        {
            for (int i = 0; i < listOfRenderList[id].Length; i++)
            {
                if (listOfRenderList[id][i])
                {
                    listOfRenderList[id][i].enabled = ActivateImmediate;
                }
            }
        }
        if (!NeverDoInverse)
        {
            ActivateImmediate = !ActivateImmediate;
        }

        yield return null;
    }

    public override void DoAction(Transform other, bool fromCheckpoint)
    {
        if (RenderTransform && other.CompareTag("Player"))
        {
            if (VerifyConditions())
            {
                StartCoroutine(UpdateSlowly(RenderTransform.GetInstanceID()));
            }
        }
    }
}
