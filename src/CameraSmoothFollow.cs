/*
 * Makes this object trail a target transform by easing toward a guide child placed at a local
 * offset from it. The target defaults to the player's main camera. Start reparents this object
 * beside the target and creates the guide, and LateUpdate then eases rotation and position every
 * frame.
 */
using UnityEngine;

public class CameraSmoothFollow : MonoBehaviour
{
    [SerializeField]
    public Transform target;
    [SerializeField]
    private float height = 0f, lateral = 0f, distance = 1.5f, rotationDamping = 1.5f;

    private Transform tr;
    private Transform guide;

    void Start()
    {
        if(target == null && IController<PlayerStarter>.Instance)
        {
            target = IController<PlayerStarter>.Instance.Player.MainCamera.transform;
        }
        
        tr = transform;
        tr.SetParent(target.parent, false);

        GameObject guideObject = new GameObject("FollowGuide");
        guide = guideObject.transform;
        guide.parent = target;
        guide.localPosition = new Vector3(lateral, height, distance);
    }

    void LateUpdate()
    {
        if (!target || !guide)
        {
            return;
        }

        // The blend factor is rotationDamping times deltaTime, so at 1.5 and 0.02 s each frame
        // closes 3% of the remaining gap.
        tr.rotation = Quaternion.Slerp(tr.rotation, target.rotation, rotationDamping * Time.deltaTime);
        tr.position = Vector3.Lerp(tr.position, guide.position, rotationDamping * Time.deltaTime);
    }
}
