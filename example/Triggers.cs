using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using ZenFulcrum.Track;

/// <summary>
/// The track triggers and scene helpers of the ride scenes, as their inspectors would hold them. Rock Falls
/// holds every kind of track trigger on its course, each with the objects it acts on, and the scene helpers:
/// blinking lamp, lightning, look-at, smooth follow, elevator, cart follow, mesh bakers and the terrains to
/// join into LOD groups. Halloween has a storm. Course distances (metres) are in Rides.cs; the triggers keep
/// clear of the checkpoints, the collectables and the final trigger.
/// </summary>
public static class Triggers
{
	public static void Add(Rides.Ride ride)
	{
		switch (ride.Info.Sku)
		{
			case "ROCK_FALLS":
				Sounds(ride);
				Optimizations(ride);
				Course(ride);
				Helpers(ride);
				Terrains(ride);
				break;
			case "HALLOWEEN":
				Storm(ride, "HalloweenStorm");
				Lamp("PumpkinLamp", Build.Place("PumpkinPost", ride.Root, ride.Beside(20f, 4f)), 0.2f, 1.5f);
				GameObject thunder = ride.TriggerAt("HalloweenThunder", 142f);
				thunder.Add<AudioSource>(a => a.clip = Build.Clip("thunder", 3f));
				thunder.Add<TriggerSound>(t => t.Blink = true);
				break;
		}
	}

	/// <summary>Music and sounds: the station music starts, a rock slide rumbles (with a flash and loose rocks),
	/// the music changes to the valley's, the waterfall starts to sound and hushes it.</summary>
	static void Sounds(Rides.Ride ride)
	{
		GameObject stationMusic = ride.TriggerAt("StationMusic", 12f);
		AudioSource station = stationMusic.Add<AudioSource>(a =>
		{
			a.clip = Build.Clip("station-music", 60f);
			a.loop = true;
		});
		stationMusic.Add<TriggerSound>();

		GameObject rumble = ride.TriggerAt("RockfallRumble", 142f);
		rumble.Add<AudioSource>(a => a.clip = Build.Clip("rockfall", 4f));
		for (int i = 1; i <= 3; i++)
		{
			GameObject rock = Build.Place("FallingRock" + i, rumble, ride.Beside(140f + i * 4f, -9f, 14f));
			rock.Add<MeshRenderer>();
			rock.Add<Rigidbody>(r => r.isKinematic = true);
		}
		rumble.Add<TriggerSound>(t => t.Blink = true);

		AudioSource valley = Build.Place("ValleyMusic", ride.Root, ride.At(300f)).Add<AudioSource>(a =>
		{
			a.clip = Build.Clip("valley-music", 90f);
			a.loop = true;
		});
		ride.TriggerAt("MusicChange", 240f).Add<TriggerChangeSound>(t =>
		{
			t.audioTofadeOut = station;
			t.audioTofadeIn = valley;
			t.fadeTime = 2f;
		});

		AudioSource waterfall = Build.Place("Waterfall", ride.Root, ride.Beside(340f, 25f, 10f)).Add<AudioSource>(a =>
		{
			a.clip = Build.Clip("waterfall", 30f);
			a.loop = true;
		});
		ride.TriggerAt("WaterfallSound", 325f).Add<TriggerSoundExternal>(t => t.audio = waterfall);
		ride.TriggerAt("WaterfallHush", 340f).Add<TriggerChangeSoundVolume>(t =>
		{
			t.audioSources = new[] { valley };
			t.volume = 0.25f;
			t.duration = 3f;
		});
	}

