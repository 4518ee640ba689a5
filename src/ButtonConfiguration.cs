/*
 * Holds a button's icon sprite and text label for other code to set.
 */
using UnityEngine;

using TMPro;

public class ButtonConfiguration : MonoBehaviour
{
    public SpriteRenderer InsideIcon;
    public TextMeshPro TextMeshPro;
}
