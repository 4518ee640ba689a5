using UnityEngine;

/// <summary>
/// Abstract class for an optmization trigger
/// </summary>
public abstract class TriggerOptimization : MonoBehaviour
{

    public bool AlreadyTriggered;
    public bool AlreadyInitialized;

    public bool NeverDoInverse;
    [System.Obsolete("OnlyForOriginalCart is deprecated, please use Cart Type instead.")]
    [Header("[Obsolete] Please use Cart Type instead.")]
    public bool OnlyForOriginalCart;
    public CoasterType CoasterMode = CoasterType.BOTH;
    public CartType CartType = CartType.BOTH;

    /// <summary>
    /// the function is to be overloaded to be called later, but the verifications of condition, OnlyForOriginalCart and AlreadyTriggered will be the same for all classes
    /// <para>other is the player (cart transform) </para>
    /// <para> fromCheckpoint is true if this methods is being called by TriggerController to set different conditions, else is false </para>
    /// </summary>
    public abstract void DoAction(Transform other, bool fromCheckpoint);

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (OnlyForOriginalCart && CartType == CartType.BOTH) CartType = CartType.ORIGINAL;
        if (!VerifyConditions()) return;
        DoAction(other.transform, false);
    }

    public bool VerifyConditions()
    {
        if (CoasterMode != CoasterType.BOTH && IController<PlayerStarter>.Instance.Player.Cart.CoasterMode != CoasterMode)
        {
            return false;
        }

        if (CartType == CartType.ORIGINAL && !IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal)
        {
            return false;
        }

        if (CartType == CartType.NOT_ORIGINAL && IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal)
        {
            return false;
        }

        return true;
    }
}
