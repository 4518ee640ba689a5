/*
 * Base for platform services: an initialized flag and two start-up hooks.
 */
using UnityEngine;

public abstract class PlatformManager : MonoBehaviour
{
    public abstract bool IsInitialized
    {
        get;
    }

    public abstract void InternalAwake();

    public abstract void InternalStart();
}