	/// <summary>What the view shows: LOD levels, renderers, objects, camera layers, fog, far plane, skybox and
	/// render scale change along the course; a boulder goes, a timeline plays.</summary>
	static void Optimizations(Rides.Ride ride)
	{
		GameObject stationBuilding = Build.Place("StationBuilding", ride.Root, ride.Beside(15f, -8f));
		Build.Model("StationRoof", stationBuilding, 0, 4, 0);
		ride.TriggerAt("StationHide", 90f).Add<TriggerObject>(t =>
		{
			t.Object = stationBuilding;
			t.DeactivateImmediate = true;
		});

		GameObject walls = Build.Place("CanyonWalls", ride.Root, ride.Beside(150f, 18f));
		for (int i = 1; i <= 2; i++)
		{
			GameObject wall = Build.Object("CanyonWall" + i, walls, 0, 0, i * 25f);
			float[] heights = { 0.5f, 0.2f, 0.05f };
			var lods = new LOD[heights.Length];
			for (int k = 0; k < lods.Length; k++)
			{
				lods[k] = new LOD(heights[k], new Renderer[] { Build.Model("CanyonWall" + i + "Level" + k, wall) });
			}
			wall.Add<LODGroup>(g => g.SetLODs(lods));
		}
		ride.TriggerAt("CanyonWallsLOD", 134f).Add<TriggerForceLOD>(t =>
		{
			t.GroupToForce = walls.transform;
			t.indexToForce = 0;
		});

		GameObject timeline = Build.Place("RockSlideTimeline", ride.Root, ride.Beside(160f, -12f));
		var boulderTrack = Build.Asset<PlayableAsset>("BoulderTrack");
		var debrisTrack = Build.Asset<PlayableAsset>("DebrisTrack");
		var slide = Build.Asset<PlayableAsset>("RockSlide");
		slide.Bindings.Add(new PlayableBinding { sourceObject = boulderTrack });
		slide.Bindings.Add(new PlayableBinding { sourceObject = debrisTrack });
		GameObject boulder = Build.Object("SlideBoulder", timeline, 0, 20, 0);
		boulder.Add<Animator>();
		Renderer near = Build.Model("SlideBoulderNear", boulder);
		Renderer far = Build.Model("SlideBoulderFar", boulder);
		boulder.Add<LODGroup>(g => g.SetLODs(new[] { new LOD(0.3f, new[] { near }), new LOD(0.05f, new[] { far }) }));
		GameObject debris = Build.Object("SlideDebris", timeline, 0, 15, 5);
		debris.Add<Animator>();
		Build.Model("SlideDebrisSmall", debris);
		Build.Model("SlideDebrisLarge", debris);
		PlayableDirector director = timeline.Add<PlayableDirector>(d =>
		{
			d.playableAsset = slide;
			d.SetGenericBinding(boulderTrack, boulder);
			d.SetGenericBinding(debrisTrack, debris);
		});
		timeline.Add<MB3_MeshBaker>();
		timeline.Add<TimelineMeshBaker>();
		ride.TriggerAt("RockSlide", 150f).Add<TriggerTimeline>(t => t.timeline = director);

		Material dusk = Build.Asset<Material>("DuskSky");
		ride.TriggerAt("CanyonFog", 160f).Add<TriggerCameraFar>(t =>
		{
			t.enableFog = true;
			t.transitionTime = 2f;
			t.newColor = new Color(0.55f, 0.45f, 0.35f);
			t.newStartDistance = 10f;
			t.newEndDistance = 120f;
			t.changeCameraFar = true;
			t.newFar = 200f;
			t.newSmallObjectsFar = 60f;
			t.newFarObjectsFar = 400f;
			t.setSkybox = dusk;
			t.newFogDensity = 0.02f;
		});
		ride.TriggerAt("CanyonRenderScale", 172f).Add<TriggerRenderScale>(t => t.Scale = 0.9f);

		GameObject boulderOnTrack = Build.Place("BoulderOnTrack", ride.Root, ride.Beside(190f, 3f, 1f));
		boulderOnTrack.Add<MeshRenderer>();
		ride.TriggerAt("BoulderSmash", 185f).Add<TriggerDestroy>(t => t.Object = boulderOnTrack);

		GameObject birds = Build.Place("Birds", ride.Root, ride.Beside(215f, -20f, 25f));
		for (int i = 1; i <= 3; i++) Build.Model("Bird" + i, birds, i * 2f, 0, 0);
		ride.TriggerAt("BirdsShow", 205f).Add<TriggerObject>(t =>
		{
			t.Object = birds;
			t.ActivateImmediate = true;
		});

		GameObject houses = Build.Place("ValleyHouses", ride.Root, ride.Beside(330f, -60f));
		for (int i = 1; i <= 3; i++) Build.Model("ValleyHouse" + i, houses, i * 15f, 0, 0);
		ride.TriggerAt("ValleyHousesShow", 222f).Add<TriggerRenderer>(t =>
		{
			t.RenderTransform = houses.transform;
			t.ActivateImmediate = true;
		});
		ride.TriggerAt("ValleyHousesHide", 430f).Add<TriggerRenderer>(t => t.RenderTransform = houses.transform);

		GameObject tunnel = Build.Place("Tunnel", ride.Root, ride.At(660f));
		GameObject pebbles = Build.Object("TunnelPebbles", tunnel);
		pebbles.layer = LayerMask.NameToLayer("SmallObjects");
		pebbles.Add<MeshRenderer>();
		GameObject dust = Build.Object("TunnelDust", tunnel);
		dust.layer = LayerMask.NameToLayer("Particles");
		dust.Add<ParticleSystem>();
		ride.TriggerAt("TunnelLayers", 620f).Add<TriggerLayer>(t => t.LayersToRemove = LayerMask.GetMask("SmallObjects", "Particles"));
		ride.TriggerAt("LakeMist", 680f).Add<TriggerCameraFar>(t =>
		{
			t.enableFog = true;
			t.transitionTime = 1.5f;
			t.newColor = new Color(0.6f, 0.65f, 0.7f);
			t.newStartDistance = 0f;
			t.newEndDistance = 60f;
			t.excludeSkybox = true;
			t.newFogDensity = 0.05f;
		});
		ride.TriggerAt("TunnelExitLayers", 700f).Add<TriggerLayer>(t => t.LayersToAdd = LayerMask.GetMask("SmallObjects", "Particles"));
		ride.TriggerAt("StationRenderScale", Rides.Final - 12f).Add<TriggerRenderScale>(t => t.Scale = 1f);

		GameObject spout = Build.Place("GeyserSpout", ride.Root, ride.Beside(560f, 10f));
		Animator spoutAnimator = spout.Add<Animator>();
		ParticleSystem steam = spout.Add<ParticleSystem>();
		AudioSource hiss = spout.Add<AudioSource>(a => a.clip = Build.Clip("geyser", 3f));
		ride.TriggerAt("Geyser", 560f, 10f).Add<TriggerEvents>(t =>
		{
			t.TriggerEnter = new UnityEvent();
			t.TriggerEnter.AddListener(() => spoutAnimator.SetTrigger("Erupt"));
			t.TriggerEnter.AddListener(steam.Play);
			t.TriggerEnter.AddListener(hiss.Play);
			t.TriggerExit = new UnityEvent();
			t.TriggerExit.AddListener(() => spoutAnimator.SetTrigger("Calm"));
			t.TriggerExit.AddListener(steam.Stop);
		});
	}

