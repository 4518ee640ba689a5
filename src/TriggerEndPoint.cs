/*
 * Destroys the GameObject of any collider that enters this trigger, whatever its tag.
 */
using UnityEngine;

public class TriggerEndPoint : MonoBehaviour
{
    readonly WaitForFixedUpdate fixedWait = new WaitForFixedUpdate();

    void OnTriggerEnter(Collider other)
    {
        Destroy(other.gameObject);
    }
}
