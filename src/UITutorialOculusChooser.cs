/*
 * Only holds four object references set in the inspector, with no logic.
 */
using UnityEngine;

public class UITutorialOculusChooser : MonoBehaviour
{
    public GameObject Rift;
    public GameObject Remote;
    public GameObject Gamepad;
    public GameObject Quest;
}
