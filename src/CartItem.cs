/*
 * Holds one cart's menu and scenario prefabs, its original scenario, and its force, acceleration
 * and speed values, which CartChooser reads and copies into a shared instance.
 */
using UnityEngine;

public class CartItem : MonoBehaviour
{
	public bool IsChristmas;

    //CART PREFAB
	public GameObject CartPrefabMenu;
	public GameObject CartPrefabScenario;
	public GameObject CartPrefabOriginalScenario;

	public Scenario OriginalScenario;

	//CAR ACCELERATION
	public float MaxForceX = 0.75f;
    public float MaxForceY = -0.75f;

	public float MaxAccelerationForce = 30.0f;
	public float MaxDesaccelerationForce = 30.0f;

	public float MinSecsOfAcceleration = 10.0f;
	public float MinSecsOfDesacceleration = 10.0f;

	public float MaxTargetSpeed = 60f;
}