	/// <summary>What moves the cart: a holding brake at the station's end that the release beside it lifts, a
	/// boost (plain ride only), the banking, the direction, and the end point just past the final trigger, which
	/// takes the cart's collider while the ride fades out.</summary>
	static void Course(Rides.Ride ride)
	{
		ride.TriggerAt("StationHoldBrake", 20f).Add<TriggerStopCart>(t => t.stoppingForce = new Track.SpeedAndForce
		{
			direction = Track.SpeedAndForce.ActDirection.Both,
			maxForce = 3,
			targetSpeed = 0
		});
		ride.TriggerAt("StationRelease", 24f).Add<TriggerStartCart>();

		ride.TriggerAt("BoostStart", 260f).Add<TriggerBoost>(t =>
		{
			t.StartBoost = true;
			t.CoasterMode = CoasterType.CASUAL;
		});
		ride.TriggerAt("BoostEnd", 264f).Add<TriggerBoost>(t =>
		{
			t.StopBoost = true;
			t.CoasterMode = CoasterType.CASUAL;
		});

		ride.TriggerAt("SharpCurveBanking", 795f).Add<TriggerChangeRotationFactor>(t => t.RotationFactor = 6f);
		ride.TriggerAt("DirectionForward", Rides.FinalCheckpoint - 25f).Add<TriggerChangeDirection>(t => t.CoasterDirection = 1);
		ride.TriggerAt("BankingReset", Rides.FinalCheckpoint - 15f).Add<TriggerChangeRotationFactor>(t => t.RotationFactor = 17.5f);

		ride.TriggerAt("EndPoint", Rides.Final + 4f, 4f).Add<TriggerEndPoint>();
	}

