using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the editor's scene and prefab files would hold, written as code: objects, their components and
/// their inspector values. No game logic.
/// </summary>
public static class Build
{
	public static GameObject Object(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, z);
		if (!active) go.SetActive(false);
		return go;
	}

	/// <summary>An object at a world position.</summary>
	public static GameObject Place(string name, GameObject parent, Vector3 position, bool active = true)
	{
		GameObject go = Object(name, parent, active: active);
		go.transform.position = position;
		return go;
	}

	/// <summary>A visible model with a material of its name.</summary>
	public static MeshRenderer Model(string name, GameObject parent, float x = 0, float y = 0, float z = 0) =>
		Object(name, parent, x, y, z).Add<MeshRenderer>(r => r.sharedMaterial = Asset<Material>(name));

	public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	public static GameObject Prefab(string name) => Engine.Prefab(name);

	public static T Asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

	public static AudioClip Clip(string name, float length = 2f) => new AudioClip { name = name, length = length };

	public static Text Text(string name, GameObject parent, string text = "", bool active = true) =>
		Object(name, parent, active: active).Add<Text>(t => t.text = text);

	public static TMPro.TextMeshPro Label(string name, GameObject parent, string text = "") =>
		Object(name, parent).Add<TMPro.TextMeshPro>(t => t.text = text);

	/// <summary>A gaze button: a VRInteractiveItem and its Animator on one object.</summary>
	public static VRInteractiveItem Button(string name, GameObject parent, out Animator animator, bool active = true)
	{
		GameObject go = Object(name, parent, active: active);
		animator = go.Add<Animator>();
		return go.Add<VRInteractiveItem>();
	}

	public static VRInteractiveItem Button(string name, GameObject parent) => Button(name, parent, out _);

	public static BoxCollider Trigger(GameObject go, float size = 2f) =>
		go.Add<BoxCollider>(c => { c.isTrigger = true; c.size = Vector3.one * size; });

	/// <summary>A camera tagged MainCamera inside a rig object, as the VR camera prefabs are.</summary>
	public static Camera MainCamera(GameObject parent = null, string rigName = "CameraRig")
	{
		GameObject rig = Object(rigName, parent);
		GameObject camera = Object("MainCamera", rig);
		camera.tag = "MainCamera";
		return camera.Add<Camera>();
	}
}
