/*
 * Tracks a ride's checkpoints so an interrupted ride can resume, saving each checkpoint's
 * cumulative time in PlayerPrefs under RideName plus "CP-" plus its index. Awake numbers the
 * checkpoints, loads their saved times and removes the TriggerCheckpoint of each one already
 * passed. Config, once the cart mode is known, replays the triggers of the passed checkpoints and
 * shows the flags of the next one. CheckThePoint stores the time when a checkpoint is reached, and
 * at the last one it clears all saves and starts the final score event. Update and BlinkHUD drive
 * an mm:ss.fff clock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class CheckpointController : IController<CheckpointController>
{
    public string RideName;

    public TextMeshPro CurrentTimeHUD;

    public List<Checkpoint> Checkpoints;
    public float DelayOnFinalCheckpoint = 1.5f;

    Checkpoint latestCheckpoint;

    /// <summary>
    /// While this is above zero, BlinkHUD owns the HUD and Update stops refreshing it.
    /// </summary>
    int hudBlinkTime;
    /// <summary>
    /// The last value written to the HUD, used to skip writing the same text again.
    /// </summary>
    private float lastTime;

    private Player player
    {
        get
        {
            return IController<PlayerStarter>.Instance.Player;
        }
    }    

    public override void Awake()
    {
        base.Awake();

        // Index and key come from list order, so reordering the list changes which saved time
        // belongs to which checkpoint.
        for (int i = 0; i < Checkpoints.Count; i++)
        {
            Checkpoints[i].Index = i;
            Checkpoints[i].PlayerPrefKey = RideName + "CP-" + i;
            Checkpoints[i].Time = GetSavedCheckpoint(Checkpoints[i].PlayerPrefKey);

            // A time above zero means the checkpoint was passed in an earlier session; zero means
            // it was not reached.
            if (Checkpoints[i].Time > 0)
            {
                TriggerCheckpoint cp = Checkpoints[i].Location.GetComponent<TriggerCheckpoint>();
                if (cp != null)
                {
                    cp.AlreadyChecked = true;
                    Destroy(cp);
                }
            }
        }
    }

    /// <summary>
    /// For each trigger, waits frame by frame until every TriggerOptimization, then every
    /// TriggerTimeline, reports AlreadyInitialized, and runs its action, bringing the scene to the
    /// state it has after riding past them.
    /// </summary>
    IEnumerator FixTriggers(Transform[] triggers, Transform player)
    {
        for (int i = 0; i < triggers.Length; i++)
        {
            TriggerOptimization[] triggersOptimization = triggers[i].GetComponents<TriggerOptimization>();
            if (triggersOptimization != null)
            {
                for (int j = 0; j < triggersOptimization.Length; j++)
                {
                    while (!triggersOptimization[j].AlreadyInitialized) { yield return null; }
                    if (triggersOptimization[j] != null)
                    {
                        triggersOptimization[j].DoAction(player, true);
                    }
                }
            }

            TriggerTimeline[] triggerTimeline = triggers[i].GetComponents<TriggerTimeline>();
            if (triggerTimeline != null)
            {
                for (int j = 0; j < triggerTimeline.Length; j++)
                {
                    while (!triggerTimeline[j].AlreadyInitialized) { yield return null; }
                    if (triggerTimeline[j] != null)
                    {
                        triggerTimeline[j].DoAction();
                    }
                }
            }
        }
    }
    public void Config()
    {
        // In coaster modes other than NORMAL the whole checkpoint system is removed.
        if (IController<PlayerStarter>.Instance.Player.Cart.CoasterMode != CoasterType.NORMAL)
        {
            Destroy(this.gameObject);
        }
        else
        {
            if(LastCheckpoint != null)
            {
                // The bound uses <=, so the triggers of the last checkpoint passed are replayed
                // too; each checkpoint gets its own coroutine.
                for (int i = 0; i <= LastCheckpoint.Index; i++)
                {
                    StartCoroutine(FixTriggers(Checkpoints[i].Triggers, player.transform));
                }

                if (LastCheckpoint.Index + 1 < Checkpoints.Count)
                {
                    Checkpoints[LastCheckpoint.Index + 1].Location.GetComponent<TriggerCheckpoint>().ShowVisualFlags();
                }
            }
            else
            {
                // With no saved progress the first checkpoint is flagged, which needs the list to
                // hold at least one entry.
                Checkpoints[0].Location.GetComponent<TriggerCheckpoint>().ShowVisualFlags();
            }
        }
    }

    //Get the last checkpoint
    public Checkpoint LastCheckpoint
    {
        // Returns the checkpoint reached in this session; before one is reached, it scans from the
        // end for the last saved time above zero, shows that time on the HUD and returns that
        // checkpoint, or null if none is found. The scanned result is not cached.
        get
        {
            if (latestCheckpoint == null)
            {
                for (int i = Checkpoints.Count - 1; i >= 0; i--)
                {
                    if (Checkpoints[i].Time > 0)
                    {
                        UpdateHUD(Checkpoints[i].Time);
                        return Checkpoints[i];
                    }
                }
            }
            return latestCheckpoint;
        }
    }

    /// <summary>
    /// Matches the transform by instance ID; the loop stops at the first unmatched checkpoint whose
    /// time is zero, so with times [12.5, 0, 0] touching the third checkpoint stops at the second
    /// and nothing is recorded.
    /// </summary>
    public void CheckThePoint(Transform tr)
    {
        for (int i = 0; i < Checkpoints.Count; i++)
        {
            if (tr.GetInstanceID() == Checkpoints[i].Location.GetInstanceID())
            {
                // Adds the previous checkpoint's stored total to the current segment time, so 40.2
                // plus 15.3 stores 55.5; StartTime is reset below after each checkpoint.
                float secondsInCurrentCheckpoint = player.Cart.TotalTimeOfGame;
                if (i > 0)
                {
                    secondsInCurrentCheckpoint += Checkpoints[i - 1].Time;
                }

                Debug.Log("Checking the point: " + tr.name + " at " + player.Cart.TotalTimeOfGame + " seconds. Total " + secondsInCurrentCheckpoint);
                Checkpoints[i].Time = secondsInCurrentCheckpoint;
                SaveCheckpoint(Checkpoints[i].PlayerPrefKey, secondsInCurrentCheckpoint);

                // At the final checkpoint every saved time is zeroed before the score event gets
                // the total and the delay, so the next ride starts fresh.
                if (i + 1 == Checkpoints.Count)
                {
                    ResetCheckpoints();
                    player.Cart.ChangeToScoreEvent(true, secondsInCurrentCheckpoint, DelayOnFinalCheckpoint);
                }

                latestCheckpoint = Checkpoints[i];

                // LastCheckpoint now returns the checkpoint just assigned above, and the flags of
                // the checkpoint after it are shown.
                if (LastCheckpoint.Index + 1 < Checkpoints.Count)
                {
                    Checkpoints[LastCheckpoint.Index + 1].Location.GetComponent<TriggerCheckpoint>().ShowVisualFlags(1f);
                }

                player.Cart.StartTime = Time.time;
                StartCoroutine(BlinkHUD(secondsInCurrentCheckpoint));
            }
            else if (Checkpoints[i].Time == 0)
            {
                break;
            }
        }
    }

    void Update()
    {
        if (CurrentTimeHUD && hudBlinkTime == 0)
        {
            float time = 0;
            if (player.Playing)
            {
                time = player.Cart.TotalTimeOfGame;
            }

            if (LastCheckpoint != null)
            {
                time += LastCheckpoint.Time;
            }

            UpdateHUD(time);
        }
    }

    IEnumerator BlinkHUD(float time)
    {
        if (CurrentTimeHUD != null)
        {
            // Truncates to whole milliseconds: 12.34567 becomes 12345 and then 12.345.
            UpdateHUD(((long)(time * 1000) / 1000.0f));
            // Three cycles of 0.85 s shown and 0.35 s hidden, about 3.6 s, during which Update
            // leaves the text alone.
            hudBlinkTime = 3;

            while (hudBlinkTime > 0)
            {
                yield return new WaitForSeconds(0.85f);
                CurrentTimeHUD.enabled = false;
                yield return new WaitForSeconds(0.35f);
                CurrentTimeHUD.enabled = true;
                hudBlinkTime--;
            }
        }
    }

    void UpdateHUD(float time)
    {
        int intTime = (int)time;

        if (CurrentTimeHUD != null && lastTime != time)
        {
            // For 75.25 s, intTime is 75, giving 1 minute, 15 seconds and 250 ms, displayed as
            // "01:15.250".
            CurrentTimeHUD.text = string.Format("{0:00}:{1:00}.{2:000}", intTime / 60, intTime % 60, time * 1000 % 1000);
            lastTime = time;
        }
    }

    public void ResetCheckpoints()
    {
        for (int i = 0; i < Checkpoints.Count; i++)
        {
            Checkpoints[i].Time = 0.0f;
            SaveCheckpoint(Checkpoints[i].PlayerPrefKey, 0);
        }
    }

    float GetSavedCheckpoint(string key)
    {
        // PlayerPrefs.GetFloat returns 0 for a missing key, so a checkpoint with no save reads as
        // not reached.
        float time = PlayerPrefs.GetFloat(key);
        return time;
    }

    void SaveCheckpoint(string key, float time)
    {
        PlayerPrefs.SetFloat(key, time);
    }

    /// <summary>
    /// One entry per checkpoint: Time is the cumulative ride time in seconds, or zero if the
    /// checkpoint was not reached, and Triggers are replayed when a ride resumes.
    /// </summary>
    [System.Serializable]
    public class Checkpoint
    {
        [HideInInspector]
        public int Index;
        public Transform Location;
        public float Time;
        public string PlayerPrefKey;
        public Transform[] Triggers;
    }
}
