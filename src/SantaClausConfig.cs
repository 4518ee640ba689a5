/*
 * Drives a Santa character on a sleigh. At Start it reads the current scenario SKU and picks a
 * timetable of animation triggers, a looping song clip and normal or zombie materials. EnterPlay
 * then fires that timetable through MonoBehaviour.Invoke. Each frame, Update raises the arms when
 * the player's cart leaves the track; with no player it waves at intervals. LateUpdate turns the
 * spine, neck and head bones toward a look target, smoothing with offsets kept per bone.
 * ChangeToPosePhoto and ChangeBackToIdleFromPose bracket a photo pose, and while isTakingPicture
 * is set the pose methods do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SantaClausConfig : IController<SantaClausConfig>
{
    /// <summary>
    /// Its quality is lowered in ConfigQuality, and its GameObject is destroyed together with this
    /// one when Start removes Santa.
    /// </summary>
    public SkinnedMeshRenderer SkinnedRenderer;

    public Material Normal;
    public Material Zombie;
    public Renderer SleighRenderer;
    public Material NormalSleigh;
    public Material ZombieSleigh;

    public Animator Animator;
    public Transform Spine;
    public Transform Spine2;
    public Transform Neck;
    public Transform Head;

    public Transform InitialElement;
    public bool ShowCurrentTime;

    /// <summary>
    /// The clip is chosen per scenario in VerifyListOfEvents; HALLOWEEN and DREAD_BLOOD set it to
    /// null.
    /// </summary>
    public AudioSource ChristmansSongPlayer;
    public AudioClip CreepyChristmans;
    public AudioClip HappyChristmans;

    public AudioSource MerryChristmansSongPlayer;
    public AudioClip[] MerryChristmans;

    /// <summary>
    /// VerifyListOfEvents replaces this serialized list whenever the SKU matches a case, so
    /// inspector entries survive only for unmatched SKUs. Each MethodName is passed to Invoke, so
    /// it must name a parameterless method on this class.
    /// </summary>
    [SerializeField]
    List<SantaClausEvent> SantaClausEvents; 

    /// <summary>
    /// Photo poses are numbered 1 to this value and map to Animator triggers "Pose1" to "Pose4".
    /// </summary>
    static int TOTAL_PHOTOS_POSES = 4;

    [System.Serializable]
    public class SantaClausEvent
    {
        public float Time;
        public string MethodName;
    }

    /// <summary>
    /// Seconds since PlayTime, which comes from EnterPlay's startTime and is therefore compared on
    /// the Time.time clock; it is only used for the debug log.
    /// </summary>
    float CurrentPlayTime
    {
        get
        {
            return Time.time - PlayTime;
        }
    }

    float PlayTime;
    bool isTakingPicture;
    Transform lookAtElement;

    /// <summary>
    /// Latches so RaisingArms fires once per off-track spell; Update clears it when the cart is
    /// back on the track.
    /// </summary>
    bool alreadyRaisedArms;

    /// <summary>
    /// Starts at 0, which is outside 1..4, so the first photo pose may be any of the four.
    /// </summary>
    int lastPhotoPose;
    float lastTimeWaved;

    /// <summary>
    /// Smoothed per-bone direction carried from frame to frame by reference through LookRotation;
    /// each starts at zero and is first clamped there.
    /// </summary>
    Vector3 lastRelativeSpine;
    Vector3 lastRelativeSpine2;
    Vector3 lastRelativeNeck;
    Vector3 lastRelativeHead;

    public override void Awake()
    {
        base.Awake(false, true);
    }

    void Start()
    {
        // In the LOADED state with a non-casual coaster, Santa is removed entirely; otherwise
        // quality and the scenario setup run.
        if (GameController.Instance.StateMachine.GetCurrentState().State == GameStateEnum.LOADED && GameController.Instance.CoasterType != CoasterType.CASUAL)
        {

            Destroy(SkinnedRenderer.gameObject);
            Destroy(this.gameObject);
        }
        else
        {
            ConfigQuality();
            VerifyListOfEvents();
        }
    }

    void ConfigQuality()
    {
        // Bone2 limits each vertex to two bone influences.
        SkinnedRenderer.quality = SkinQuality.Bone2;
    }

    private void VerifyListOfEvents()
    {
        Debug.Log("VerifyListOfEvents");

        string sku = string.Empty;

        // In the menu the SKU comes from the scenario chooser's current scenario; in any other
        // state it comes from CurrentSKUToBuy.
        if (GameController.Instance.StateMachine.GetCurrentState().State == GameStateEnum.MENU)
        {
            sku = GameController.Instance.ScenarioManager.Chooser.CurrentScenario.SKU;
        }
        else
        {
            sku = GameController.Instance.CurrentSKUToBuy;
        }

        // Most scenarios match either a name or a numeric string; for example "861642" behaves
        // exactly like "WYVERN_SIEGE". ROCK_FALLS matches only by name. An unmatched SKU leaves
        // the events, clip and materials as they were.
        switch (sku)
        {
            case "ROCK_FALLS":
                EventsByScenarioRockFalls();
                ChristmansSongPlayer.clip = HappyChristmans;
                ChangeMaterial(false);
                break;
            case "WYVERN_SIEGE":
            case "861642":
                EventsByScenarioWyvernSiege();
                ChristmansSongPlayer.clip = CreepyChristmans;
                ChangeMaterial(false);
                break;
            case "TREX_KINGDOM":
            case "861640":
                EventsByScenarioTRexKingdon();
                ChristmansSongPlayer.clip = HappyChristmans;
                ChangeMaterial(false);
                break;
            case "NEON_RIDER":
            case "861641":
                EventsByScenarioNeonRider();
                ChristmansSongPlayer.clip = CreepyChristmans;
                ChangeMaterial(false);
                break;
            case "ARMAGEDDON":
            case "791872":
                EventsByScenarioArmageddon();
                ChristmansSongPlayer.clip = CreepyChristmans;
                ChangeMaterial(true);
                break;
            case "SNOW_LAND":
            case "791870":
                EventsByScenarioSnowland();
                ChristmansSongPlayer.clip = HappyChristmans;
                ChangeMaterial(false);
                break;
            case "HALLOWEEN":
            case "791871":
                EventsByScenarioHalloween();
                ChristmansSongPlayer.clip = null;
                ChangeMaterial(true);
                break;

            case "DREAD_BLOOD":
            case "950590":
                EventsByScenarioDreadBlood();
                ChristmansSongPlayer.clip = null;
                ChangeMaterial(true);
                break;
            default:
                break;
        }

        // Music starts only outside the menu, looping at volume 0.3.
        if(ChristmansSongPlayer != null && GameController.Instance.StateMachine.GetCurrentState().State != GameStateEnum.MENU)
        {
            ChristmansSongPlayer.loop = true;
            ChristmansSongPlayer.volume = 0.3f;
            ChristmansSongPlayer.Play();
        }
    }

    public void ChangeMaterial(bool isZombie)
    {
        Debug.Log("ChangeMaterial: " + isZombie);
        if(isZombie)
        {
            ChangeToZombie();
        }
        else
        {
            ChangeToNormal();
        }
    }

    void InvokeEvents()
    {
        // Each event's Time is a delay counted from this call, not from PlayTime. Calling this
        // again schedules every event a second time.
        for (int i = 0; i < SantaClausEvents.Count; i++)
        {
            Invoke(SantaClausEvents[i].MethodName, SantaClausEvents[i].Time);
        }
    }

    void Update()
    {
        if (ShowCurrentTime)
        {
            ShowCurrentTime = false;
            Debug.Log("[SANTA CLAUS] " + CurrentPlayTime);
        }

        // With a player present, Santa reacts to the cart leaving the track; without one, he waves
        // at intervals.
        if (PlayerStarter.Instance != null)
        {
            if (!isTakingPicture && !alreadyRaisedArms && PlayerStarter.Instance.Player.Cart.IsOutOffTrack)
            {
                Debug.Log("[SANTA CLAUS] Raised Arms Santa Claus");

                alreadyRaisedArms = true;

                RaisingArms();

            }
            else
            if (!PlayerStarter.Instance.Player.Cart.IsOutOffTrack)
            {
                alreadyRaisedArms = false;
            }
        }
        else
        {

            // Waves at most once every 4 seconds and only while yaw is strictly between 175 and
            // 180. For example, yaw 177 with the last wave 5 s ago triggers a wave and a random
            // clip; Random.Range with int bounds excludes the maximum, so the index spans the
            // whole array.
            if (Time.time - lastTimeWaved > 4)
            {
                if (transform.eulerAngles.y > 175 && transform.eulerAngles.y < 180)
                {
                    lastTimeWaved = Time.time;
                    WavePose();
                    MerryChristmansSongPlayer.clip = MerryChristmans[UnityEngine.Random.Range(0, MerryChristmans.Length)];
                    MerryChristmansSongPlayer.Play();
                }
            }
        }
    }

    void LateUpdate()
    {
        // Per-bone multipliers scale the sideways component: 0.125 for the spine, 0.375 for
        // spine2, 0.25 for the neck and head. Only the neck and head also pitch. LateUpdate runs
        // after animation, so these rotations override the animated ones each frame.
        LookRotation(Spine, false, 0.125f, ref lastRelativeSpine);
        LookRotation(Spine2, false, 0.375f, ref lastRelativeSpine2);
        LookRotation(Neck, true, 0.25f, ref lastRelativeNeck);
        LookRotation(Head, true, 0.25f, ref lastRelativeHead); 
    }

    public void LookRotation(Transform element, bool rotateOnX, float multiplier, ref Vector3 lastRelativePos)
    {
        // Builds the direction from the target to the bone, using InitialElement when no photo
        // target is set. It is then turned into the sleigh's local frame so the clamps below are
        // relative to the sleigh.
        Vector3 targetPos;
        if (lookAtElement != null)
        {
            targetPos = element.position - lookAtElement.position;
        }
        else
        {
            targetPos = element.position - InitialElement.position;
        }
        targetPos = SleighRenderer.transform.InverseTransformDirection(targetPos);

        // Damps sideways turning; for example, a local x of 2 with multiplier 0.125 becomes 0.25
        // before smoothing.
        targetPos.x *= multiplier;


        // With t = deltaTime * 2, at 60 fps about 3% of the remaining gap is covered each frame;
        // Vector3.Lerp clamps t to 1 on long frames.
        Vector3 relativePos = Vector3.Lerp(lastRelativePos, targetPos, Time.deltaTime * 2);

        // The clamps keep x in [-0.3, 0.3] and y in [-0.3, 0.1], and cap z at -0.6. The negated
        // vector therefore always has z of at least 0.6, so LookRotation never receives a zero
        // vector.
        if (relativePos.x > 0.3f)
        {
            relativePos.x = 0.3f;
        }

        if (relativePos.x < -0.3f)
        {
            relativePos.x = -0.3f;
        }

        if (relativePos.y > 0.1f)
        {
            relativePos.y = 0.1f;
        }

        if (relativePos.y < -0.3f)
        {
            relativePos.y = -0.3f;
        }

        if (relativePos.z > -0.6f)
        {
            relativePos.z = -0.6f;
        }


        // The clamped value is stored, so the next frame's smoothing starts from inside the
        // limits.
        lastRelativePos = relativePos;
        Debug.DrawRay(element.position, -lastRelativePos);

        // Negating gives the direction from the bone toward the target.
        Quaternion lookRot = Quaternion.LookRotation(-lastRelativePos);

        // Keeps the bone's local y angle and writes the negated look yaw into local z. Local x
        // takes the look pitch only when rotateOnX is set.
        element.localEulerAngles = new Vector3(rotateOnX ? lookRot.eulerAngles.x : element.localEulerAngles.x, element.localEulerAngles.y, -lookRot.eulerAngles.y);
    }

    /// <summary>
    /// Waves, plays a random greeting clip, records the start time and schedules the scenario
    /// timetable; VerifyListOfEvents must already have filled SantaClausEvents.
    /// </summary>
    public void EnterPlay(float startTime)
    {
        WavePose();
        MerryChristmansSongPlayer.clip = MerryChristmans[UnityEngine.Random.Range(0, MerryChristmans.Length)];
        MerryChristmansSongPlayer.Play();
        PlayTime = startTime;
        InvokeEvents();
    }

    public void ChangeToNormal()
    {
        // Assigns the shared material assets directly rather than per-renderer copies.
        SleighRenderer.sharedMaterial = NormalSleigh;
        SkinnedRenderer.sharedMaterial = Normal;
    }

    public void ChangeToZombie()
    {
        SleighRenderer.sharedMaterial = ZombieSleigh;
        SkinnedRenderer.sharedMaterial = Zombie;
    }

    public void ChangeToPosePhoto(Transform lookAt)
    {
        int nextPose=0;

        // Reads the clip playing on layer 0 and indexes [0], so at least one clip must be active.
        // A new pose is triggered only from the two idle clips, but the picture flag and look
        // target are set either way.
        AnimatorClipInfo[] m_CurrentClipInfo = this.Animator.GetCurrentAnimatorClipInfo(0);
        if (m_CurrentClipInfo[0].clip.name == "Santa_Idle_1" || m_CurrentClipInfo[0].clip.name == "Santa_Idle_2")
        {
            // Rerolls until the pose differs from the previous one; for example, with last pose 3
            // it keeps drawing from 1..4 until it gets 1, 2 or 4.
            do
            {
                nextPose = UnityEngine.Random.Range(1, TOTAL_PHOTOS_POSES + 1);
            } while (nextPose == lastPhotoPose);

            lastPhotoPose = nextPose;
            Animator.SetTrigger("Pose" + nextPose.ToString());
            Debug.Log("Range " + (TOTAL_PHOTOS_POSES + 1) + " " + nextPose.ToString());
        }
        isTakingPicture = true;
        lookAtElement = lookAt;
    }

    /// <summary>
    /// Clearing the look target sends LookRotation back to aiming at InitialElement.
    /// </summary>
    public void ChangeBackToIdleFromPose()
    {
        Debug.Log("ChangeBackToIdleFromPose");
        Animator.SetTrigger("OutPose");
        isTakingPicture = false;
        lookAtElement = null;
    }

    /// <summary>
    /// The pose methods are also called by name from the Invoke timetable and do nothing during a
    /// photo.
    /// </summary>
    public void PointingPose()
    {
        if(!isTakingPicture)
        Animator.SetTrigger("Pointing");
    }

    public void RaisingArms()
    {
        if (!isTakingPicture)
            Animator.SetTrigger("RaisingRight");
    }

    public void WavePose()
    {
        if (!isTakingPicture)
            Animator.SetTrigger("Wave");
    }

    public void MonsterPose()
    {
        if (!isTakingPicture)
            Animator.SetTrigger("Monster");
    }

    /// <summary>
    /// Each scenario builder replaces the list; Time is in seconds after EnterPlay schedules the
    /// events.
    /// </summary>
    public void EventsByScenarioRockFalls()
    {
        SantaClausEvents = new List<SantaClausEvent>();
        SantaClausEvents.Add(new SantaClausEvent { Time = 11, MethodName  = "PointingPose"});
        SantaClausEvents.Add(new SantaClausEvent { Time = 45, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 66, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 116.1002f, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 216.9659f, MethodName = "RaisingArms" });
    }


    public void EventsByScenarioWyvernSiege()
    {
        SantaClausEvents = new List<SantaClausEvent>();
        SantaClausEvents.Add(new SantaClausEvent { Time = 19, MethodName = "MonsterPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 55, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 82, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 100, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 121.7f, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 142.8f, MethodName = "PointingPose" });
    }

    public void EventsByScenarioTRexKingdon()
    {
        SantaClausEvents = new List<SantaClausEvent>();
        SantaClausEvents.Add(new SantaClausEvent { Time = 29.98f, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 83, MethodName = "WavePose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 113, MethodName = "MonsterPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 153.5f, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 180.9f, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 280f, MethodName = "MonsterPose" });
    }

    public void EventsByScenarioNeonRider()
    {
        SantaClausEvents = new List<SantaClausEvent>();
        SantaClausEvents.Add(new SantaClausEvent { Time = 45.85f, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 60.59f, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 93, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 118.29f, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 144, MethodName = "MonsterPose" });
    }

    public void EventsByScenarioArmageddon()
    {
        SantaClausEvents = new List<SantaClausEvent>();
        SantaClausEvents.Add(new SantaClausEvent { Time = 77, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 89, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 133.40f, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 175, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 196.11f, MethodName = "WavePose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 213.58f, MethodName = "MonsterPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 244, MethodName = "PointingPose" });
    }

    public void EventsByScenarioSnowland()
    {
        SantaClausEvents = new List<SantaClausEvent>();
        SantaClausEvents.Add(new SantaClausEvent { Time = 25.7f, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 95.32f, MethodName = "WavePose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 167, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 183.27f, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 192, MethodName = "RaisingArms" });
    }

    public void EventsByScenarioHalloween()
    {
        SantaClausEvents = new List<SantaClausEvent>();
        SantaClausEvents.Add(new SantaClausEvent { Time = 8, MethodName = "MonsterPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 41.86f, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 68.54f, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 86.8f, MethodName = "WavePose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 110, MethodName = "WavePose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 124, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 136, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 223, MethodName = "RaisingArms" });
    }

    public void EventsByScenarioDreadBlood()
    {
        // Events need not be evenly spaced; Invoke orders them by delay, so list order only
        // matters for equal times.
        SantaClausEvents = new List<SantaClausEvent>();
        SantaClausEvents.Add(new SantaClausEvent { Time = 60.06889f, MethodName = "MonsterPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 88.9f, MethodName = "RaisingArms" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 114.41f, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 129, MethodName = "MonsterPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 145, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 166.71f, MethodName = "PointingPose" });
        SantaClausEvents.Add(new SantaClausEvent { Time = 258f, MethodName = "PointingPose" });

    }
}
