/*
 * Receives trigger entries but does nothing with them.
 */
using UnityEngine;

public class TriggerStopPoint : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
    }
}
