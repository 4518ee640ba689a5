using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;
using ZenFulcrum.Track;

/// <summary>
/// The objects of each scenario's own scripts (src/RenleRix), the shooter, Santa Claus, the selfie stick and
/// the multiplayer panel, as the ride scenes' inspectors would hold them. Every ride holds Santa Claus in his
/// sleigh behind the rider, the rider's selfie stick and the multiplayer panel at the station; Rock Falls holds
/// the shooter; the other scenarios their own scripts along the course. Course distances (metres) are in
/// Rides.cs; the scenarios' endings sit on the last straight, before the course's final trigger.
/// </summary>
public static class ScenarioScripts
{
	public static void Add(Rides.Ride ride)
	{
		switch (ride.Info.Sku)
		{
			case "ROCK_FALLS":
				Shooter(ride);
				break;
			case "HALLOWEEN":
				Halloween(ride);
				break;
			case "ARMAGEDDON":
				Armageddon(ride);
				break;
			case "DREAD_BLOOD":
				DreadBlood(ride);
				break;
			case "NEON_RIDER":
				NeonRider(ride);
				break;
			case "WYVERN_SIEGE":
				WyvernSiege(ride);
				break;
		}
		Santa(ride);
		SelfieStick(ride);
		MultiplayerPanel(ride);
	}

	/// <summary>Loose pieces of a fence or a wall across the track: kinematic until the cart breaks through.</summary>
	static void Pieces(Rides.Ride ride, GameObject parent, string name, float metres, int count)
	{
		for (int i = 1; i <= count; i++)
		{
			GameObject piece = Build.Place(name + i, parent, ride.Beside(metres, (i - (count + 1) / 2f) * 1.2f, 0.5f));
			piece.Add<MeshRenderer>();
			piece.Add<BoxCollider>(b => b.size = new Vector3(1.2f, 1f, 0.2f));
			piece.Add<Rigidbody>(r => r.isKinematic = true);
		}
	}

	/// <summary>The cart the ride's player sits on: the object tagged Player under its camera rig.</summary>
	static Transform CartCollider(Rides.Ride ride) => ride.Player.GetComponentInChildren<CartCollision>().transform;

	// ---- Rock Falls: the shooter ----

	/// <summary>The shooter (SHOOTER mode only; its controller removes itself, and its zones with it, in the other
	/// modes): target zones where the cart enters them, with the spots a target appears at. The station's and the
	/// straight's spots stand in the line of fire; the valley's and the lake's beside the track. The weapon the
	/// controller gives the rider carries the hits and misses counter and the slow motion stamina bar. The
	/// shooter's own final trigger ends its ride (the course's final trigger is the plain ride's).</summary>
	static void Shooter(Rides.Ride ride)
	{
		GameObject shooter = Build.Object("TargetShooter");
		Zone(ride, shooter, "TargetZoneStation", "StationSpot", 4f, new[] { 14f, 18f, 22f }, 0f, 0.8f);
		Zone(ride, shooter, "TargetZoneValley", "ValleySpot", 232f, new[] { 250f, 270f, 290f, 310f }, 7f, 3f);
		Zone(ride, shooter, "TargetZoneLake", "LakeSpot", 636f, new[] { 650f, 662f, 674f }, -8f, 2f);
		Zone(ride, shooter, "TargetZoneStraight", "StraightSpot", 765f, new[] { 778f, 784f, 790f }, 0f, 0.8f);
		ride.TriggerAt("ShooterFinalTrigger", Rides.Final, parent: shooter).Add<TriggerFinal>(f => f.CoasterMode = CoasterType.SHOOTER);

		shooter.Add<TargetShooterController>(t =>
		{
			t.WeaponPrefab = WeaponPrefab();
			t.ShootingLayers = LayerMask.GetMask("Targets");
			t.TargetPrefab = TargetPrefab();
			t.MaxTargets = 2;
			t.SlowMotion = new SlowMotionProperties
			{
				MaxTime = 3f,
				Cooldown = 1f,
				FullRechargeTime = 6f,
				SoundFx_Start = Build.Clip("slow-motion-start", 0.5f),
				SoundFx_Stop = Build.Clip("slow-motion-stop", 0.5f),
			};
		});
	}

