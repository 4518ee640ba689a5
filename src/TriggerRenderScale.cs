/*
 * On player entry, asks the UIManager to set the render scale to RenderScaleAdjustment's best fit
 * for Scale.
 */
using UnityEngine;
using ZenFulcrum.Track;

public class TriggerRenderScale : MonoBehaviour
{
    public float Scale = 1;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            IController<GameController>.Instance.UIManager.AdjustRenderScale(RenderScaleAdjustment.GetBestfitRenderScale(Scale, false));
        }
    }
}
