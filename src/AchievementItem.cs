/*
 * A collectible that records in PlayerPrefs that the player has caught it and then hides itself.
 * Config removes the whole object if it is forced to, if it was caught before, or if the cart is
 * not in NORMAL coaster mode. When a Player-tagged collider enters, SendEvent notifies OnChanged
 * subscribers, stores the flag, plays an optional sound, hides all child renderers and removes
 * only this component.
 */
using System;
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
    public int InternalID;
    public string API_NAME;

    public AchievementType AchievementType;

    public event Action<AchievementType, string> OnChanged;

    public string PlayerPrefKey
    {
        get
        {
            // Joins the name and id with a dash, so API_NAME "A" with InternalID 3 gives the key
            // "A-3".
            return API_NAME + "-" + InternalID;
        }
    }

    public void Config(bool forceDestroy = false)
    {
        Debug.Log("[ACHIEVEMENT] Achievements Config.");

        bool hasAlreadyBeenCaught = PlayerPrefs.GetInt(PlayerPrefKey, 0) > 0;
        if (forceDestroy || hasAlreadyBeenCaught || IController<PlayerStarter>.Instance.Player.Cart.CoasterMode != CoasterType.NORMAL)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Debug.Log("AchievementItem catch on '" + transform.name + "'. API_NAME: " + API_NAME + ". InternalID: " + InternalID);
            SendEvent();
        }
    }

    void SendEvent()
    {
        if (OnChanged != null)
        {
            OnChanged(AchievementType, API_NAME);
        }

        PlayerPrefs.SetInt(PlayerPrefKey, 1);

        AudioSource audio = GetComponent<AudioSource>();
        if (audio)
        {
            audio.Play();
        }

        Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = false;
        }

        // Only this component is destroyed, so the GameObject and its AudioSource remain and the
        // clip started above is not cut off.
        Destroy(this);
    }
}