	/// <summary>A target zone: a trigger on the course and its spots, alternately left and right of the track
	/// (side 0: on it) at this height.</summary>
	static void Zone(Rides.Ride ride, GameObject shooter, string name, string spot, float metres, float[] spots, float side, float height)
	{
		GameObject zone = ride.TriggerAt(name, metres, parent: shooter);
		zone.Add<TargetZone>();
		for (int i = 0; i < spots.Length; i++)
		{
			Build.Place(spot + (i + 1), zone, ride.Beside(spots[i], i % 2 == 0 ? side : -side, height));
		}
	}

	static Target TargetPrefab()
	{
		GameObject target = Build.Prefab("Target");
		target.layer = LayerMask.NameToLayer("Targets");
		target.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.size = new Vector3(1.6f, 1.6f, 0.4f);
			b.enabled = false;
		});
		target.Add<AudioSource>(a => a.clip = Build.Clip("target-hit", 0.6f));
		MeshRenderer model = Build.Model("TargetModel", target);
		model.enabled = false;
		return target.Add<Target>(t =>
		{
			t.Model3DRenderer = model;
			t.MaxTimeOnScreen = 8f;
		});
	}

	static Weapon WeaponPrefab()
	{
		GameObject weapon = Build.Prefab("Weapon");
		Build.Model("WeaponModel", weapon);
		GameObject hud = Build.Object("ShooterHUD", weapon, 0f, 0.1f, 0.05f);
		hud.Add<ShooterScoreHUD>(h =>
		{
			h.HitsText = Build.Label("HitsText", hud, "0");
			h.MissesText = Build.Label("MissesText", hud, "0");
		});
		GameObject slowMotion = Build.Object("SlowMotionHUD", weapon, 0f, 0.05f, 0.05f);
		slowMotion.Add<SlowMotionHUD>(s =>
		{
			s.Stamina = Build.Object("StaminaBar", slowMotion).Add<Image>(i => i.sprite = Build.Asset<Sprite>("stamina"));
			s.Cooldown = Build.Object("CooldownMark", slowMotion).Add<Image>(i => i.sprite = Build.Asset<Sprite>("cooldown"));
			s.StaminaColor = new Gradient { from = new Color(0.9f, 0.2f, 0.1f), to = new Color(0.2f, 0.9f, 0.3f) };
		});
		return weapon.Add<Weapon>(w => w.Range = 100f);
	}

	// ---- Halloween ----

	/// <summary>A graveyard fence across the track that the cart breaks through, with a flash.</summary>
	static void Halloween(Rides.Ride ride)
	{
		GameObject fence = ride.TriggerAt("BrokenFence", 232f);
		fence.Add<AudioSource>(a => a.clip = Build.Clip("fence-crash", 2f));
		Pieces(ride, fence, "FencePlank", 234f, 4);
		fence.Add<RenleRix.Halloween.TriggerBrokenFence>(f => f.Blink = true);
	}

	// ---- Armageddon ----

	/// <summary>The car's engine and flames (on the ride's cart, so that the triggers find them when the scene
	/// wakes), a trigger that fires the flames, a wall the car breaks through and a zombie that falls off a
	/// bridge over the track.</summary>
	static void Armageddon(Rides.Ride ride)
	{
		GameObject engine = Build.Object("ArmageddonEngine", ride.Cart.gameObject, 0f, 0.5f, 1.2f);
		engine.Add<Animator>();
		AudioSource engineSound = engine.Add<AudioSource>();
		AudioSource effects = Build.Object("EngineEffects", engine).Add<AudioSource>();
		GameObject left = Build.Object("FlameLeft", engine, -0.5f, 0f, -1.5f);
		GameObject right = Build.Object("FlameRight", engine, 0.5f, 0f, -1.5f);
		engine.Add<RenleRix.Armageddon.PlayerAnimSpeed>(p =>
		{
			p.EngineAudioSource = engineSound;
			p.InitClip = Build.Clip("engine-start", 17f);
			p.InitClipAudioCurve = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(5f, 0.8f), new Keyframe(17f, 0.4f));
			p.MotorClip = Build.Clip("engine-loop", 4f);
			p.EngineAudioEFX = effects;
			p.EngineAudioCurve = new AnimationCurve(new Keyframe(0f, 0.6f), new Keyframe(2f, 1f));
			p.FlamesVFX = new[] { left.Add<ParticleSystem>(s => s.duration = 1.5f), right.Add<ParticleSystem>(s => s.duration = 1.5f) };
			p.FlamesSound = new[] { left.Add<AudioSource>(), right.Add<AudioSource>() };
			p.FlameShotClips = new[] { Build.Clip("flame-shot-1", 1f), Build.Clip("flame-shot-2", 1.2f) };
			p.FlameRunsClips = new[] { Build.Clip("flame-run-1", 2.5f), Build.Clip("flame-run-2", 3f) };
		});

		ride.TriggerAt("CarFlames", 218f).Add<RenleRix.Armageddon.TriggerChangeCarFlames>(t =>
		{
			t.MinRange = 5f;
			t.MaxRange = 12f;
		});

		GameObject wall = ride.TriggerAt("BrokenWall", 332f);
		wall.Add<AudioSource>(a => a.clip = Build.Clip("wall-crash", 2.5f));
		Pieces(ride, wall, "WallBrick", 334f, 4);
		wall.Add<RenleRix.Armageddon.TriggerBrokenWall>(w => w.Blink = true);

		GameObject bridge = Build.Place("ZombieBridge", ride.Root, ride.At(604f) + Vector3.up * 6f);
		Build.Model("ZombieBridgeDeck", bridge);
		GameObject zombie = Build.Object("Zombie", bridge, 0f, 0.5f, 0f);
		zombie.Add<SkinnedMeshRenderer>();
		Rigidbody body = zombie.Add<Rigidbody>(r =>
		{
			r.isKinematic = true;
			r.useGravity = false;
		});
		GameObject fall = ride.TriggerAt("ZombieFall", 596f);
		fall.Add<AudioSource>(a => a.clip = Build.Clip("zombie-scream", 1.5f));
		fall.Add<RenleRix.Armageddon.TriggerZombieFalloff>(z => z.body = body);
	}

	// ---- Dread Blood ----

	/// <summary>The horror car (engine, smoke and saws, on the ride's cart), its lights switched on at the
	/// station and off in the dark wood, the saws cutting, the engine stalling and starting again, and the
	/// guillotine at the end: it waits for the rider to look at it, and in the plain ride the rider's head rolls
	/// and the ride ends.</summary>
	static void DreadBlood(Rides.Ride ride)
	{
		GameObject engine = Build.Object("HorrorEngine", ride.Cart.gameObject, 0f, 0.5f, 1.2f);
		engine.Add<Animator>();
		AudioSource engineSound = engine.Add<AudioSource>(a =>
		{
			a.clip = Build.Clip("horror-engine", 6f);
			a.loop = true;
		});
		AudioSource saw = Build.Object("Saws", engine, 0f, 0.3f, 0.8f).Add<AudioSource>();
		AudioSource cutting = Build.Object("SawsCutting", engine, 0f, 0.3f, 0.9f).Add<AudioSource>(a =>
		{
			a.clip = Build.Clip("saw-cutting", 4f);
			a.loop = true;
		});
		engine.Add<RenleRix.DreadBlood.PlayerAnimSpeed>(p =>
		{
			p.EngineAudioSource = engineSound;
			p.LeftSmoke = Build.Object("SmokeLeft", engine, -0.5f, 0f, -1.5f).Add<ParticleSystem>();
			p.RightSmoke = Build.Object("SmokeRight", engine, 0.5f, 0f, -1.5f).Add<ParticleSystem>();
			p.SawAudioSource = saw;
			p.SawCuttingAudioSource = cutting;
			p.SawStart = Build.Clip("saw-start", 1.5f);
			p.SawEnd = Build.Clip("saw-end", 1f);
			p.SawIdle = Build.Clip("saw-idle", 3f);
		});

		Shader mobile = Build.Asset<Shader>("Mobile/Diffuse");
		Shader mobileColor = Build.Asset<Shader>("Mobile/Diffuse Color");
		Shader welnenix = Build.Asset<Shader>("Welnenix/Diffuse");
		Shader welnenixColor = Build.Asset<Shader>("Welnenix/Diffuse Color");
		Shader welnenixCutout = Build.Asset<Shader>("Welnenix/Cutout");
		Shader welnenixCutoutColor = Build.Asset<Shader>("Welnenix/Cutout Color");
		Material Lit(string name, Shader shader)
		{
			Material material = Build.Asset<Material>(name);
			material.shader = shader;
			return material;
		}
		RenleRix.DreadBlood.InitLights lights = ride.TriggerAt("DarkWood", 150f).Add<RenleRix.DreadBlood.InitLights>(l =>
		{
			l.Materials = new[] { Lit("WoodGround", mobile), Lit("WoodTrees", welnenix), Lit("WoodLeaves", welnenixCutout) };
			l.mobile = mobile;
			l.mobileColor = mobileColor;
			l.welnenix = welnenix;
			l.welnenixColor = welnenixColor;
			l.welnenixCutout = welnenixCutout;
			l.welnenixCutoutColor = welnenixCutoutColor;
			l.darkColor = new Color(0.05f, 0.05f, 0.08f);
		});

		GameObject cartLights = Build.Object("CartLights", ride.Cart.gameObject, 0f, 0.6f, 1.5f, active: false);
		cartLights.Add<Light>();
		cartLights.Add<RenleRix.DreadBlood.InitCart>(c => c.lightsController = lights);
		ride.TriggerAt("CartLightsOn", 8f).Add<TriggerObject>(t =>
		{
			t.Object = cartLights;
			t.ActivateImmediate = true;
			t.NeverDoInverse = true;
		});

		ride.TriggerAt("SawsCut", 300f).Add<RenleRix.DreadBlood.TriggerChangeCuttingSaw>(t => t.PlayCuttingSaws = true);
		ride.TriggerAt("EngineStall", 520f).Add<RenleRix.DreadBlood.TriggerChangeCuttingSaw>(t => t.StopEngine = true);
		ride.TriggerAt("EngineRestart", 540f).Add<RenleRix.DreadBlood.TriggerChangeCuttingSaw>(t => t.StartEngine = true);

		GameObject guillotine = Build.Place("Guillotine", ride.Root, ride.At(Rides.Final - 20f), active: false);
		Build.Model("GuillotineFrame", guillotine, 0f, 2f, 0f);
		GameObject blade = Build.Object("GuillotineBlade", guillotine, 0f, 3.5f, 0f);
		blade.Add<Animator>();
		Build.Model("GuillotineBladeModel", blade);
		GameObject front = Build.Object("GuillotineFront", guillotine, 0f, 1.2f, 0f);
		var drop = Build.Asset<PlayableAsset>("GuillotineDrop");
		var bladeTrack = Build.Asset<PlayableAsset>("BladeTrack");
		drop.Bindings.Add(new PlayableBinding { sourceObject = bladeTrack });
		PlayableDirector timeline = guillotine.Add<PlayableDirector>(d =>
		{
			d.playableAsset = drop;
			d.SetGenericBinding(bladeTrack, blade);
		});
		guillotine.Add<RenleRix.DreadBlood.Guilhoutine>(g =>
		{
			g.guilhoutineTimeline = timeline;
			g.FrontOfGuilhoutine = front.transform;
		});
		ride.TriggerAt("GuillotineApproach", Rides.Final - 60f).Add<TriggerObject>(t =>
		{
			t.Object = guillotine;
			t.ActivateImmediate = true;
			t.NeverDoInverse = true;
		});

		GameObject head = Build.Object("RollingHead", ride.Root, active: false);
		head.Add<RenleRix.DreadBlood.HeadRolling>();
		head.Add<TriggerFinal>(f =>
		{
			f.ExecuteOnEnable = true;
			f.Delay = 3f;
		});
		ride.TriggerAt("GuillotineCut", Rides.Final - 20f).Add<TriggerObject>(t =>
		{
			t.Object = head;
			t.ActivateImmediate = true;
			t.NeverDoInverse = true;
			t.CoasterMode = CoasterType.CASUAL;
		});
	}

	// ---- Neon Rider ----

	/// <summary>Neon signs lit in another colour, two flashes, a portal that opens on the neon city while the cart
	/// passes it, and the end of the plain ride: the final choice ends it for another scenario's cart; the Neon
	/// Rider's own cart passes it, its rider is pulled off the cart into the neon room (its cameras switch), put
	/// back on the cart, and the final scene loads (its final transition ends the ride).</summary>
	static void NeonRider(Rides.Ride ride)
	{
		GameObject signs = Build.Place("NeonSigns", ride.Root, ride.Beside(20f, 6f, 3f));
		Material tube = Build.Asset<Material>("NeonTube");
		Material panel = Build.Asset<Material>("NeonPanel");
		Build.Object("NeonSignTube", signs).Add<MeshRenderer>(r => r.sharedMaterial = tube);
		Build.Object("NeonSignPanel", signs, 0f, 1f, 0f).Add<MeshRenderer>(r => r.sharedMaterial = panel);
		signs.Add<RenleRix.NeonRider.ChangeSpecular>(c =>
		{
			c.defaultColor = Color.white;
			c.specularsToChange = new[] { tube, panel };
			c.colorToChange = new Color(1f, 0.1f, 0.8f);
		});

		GameObject flashes = Build.Object("NeonFlashes", ride.Root, active: false);
		flashes.Add<RenleRix.NeonRider.Blink>();
		ride.TriggerAt("NeonFlashTrigger", 60f).Add<TriggerObject>(t =>
		{
			t.Object = flashes;
			t.ActivateImmediate = true;
			t.NeverDoInverse = true;
		});

		GameObject city = Build.Place("NeonCity", ride.Root, ride.Beside(300f, -60f));
		for (int i = 1; i <= 3; i++) Build.Model("NeonTower" + i, city, i * 12f, 10f, 0f);
		GameObject gate = Build.Place("PortalGate", ride.Root, ride.Beside(250f, -10f));
		OcclusionPortal portal = Build.Object("PortalDoor", gate).Add<OcclusionPortal>(p => p.open = false);
		gate.Add<TriggerObject>(t =>
		{
			t.Object = city;
			t.ActivateImmediate = true;
		});
		gate.Add<RenleRix.NeonRider.ActivatePortal>(a =>
		{
			a.PlayerTransform = CartCollider(ride);
			a.portal = portal;
		});
		ride.TriggerAt("PortalOpen", 240f).Add<TriggerEvents>(t =>
		{
			t.TriggerEnter = new UnityEvent();
			t.TriggerEnter.AddListener(() => gate.SetActive(true));
			t.TriggerExit = new UnityEvent();
		});
		ride.TriggerAt("PortalClose", 420f).Add<TriggerEvents>(t =>
		{
			t.TriggerEnter = new UnityEvent();
			t.TriggerEnter.AddListener(() => gate.SetActive(false));
			t.TriggerExit = new UnityEvent();
		});

		GameObject room = Build.Place("NeonRoom", ride.Root, ride.At(Rides.Final - 40f) + Vector3.up * 40f, active: false);
		Build.Model("NeonRoomWalls", room);
		GameObject seat = Build.Object("NeonRoomSeat", room, 0f, 0f, 0f);
		GameObject corridorCamera = Build.Object("CorridorCamera", room, 0f, 3f, -6f);
		corridorCamera.Add<Camera>();
		GameObject roomCamera = Build.Object("RoomCamera", room, 0f, 3f, 6f, active: false);
		roomCamera.Add<Camera>();
		Build.Object("RoomCameras", room).Add<RenleRix.NeonRider.ToggleCameras>(c =>
		{
			c.CameraToDisable = corridorCamera;
			c.CameraToEnable = roomCamera;
		});
		Build.Object("BackToCart", room).Add<RenleRix.NeonRider.ChangePlayerLocation>();
		GameObject loader = Build.Object("FinalSceneLoader", ride.Root, active: false);
		loader.Add<RenleRix.NeonRider.LoadingFinalScene>();
		GameObject back = Build.Place("BackOnCart", room, ride.At(Rides.Final - 40f) + Vector3.up);
		Build.Trigger(back, 10f);
		back.tag = "Trigger";
		back.Add<TriggerObject>(t =>
		{
			t.Object = loader;
			t.ActivateImmediate = true;
			t.NeverDoInverse = true;
		});

		GameObject pull = ride.TriggerAt("NeonPull", Rides.Final - 40f);
		pull.Add<AudioSource>(a => a.clip = Build.Clip("neon-pull", 2f));
		pull.Add<TriggerObject>(t =>
		{
			t.Object = room;
			t.ActivateImmediate = true;
			t.NeverDoInverse = true;
			t.CoasterMode = CoasterType.CASUAL;
			t.CartType = CartType.ORIGINAL;
		});
		pull.Add<RenleRix.NeonRider.ChangePlayerLocation>(c =>
		{
			c.Destiny = seat.transform;
			c.CoasterMode = CoasterType.CASUAL;
			c.CartType = CartType.ORIGINAL;
			c.PlayTransitionSound = true;
			c.SoundToPlay = pull.GetComponent<AudioSource>();
		});

		ride.TriggerAt("FinalChoice", Rides.Final - 65f).Add<RenleRix.NeonRider.TriggerFinalChoice>(c =>
		{
			c.Delay = 1f;
			c.CoasterMode = CoasterType.CASUAL;
			c.CartType = CartType.NOT_ORIGINAL;
		});
	}

	// ---- Wyvern Siege ----

	/// <summary>A castle gate the cart breaks through, and the last track, which in the plain ride breaks off at
	/// its end: it has no brakes, and the ride's final trigger waits below its end, where the cart falls.</summary>
	static void WyvernSiege(Rides.Ride ride)
	{
		GameObject gate = ride.TriggerAt("CastleGate", 232f);
		gate.Add<AudioSource>(a => a.clip = Build.Clip("gate-crash", 2.5f));
		Pieces(ride, gate, "GateBeam", 234f, 3);
		gate.Add<RenleRix.WyvernSiege.TriggerBrokenFence>(f => f.Blink = true);

		Track last = ride.Tracks[ride.Tracks.Length - 1];
		last.brakes = new Track.SpeedAndForce();
		ride.Root.transform.Find("FinalTrigger").position = last.GetPoint(last.Length) + last.GetDirection(last.Length) * 20f + Vector3.down * 6f;
		ride.TriggerAt("CollapsingTrack", Rides.Final - 30f).Add<RenleRix.WyvernSiege.TriggerFinalTrack>(t =>
		{
			t.track = last;
			t.cart = ride.Cart;
		});
	}

	// ---- every ride ----

	/// <summary>Santa Claus in his sleigh behind the rider: skin and sleigh materials (normal and zombie), his
	/// songs, the bones that turn to look at the rider, and his animator, whose idle clip plays.</summary>
	static void Santa(Rides.Ride ride)
	{
		GameObject sleigh = Build.Object("SantaSleigh", ride.Cart.gameObject, 0f, 0f, -2.5f);
		MeshRenderer sleighRenderer = sleigh.Add<MeshRenderer>(r => r.sharedMaterial = Build.Asset<Material>("SleighNormal"));
		AudioSource songs = sleigh.Add<AudioSource>();
		GameObject santa = Build.Object("Santa", sleigh, 0f, 0.4f, 0f);
		Animator animator = santa.Add<Animator>(a => a.CurrentClip = "Santa_Idle_1");
		SkinnedMeshRenderer skin = Build.Object("SantaBody", santa).Add<SkinnedMeshRenderer>(r => r.sharedMaterial = Build.Asset<Material>("SantaNormal"));
		GameObject spine = Build.Object("SantaSpine", santa, 0f, 0.5f, 0f);
		GameObject spine2 = Build.Object("SantaSpine2", spine, 0f, 0.25f, 0f);
		GameObject neck = Build.Object("SantaNeck", spine2, 0f, 0.3f, 0f);
		GameObject head = Build.Object("SantaHead", neck, 0f, 0.12f, 0f);
		AudioSource voice = Build.Object("SantaVoice", head).Add<AudioSource>();
		santa.Add<SantaClausConfig>(s =>
		{
			s.SkinnedRenderer = skin;
			s.Normal = skin.sharedMaterial;
			s.Zombie = Build.Asset<Material>("SantaZombie");
			s.SleighRenderer = sleighRenderer;
			s.NormalSleigh = sleighRenderer.sharedMaterial;
			s.ZombieSleigh = Build.Asset<Material>("SleighZombie");
			s.Animator = animator;
			s.Spine = spine.transform;
			s.Spine2 = spine2.transform;
			s.Neck = neck.transform;
			s.Head = head.transform;
			s.InitialElement = ride.Camera.transform;
			s.ChristmansSongPlayer = songs;
			s.CreepyChristmans = Build.Clip("creepy-christmas", 120f);
			s.HappyChristmans = Build.Clip("happy-christmas", 120f);
			s.MerryChristmansSongPlayer = voice;
			s.MerryChristmans = new[] { Build.Clip("ho-ho-ho", 2f), Build.Clip("merry-christmas", 2.5f) };
		});
	}

	/// <summary>The rider's selfie stick, in the left hand of the tracked controller: folded until it opens, the
	/// remote's model shown while it is closed, and the pivot of the selfie camera at its tip, facing the
	/// rider.</summary>
	static void SelfieStick(Rides.Ride ride)
	{
		GameObject stick = Build.Object("SelfieStick", ride.Player.gameObject, -0.6f, 0.7f, 0.3f);
		Animator animator = stick.Add<Animator>();
		SkinnedMeshRenderer model = Build.Object("SelfieStickModel", stick).Add<SkinnedMeshRenderer>();
		GameObject remote = Build.Object("SelfieStickRemote", stick);
		remote.Add<MeshRenderer>();
		GameObject pivot = Build.Object("SelfieCameraPivot", stick, 0.2f, 0.6f, 1.2f);
		pivot.transform.localRotation = Quaternion.Euler(10f, 180f, 0f);
		stick.Add<SelfieStick>(s =>
		{
			s.SkinnedMeshRenderer = model;
			s.Animator = animator;
			s.CameraPivot = pivot.transform;
			s.TrackedRemote = remote;
			s.IsLocalUser = true;
			s.IsRightHand = false;
		});
	}

	/// <summary>The multiplayer panel at the station: connect with anyone or a friend, back to the menu, the
	/// rooms' table with a room line, and the message panel with its cancel button.</summary>
	static void MultiplayerPanel(Rides.Ride ride)
	{
		GameObject root = Build.Place("MultiplayerPanel", ride.Root, ride.At(8f) + Vector3.up * 1.5f);
		root.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		GameObject table = Build.Object("MultiplayerTable", root, 0f, 0.4f, 0f);
		GameObject room = Build.Object("MultiplayerRoom1", table);
		room.Add<VRInteractiveItem>();
		room.Add<Animator>();
		Build.Text("MultiplayerRoom1Text", room, "Ana");
		room.Add<MultiplayerInterfaceClickable>(c =>
		{
			c.ID = "room-1";
			c.RoomID = 1;
		});
		GameObject message = Build.Object("MultiplayerMessage", root, 0f, 0f, -0.1f, active: false);
		AudioSource beep = root.Add<AudioSource>(a => a.clip = Build.Clip("beep", 0.2f));
		root.Add<MultiplayerInterfaceManager>(m =>
		{
			m.Table = table;
			m.MessagePanel = message;
			m.MessageText = Build.Text("MultiplayerMessageText", message);
			m.UserLine = Build.Object("MultiplayerUserLine", root, 0f, -0.4f, 0f);
			m.ConnectWithAnyoneButton = Build.Button("ConnectWithAnyone", root, out m.ConnectWithAnyoneButtonAnimator);
			m.ConnectWithFriendButton = Build.Button("ConnectWithFriend", root, out m.ConnectWithFriendButtonAnimator);
			m.MenuButton = Build.Button("MultiplayerMenu", root, out m.MenuButtonAnimator);
			m.CancelButton = Build.Button("MultiplayerCancel", message, out m.CancelButtonAnimator);
			m.BeepSound = beep;
		});
	}
}
