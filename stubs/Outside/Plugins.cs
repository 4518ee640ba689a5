// Stand-ins for three asset-store plug-ins: Amplify Color (post effect settings, plain fields), Mesh Baker
// (Apply hides the source renderers and adds one combined renderer) and Capture and Save (writes the PNG
// into a gallery folder under persistentDataPath and raises onSuccess or onError).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AmplifyColor
{
	public enum Tonemapping { Disabled, Photographic, FilmicHable, FilmicACES }
	public enum Quality { Mobile, Standard }
}

public class AmplifyColorBase : MonoBehaviour
{
	public AmplifyColor.Tonemapping Tonemapper;
	public float Exposure = 1f;
	public AmplifyColor.Quality QualityLevel;
	public float BlendAmount;
	public Texture LutTexture;
	public Texture LutBlendTexture;
}

public class MB3_MeshBaker : MonoBehaviour
{
	readonly List<GameObject> objectsToCombine = new List<GameObject>();

	public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
	{
		if (gos != null) objectsToCombine.AddRange(gos);
		if (deleteGOs != null) objectsToCombine.RemoveAll(go => Array.IndexOf(deleteGOs, go) >= 0);
		return true;
	}

	/// <summary>
	/// Unlike Mesh Baker, no combined mesh is built: the sources' renderers are hidden and an empty
	/// MeshRenderer child is added.
	/// </summary>
	public void Apply()
	{
		foreach (GameObject go in objectsToCombine)
		{
			if (go) foreach (Renderer r in go.GetComponents<Renderer>()) r.enabled = false;
		}
		var combined = new GameObject(name + "-mesh");
		combined.transform.SetParent(transform, false);
		combined.AddComponent<MeshRenderer>();
	}
}

public enum ImageType { PNG, JPG }

public static class CaptureAndSaveEventListener
{
	public static event Action<string> onSuccess;
	public static event Action<string> onError;
	internal static void Success(string message) => onSuccess?.Invoke(message);
	internal static void Error(string message) => onError?.Invoke(message);
}

public class CaptureAndSave : MonoBehaviour
{
	public static string GalleryPath => Path.Combine(Application.persistentDataPath, "Gallery");

	/// <summary>
	/// Always writes a PNG; imageType is ignored here, unlike the plug-in, which saves the
	/// requested format.
	/// </summary>
	public void SaveTextureToGallery(Texture2D texture, ImageType imageType)
	{
		try
		{
			Directory.CreateDirectory(GalleryPath);
			string file = Path.Combine(GalleryPath, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
			File.WriteAllBytes(file, texture.EncodeToPNG());
			CaptureAndSaveEventListener.Success(file);
		}
		catch (Exception e)
		{
			CaptureAndSaveEventListener.Error(e.Message);
		}
	}
}
