using UnityEngine;

namespace RenleRix.Armageddon
{
    /// <summary>
    /// When the player enters while the body still has an active parent, plays this object's sound
    /// and detaches the Rigidbody, making it dynamic with gravity so it falls. Detaching clears the
    /// parent, so later entries do nothing.
    /// </summary>
    public class TriggerZombieFalloff : MonoBehaviour
    {
        public Rigidbody body;
        AudioSource audio;

        void Awake()
        {
            audio = GetComponent<AudioSource>();
        }

        void OnTriggerEnter(Collider other)
        {
            if ((other.tag == "Player") && body.transform.parent != null && body.transform.parent.gameObject.activeSelf)
            {
                audio.Play();
                body.transform.parent = null;
                body.isKinematic = false;
                body.useGravity = true;
            }
        }
    }
}
