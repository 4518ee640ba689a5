/*
 * Plain data holder for one achievement's identity, text, progress and completion flag.
 */
using UnityEngine;

public class Achievement : MonoBehaviour
{
    public string ID;
    public string Title;
    public string Description;
    public float Progress;
    public bool Completed;
}
