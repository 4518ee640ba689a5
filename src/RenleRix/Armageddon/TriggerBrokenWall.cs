/*
 * When the player enters, toggles an optional sound, can fire a BlinkEffect, and breaks the wall.
 * Every child Rigidbody becomes dynamic, is pushed up and back, loses its collider after 0.25 s
 * and is destroyed after 7.5 s.
 */
using UnityEngine;

namespace RenleRix.Armageddon
{
    public class TriggerBrokenWall : MonoBehaviour
    {
        public bool Blink;
        public AudioSource audio;

        void Awake()
        {
            if (audio == null)
            {
                audio = GetComponent<AudioSource>();
            }
        }

        void OnTriggerEnter(Collider other)
        {
            if(other.CompareTag("Player"))
            {
                if(audio)
                {
                    // If the clip is still playing from an earlier entry, this entry stops it
                    // instead.
                    if(!audio.isPlaying)
                        audio.Play();
                    else
                        audio.Stop();
                }

                if(Blink)
                {
                    BlinkEffect.Instance.Blink(null, null);
                }

                Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();
                for (int i = 0; i < rbs.Length; i++)
                {
                    rbs[i].isKinematic = false;
                    // The force is (0, 400, -800) in world axes, applied as ForceMode.Force in a
                    // single frame.
                    rbs[i].AddForce(new Vector3(0, 0.5f, -1) * 800, ForceMode.Force);
                    Destroy(rbs[i].GetComponent<Collider>(), 0.25f);
                    Destroy(rbs[i].gameObject, 7.5f);
                }
            }
        }
    }
}
