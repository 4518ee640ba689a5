using UnityEngine;
using ZenFulcrum.Track;

public class TriggerRenderScale : MonoBehaviour
{
    public float Scale = 1;

    void OnTriggerEnter(Collider other)
    {

    }
}
