/*
 * Only holds two object references set in the inspector, with no logic.
 */
using UnityEngine;

public class UITutorialSteamChooser : MonoBehaviour
{
    public GameObject SteamVRController;
    public GameObject Keyboard;
}
