/*
 * Component that holds one material reference, assignable in the inspector.
 */
using UnityEngine;

public class BlinkEffectCopy : MonoBehaviour
{
    public Material preferredMaterial;
}