	/// <summary>The scene helpers: spectators baked into one mesh, a look-out that turns to the rider, a mine
	/// crane tilting toward the rider with its elevator kept level and its lamp flickering, a storm, a banner
	/// that follows the view, and a follower of the cart.</summary>
	static void Helpers(Rides.Ride ride)
	{
		GameObject spectators = Build.Place("Spectators", ride.Root, ride.Beside(15f, 6f));
		for (int i = 1; i <= 4; i++) Build.Object("Spectator" + i, spectators, i * 0.8f, 0, 0).Add<SkinnedMeshRenderer>();
		spectators.Add<MB3_MeshBaker>();
		spectators.Add<CharactersMeshBaker>();

		GameObject watchman = Build.Place("Watchman", ride.Root, ride.Beside(280f, 12f));
		Build.Model("WatchmanBody", watchman);
		GameObject head = Build.Object("WatchmanHead", watchman, 0, 1.7f, 0);
		Build.Model("WatchmanFace", head);
		ride.TriggerAt("WatchmanZone", 280f, 30f).Add<LooktAt>(l => l.lookingFrom = head.transform);

		GameObject crane = Build.Place("MineCrane", ride.Root, ride.Beside(380f, -12f, 8f));
		crane.Add<LooktAt>(l => l.DoOnUpdate = true);
		Build.Model("MineCraneArm", crane, 0, 0, 3f);
		GameObject elevator = Build.Object("MineElevator", crane, 0, -3f, 6f);
		elevator.Add<MeshRenderer>();
		elevator.Add<ElevatorFixed>();
		Lamp("MineLamp", crane, 0.5f, 3f);

		Storm(ride, "CanyonStorm");

		GameObject banner = Build.Object("FollowBanner", ride.Root);
		banner.Add<SpriteRenderer>(s => s.sprite = Build.Asset<Sprite>("rock-falls-logo"));
		banner.Add<CameraSmoothFollow>();

		GameObject follower = Build.Object("CartFollower", ride.Cart.gameObject);
		follower.Add<AudioSource>(a =>
		{
			a.clip = Build.Clip("rolling", 10f);
			a.loop = true;
		});
		follower.Add<TrackCartFollow>();
	}

	static void Lamp(string name, GameObject parent, float minRange, float maxRange)
	{
		GameObject lamp = Build.Object(name, parent, 0, 1f, 0);
		lamp.Add<Light>();
		lamp.Add<LightBlinking>(l =>
		{
			l.minRange = minRange;
			l.maxRange = maxRange;
		});
	}

	static void Storm(Rides.Ride ride, string name)
	{
		var sky = Build.Asset<Material>(name + "Sky");
		sky.SetFloat("_AtmosphereThickness", 1f);
		GameObject storm = Build.Object(name, ride.Root, 0, 200f, 0);
		storm.Add<AudioSource>();
		storm.Add<LightningBlink>(l =>
		{
			l.clips = new[] { Build.Clip("thunder-near", 4f), Build.Clip("thunder-far", 6f) };
			l.skybox = sky;
		});
	}

	/// <summary>The editor tool's scene: three terrains of the same pieces (high, medium and low detail) and the
	/// object that joins them into one LOD group a piece when Run is ticked.</summary>
	static void Terrains(Rides.Ride ride)
	{
		GameObject terrains = Build.Place("Terrains", ride.Root, ride.Beside(600f, 80f));
		string[] details = { "High", "Medium", "Low" };
		var sources = new GameObject[details.Length];
		for (int k = 0; k < details.Length; k++)
		{
			sources[k] = Build.Object("Terrain" + details[k], terrains);
			foreach (string piece in new[] { "NorthRidge", "SouthRidge", "RiverBank" })
			{
				Build.Model(piece, sources[k]);
			}
		}
		terrains.Add<JoinTerrainsLODs>(j => j.terrains = sources);
	}
}
