/*
 * When the player enters, the listed audio sources drop to volume for duration seconds. Each old
 * volume is saved in volumesBkp and restored by a delayed ChangeVolumeBack.
 */
using UnityEngine;

public class TriggerChangeSoundVolume : MonoBehaviour
{
    public AudioSource[] audioSources;
    float[] volumesBkp;
    public float duration = 2;
    public float volume = 0.25f;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && audioSources != null && audioSources.Length > 0)
        {
            // A pending restore runs first, so the backup below holds the original volumes. For
            // example, a source at 0.8 is saved as 0.8 on re-entry, not as the lowered 0.25.
            if (IsInvoking("ChangeVolumeBack"))
            {
                CancelInvoke();
                ChangeVolumeBack();
            }
            volumesBkp = new float[audioSources.Length];
            for (int i = 0; i < audioSources.Length; i++)
            {
                volumesBkp[i] = audioSources[i].volume;
                audioSources[i].volume = this.volume;
            }
            Invoke("ChangeVolumeBack", duration);
        }
    }
    void ChangeVolumeBack()
    {
        if (audioSources != null && audioSources.Length > 0)
        {
            for (int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i].volume = volumesBkp[i];
            }
        }
    }
}
