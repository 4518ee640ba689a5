// Stand-in for the Google VR SDK (a device): the viewer platform, the Daydream controller (its buttons are
// pressed by the host through Input, under "gvr:" names), pointers, reticle, input module, raycaster and the
// Android permission requester (granted, denied, or granted when asked: host settings).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class GvrSettings
{
	public enum ViewerPlatformType { Error = -1, Cardboard = 0, Daydream = 1 }
	public static ViewerPlatformType ViewerPlatform { get; set; } = ViewerPlatformType.Daydream;
}

public enum GvrControllerHand { Right, Left, Dominant, NonDominant }

[Flags]
public enum GvrControllerButton { App = 1 << 1, System = 1 << 2, TouchPadButton = 1 << 3 }

public class GvrControllerInputDevice
{
	static string Name(GvrControllerButton b) => "gvr:" + b;
	public bool GetButton(GvrControllerButton b) => Input.GetButton(Name(b));
	public bool GetButtonDown(GvrControllerButton b) => Input.GetButtonDown(Name(b));
	public bool GetButtonUp(GvrControllerButton b) => Input.GetButtonUp(Name(b));
}

public static class GvrControllerInput
{
	static readonly GvrControllerInputDevice device = new GvrControllerInputDevice();
	/// <summary>Host setting: a Daydream controller is connected.</summary>
	public static bool Connected { get; set; }
	public static GvrControllerInputDevice GetDevice(GvrControllerHand hand) => Connected ? device : null;
	public static void SetButton(GvrControllerButton button, bool down) => Input.SetButton("gvr:" + button, down);
}

public class GvrBasePointer : MonoBehaviour { }

public class GvrLaserPointer : GvrBasePointer { }

public class GvrReticlePointer : GvrBasePointer
{
	public bool EnableCounter;
	public float CounterExternalTimer;
	public float CounterLimit;
}

public class GvrPointerInputModule : BaseInputModule
{
	public static GvrBasePointer Pointer { get; set; }
}

public class GvrPointerPhysicsRaycaster : MonoBehaviour
{
	public LayerMask eventMask;
}

public static class GvrActivityHelper
{
	public static AndroidJavaObject GetActivity() => new AndroidJavaObject("com.unity3d.player.UnityPlayer.currentActivity");
}

public class GvrPermissionsRequester
{
	public class PermissionStatus
	{
		public string Name { get; internal set; }
		public bool Granted { get; internal set; }
	}

	/// <summary>Host settings: whether the permission is granted, and what the user answers when asked.</summary>
	public static bool Granted, GrantOnRequest;
	bool denied;

	public static GvrPermissionsRequester Instance { get; } = new GvrPermissionsRequester();

	public bool IsPermissionGranted(string permission) => Granted;
	public bool ShouldShowRational(string permission) => denied;

	public void RequestPermissions(string[] permissions, Action<PermissionStatus[]> callback)
	{
		Granted = Granted || GrantOnRequest;
		denied = !Granted;
		callback(permissions.Select(p => new PermissionStatus { Name = p, Granted = Granted }).ToArray());
	}
}
