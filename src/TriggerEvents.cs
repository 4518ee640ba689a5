/*
 * Raises the TriggerEnter and TriggerExit UnityEvents when a collider tagged Player enters or
 * leaves; other colliders are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerEvents : MonoBehaviour
{
    public UnityEvent TriggerEnter;
    public UnityEvent TriggerExit;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            TriggerEnter.Invoke();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            TriggerExit.Invoke();
        }
    }
}
