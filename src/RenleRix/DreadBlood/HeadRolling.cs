/*
 * On enable, turns the main camera's parent into a loose physics object. It sets the layer to 0,
 * removes the CameraMouseFollower and the child object holding CartCollision, which ends crash
 * detection, and adds a SphereCollider of radius 0.15 and a Rigidbody with angular drag 5.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace RenleRix.DreadBlood
{
    public class HeadRolling : MonoBehaviour
    {
        void OnEnable()
        {
            Debug.Log("[HORROR] HeadRolling");

            Transform head = IController<PlayerStarter>.Instance.Player.MainCamera.transform.parent;
            head.gameObject.layer = 0;
            Destroy(head.GetComponent<CameraMouseFollower>());
            Destroy(head.GetComponentInChildren<CartCollision>().gameObject);

            SphereCollider sphereCollider = head.gameObject.AddComponent<SphereCollider>();
            Rigidbody rg = head.gameObject.AddComponent<Rigidbody>();

            sphereCollider.radius = 0.15f;
            rg.angularDrag = 5;
        }
    }
}
