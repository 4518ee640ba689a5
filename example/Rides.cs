using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZenFulcrum.Track;

/// <summary>
/// The ride scenes, one a scenario of the catalogue, and FinalScene. Every ride has the same course: a
/// station, a lift hill, a drop, wide curves and hills, a sharp curve that throws a racer off at full speed,
/// and a braking station; the cart and the player on it; checkpoints and collectables for the race; and
/// the final trigger. Each scenario adds its own objects (Scenarios.cs). Distances along the course: station
/// 0-30 m, lift 30-120, drop 120-210, curve 210-446, hill 446-526, curve 526-762, sharp curve 802-1011,
/// braking station 1071-1131. Past the drop a racer goes faster than the cart's top speed, too fast for the
/// sharp curve: braking before it, then holding the top speed, passes.
/// </summary>
public static class Rides
{
	/// <summary>What a scenario's additions need from its ride scene.</summary>
	public sealed class Ride
	{
		public ScenarioInfo Info;
		public GameObject Root;
		public Track[] Tracks;
		public TrackCart Cart;
		public Player Player;
		public Camera Camera;

		/// <summary>The course point this far along it, in metres.</summary>
		public Vector3 At(float metres)
		{
			foreach (Track t in Tracks)
			{
				if (metres <= t.Length) return t.GetPoint(metres);
				metres -= t.Length;
			}
			Track last = Tracks[Tracks.Length - 1];
			return last.GetPoint(last.Length);
		}

		/// <summary>A point beside the course: this far along it, to its right (negative: left) and above it.</summary>
		public Vector3 Beside(float metres, float side, float height = 0f)
		{
			Vector3 along = (At(metres + 1f) - At(metres)).normalized;
			return At(metres) + Vector3.Cross(Vector3.up, along).normalized * side + Vector3.up * height;
		}

		/// <summary>A trigger box on the course, this far along it.</summary>
		public GameObject TriggerAt(string name, float metres, float size = 6f, GameObject parent = null)
		{
			GameObject go = Build.Object(name, parent ?? Root);
			go.tag = "Trigger";
			go.transform.position = At(metres) + Vector3.up;
			Build.Trigger(go, size);
			return go;
		}
	}

	public const float CheckpointOne = 125f, CheckpointTwo = 450f, FinalCheckpoint = 1045f, Final = 1080f;

	public static void Register()
	{
		foreach (ScenarioInfo info in Catalogue.Scenarios.Where(s => s.Scene != null))
		{
			Engine.AddScene(info.Scene, () => Scene(info));
		}
		Engine.AddScene("FinalScene", FinalScene);
	}

	/// <summary>The course: pieces of track, each a list of points a metre or so apart.</summary>
	static Track[] Course(GameObject root)
	{
		var pieces = new List<(string name, List<Vector3> points)>();
		Vector3 at = Vector3.zero;
		Vector3 heading = Vector3.forward;
		List<Vector3> piece = null;
		void Start(string name) { piece = new List<Vector3> { at }; pieces.Add((name, piece)); }
		void Straight(float length, float rise)
		{
			int n = Mathf.CeilToInt(length);
			Vector3 from = at;
			for (int i = 1; i <= n; i++)
			{
				float t = (float)i / n;
				piece.Add(at = from + heading * (length * t) + Vector3.up * (rise * (1 - (float)Math.Cos(t * Math.PI)) / 2));
			}
		}
		void Curve(float degrees, float radius)
		{
			int n = Mathf.CeilToInt(Mathf.Abs(degrees) * Mathf.Deg2Rad * radius);
			Vector3 right = Vector3.Cross(Vector3.up, heading) * Mathf.Sign(degrees);
			Vector3 centre = at + right * radius;
			Vector3 from = at - centre;
			for (int i = 1; i <= n; i++)
			{
				Quaternion turn = Quaternion.AngleAxis(degrees * i / n, Vector3.up);
				piece.Add(at = centre + turn * from);
			}
			heading = Quaternion.AngleAxis(degrees, Vector3.up) * heading;
		}
		void Hill(float length, float height)
		{
			int n = Mathf.CeilToInt(length);
			Vector3 from = at;
			for (int i = 1; i <= n; i++)
			{
				float t = (float)i / n;
				piece.Add(at = from + heading * (length * t) + Vector3.up * (height * (float)Math.Sin(t * Math.PI)));
			}
		}

		Start("StationTrack");
		Straight(30, 0);
		Start("LiftTrack");
		Straight(90, 15);
		Start("MainTrack");
		Straight(90, -15);
		Curve(90, 150);
		Hill(80, 4);
		Curve(-90, 150);
		Straight(40, 0);
		Curve(120, 100);
		Straight(60, 0);
		Start("EndTrack");
		Straight(60, 0);

		var tracks = new Track[pieces.Count];
		for (int i = 0; i < pieces.Count; i++)
		{
			List<Vector3> points = pieces[i].points;
			tracks[i] = Build.Object(pieces[i].name, root).Add<Track>(t => t.Path = points.ToArray());
		}
		for (int i = 0; i + 1 < tracks.Length; i++) tracks[i].NextTrack = tracks[i + 1];
		tracks[0].acceleration = new Track.SpeedAndForce { direction = Track.SpeedAndForce.ActDirection.Both, maxForce = 3, targetSpeed = 6 };
		tracks[1].acceleration = new Track.SpeedAndForce { direction = Track.SpeedAndForce.ActDirection.Both, maxForce = 5, targetSpeed = 8 };
		tracks[tracks.Length - 1].brakes = new Track.SpeedAndForce { direction = Track.SpeedAndForce.ActDirection.Both, maxForce = 3, targetSpeed = 0 };
		return tracks;
	}

	static void Scene(ScenarioInfo info)
	{
		GameObject root = Build.Object("Ride");
		Track[] tracks = Course(root);

		GameObject cartObject = Build.Object("Cart");
		GameObject playerObject = Build.Object("Player", cartObject);
		GameObject head = Build.Object("Head", playerObject, 0f, 1.2f, 0f);
		Camera camera = Build.Object("MainCamera", head).Add<Camera>();
		camera.tag = "MainCamera";
		camera.gameObject.Add<AmplifyColorBase>();
		GameObject collider = Build.Object("CartCollider", head);
		collider.tag = "Player";
		collider.Add<AudioSource>(a => a.clip = Build.Clip("crash", 1.5f));
		collider.Add<CartCollision>(c => c.LinecastLayerMask = LayerMask.GetMask("Default"));
		TrackCart cart = cartObject.Add<TrackCart>(c => c.CurrentTrack = tracks[0]);
		Player player = playerObject.Add<Player>(p =>
		{
			p.Cart = cart;
			p.MainCamera = camera;
			p.maxSpeed = 25f;
		});
		Build.Object("PlayerStarter").Add<PlayerStarter>(s => s.Player = player);
		Build.Object("BlinkEffect").Add<BlinkEffect>(b => b.preferredMaterial = Build.Asset<Material>("flash"));

		GameObject ground = Build.Object("Ground", root, 0, -12, 0);
		ground.Add<BoxCollider>(b => b.size = new Vector3(2000, 20, 2000));

		var ride = new Ride { Info = info, Root = root, Tracks = tracks, Cart = cart, Player = player, Camera = camera };
		Race(ride);
		ride.TriggerAt("FinalTrigger", Final).Add<TriggerFinal>(f => f.CoasterMode = CoasterType.CASUAL);
		Scenarios.Add(ride);
	}

	/// <summary>Checkpoints (under their controller, which the other modes remove), collectables and an
	/// enemy beside the track: the race (NORMAL) only.</summary>
	static void Race(Ride ride)
	{
		GameObject controller = Build.Object("Checkpoints");
		GameObject Checkpoint(string name, float metres)
		{
			GameObject go = ride.TriggerAt(name, metres, parent: controller);
			go.tag = "Checkpoint";
			go.Add<SnapToTrack>();
			go.Add<AudioSource>(a => a.clip = Build.Clip("checkpoint", 1f));
			Build.Object(name + "Flag", go).Add<SpriteRenderer>(s => s.sprite = Build.Asset<Sprite>("flag"));
			go.Add<TriggerCheckpoint>();
			return go;
		}
		var checkpoints = new List<CheckpointController.Checkpoint>
		{
			new CheckpointController.Checkpoint { Location = Checkpoint("Checkpoint1", CheckpointOne).transform, Triggers = new Transform[0] },
			new CheckpointController.Checkpoint { Location = Checkpoint("Checkpoint2", CheckpointTwo).transform, Triggers = new Transform[0] },
			new CheckpointController.Checkpoint { Location = Checkpoint("FinalCheckpoint", FinalCheckpoint).transform, Triggers = new Transform[0] },
		};
		controller.Add<CheckpointController>(c =>
		{
			c.RideName = ride.Info.Sku;
			c.Checkpoints = checkpoints;
		});

		string api = ride.Info.Sku.Replace("TREX", "T-REX").Replace("SNOW_LAND", "SNOWLAND") + "_COLLECTABLES";
		for (int i = 1; i <= 3; i++)
		{
			GameObject item = ride.TriggerAt("Collectable" + i, 200f + i * 100f, 3f);
			item.tag = "Achievement";
			Build.Object("Collectable" + i + "Model", item).Add<MeshRenderer>();
			item.Add<AudioSource>(a => a.clip = Build.Clip("collect", 0.5f));
			int id = i;
			item.Add<AchievementItem>(a =>
			{
				a.API_NAME = api;
				a.InternalID = id;
				a.AchievementType = AchievementType.COUNT;
			});
		}

		GameObject enemy = Build.Object("Enemy", ride.Root);
		enemy.tag = "Enemy";
		enemy.transform.position = ride.Beside(600f, 8f, 1f);
		enemy.Add<BoxCollider>(b => b.size = new Vector3(2, 2, 2));
	}

	/// <summary>Neon Rider's final scene: its final transition ends the ride after a while.</summary>
	static void FinalScene()
	{
		Camera camera = Build.MainCamera();
		Player player = Build.Object("Player").Add<Player>(p => p.MainCamera = camera);
		Build.Object("PlayerStarter").Add<PlayerStarter>(s => s.Player = player);
		GameObject transition = Build.Object("FinalTransition");
		transition.Add<TriggerFinal>(f => f.Delay = 5f);
		transition.Add<RenleRix.NeonRider.FinalTransition>();
	}
}
