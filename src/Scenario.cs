/*
 * Represents one downloadable scenario entry. It raises a selection event when its VR item is
 * clicked and fetches the scenario's asset bundle through Unity's cache-or-download call. It
 * reports progress, completion and errors to listeners and, when asked, loads the scenario's
 * scene. DownloadBundle is the main path: it picks a packaged or remote location, polls the
 * download each frame and publishes progress. On error it notifies listeners and returns to the
 * menu; otherwise it either unloads the bundle again or loads SceneName while the bundle stays
 * loaded. The cache entry is keyed by a hash built from Version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Scenario : MonoBehaviour {

    public enum OculusDowloadStatus
    {
        WAIT_FOR_LIST = 0,
        INSTALLED,
        DOWNLOADING,
        DONE
    }

    #region Fields
    public string Name;
    public string Description;
    public string SKU;
    public string[] OtherSKUsAllowd;
    public string Price;
    public bool Free;
    public bool Allowed;
    public bool Soon;
    public bool IsBundle;
    public Vector3 LaunchDate;

    public string SceneName = "FinalSceneRift";
    public uint Version = 1;
    public string DownloadUrl;
    public float FileSize;
    public string QualitySettingsName;
    public string ServerName;
    public GameObject Locker;
    public AudioClip PreviewClip;
    public bool IsEmbedded;
    public float CurrentDownloadProgress;

	private VRInteractiveItem InteractiveItem;

    private ulong assetID;
    
    [HideInInspector]
    public bool OnSale = false;
    public float SalesDiscount;

    public float RenderScale = 1f;

    #endregion Fields

    #region Properties
    private AssetBundle CurrentAssetBundle;

    public bool Downloading;
    public OculusDowloadStatus DownloadingOculus;
    public bool OpeningScene;

    private string downloadLink;
    private string currentFilePathToDownload;
    private const string CLOUD_FRONT_LINK = "https://bundles-cdn.example";

    /// <summary>
    /// Built on the first read and reused afterwards, so later changes to QualitySettingsName,
    /// Version or DownloadUrl do not alter it. Example: quality "High", Version 2 and DownloadUrl
    /// "a.bundle" append "/Android/High/2/a.bundle" to the base address.
    /// </summary>
    public string DownloadLink {
        get {
            if (downloadLink == null || downloadLink == string.Empty)
            {
                downloadLink = CLOUD_FRONT_LINK;
                downloadLink += "/Android";
                downloadLink += "/" + QualitySettingsName;
                downloadLink += "/" + Version;
                downloadLink += "/" + DownloadUrl;
            }
            return downloadLink;
        }
    }
    
    #endregion Properties

    #region Events

    public event Action<string> OnSelected;
    public event Action<string, float, int, int> OnProgressChanged;
    public event Action<string, string> OnError;
    public event Action<string> OnDownloadFinished;

    #endregion Events

    #region Methods

    /// <summary>
    /// Subscribes to the click of the VRInteractiveItem on the same GameObject; if that component
    /// is absent, GetComponent returns null and the subscription throws.
    /// </summary>
    void Start()
    {

        InteractiveItem = GetComponent<VRInteractiveItem>();
        InteractiveItem.OnClick += InteractiveItem_OnClick;

        // Set states
        Downloading = false;
        OpeningScene = false;

    }

    /// <summary>
    /// Unload(true) also releases objects already loaded from the bundle's assets, not just the
    /// bundle data.
    /// </summary>
    public IEnumerator UnloadBundle(bool unloadScene=false) {
        Debug.Log("Unload Scene and Bundle");
        if (CurrentAssetBundle) {
            CurrentAssetBundle.Unload(true);
        }

        yield return null;
    }

    /// <summary>
    /// Downloading is raised only when the bundle is not already cached, so a cached load is not
    /// shown as a download. The bundle load fills 0 to 0.75 of the loading bar and the scene load
    /// fills the last 0.25. For example, download progress 0.4 shows 0.3, and scene progress 0.8
    /// shows 0.95.
    /// </summary>
    public IEnumerator DownloadBundle(bool startScene = false)
    {
        if(!IsOnCache())
            Downloading = true;

		string path = string.Empty;

        if (IsEmbedded) {
			DownloadUrl = DownloadUrl.Trim ();
            path = Path.Combine("file:///" + Application.streamingAssetsPath + "/Bundles/Android", DownloadUrl);
			path = "jar:file://" + Application.dataPath +"!/assets/Bundles/Android/" + DownloadUrl;
		}
		else {
			path = DownloadLink;
		}

		Debug.Log("[DLC] LoadFromCacheOrDownload: + " + path);
		Debug.Log ("[DLC] File Exists = " + File.Exists(DownloadUrl));

		// The hash from GetBundleHash decides whether a cached copy is reused or a new one is
		// fetched.
		var www = WWW.LoadFromCacheOrDownload(path, GetBundleHash());

		while (!www.isDone) {
            CurrentDownloadProgress = www.progress;

            if (startScene && IController<LoadingUI>.Instance) {
                IController<LoadingUI>.Instance.SetProgress(CurrentDownloadProgress * 0.75f);    
            }

            // Oculus listeners receive step 3 of 3; all others receive 0 of 0.
            if(IController<GameController>.Instance.IsOculus)
                UpdateProgress(www.progress, 3, 3);
            else 
                UpdateProgress(www.progress, 0, 0);

			yield return null;
		}

        CurrentAssetBundle = www.assetBundle;
		// Listeners get OnDownloadFinished only when the request reports no error.
		UpdateDownloadState(true, !string.IsNullOrEmpty(www.error));

        if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log("[DLC] WWW Error: " + www.error);
            if (OnError != null) {
                OnError(SKU, www.error);
            }
            if (IController<MessageBoxManager>.Instance) {
                IController<MessageBoxManager>.Instance.ShowMessageBox("MESSAGE_CONNECT_INTERNET_02", 5f, false);
            }
            if(startScene)
                IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
            
        }
        else if (!startScene) {
            // When the bundle was fetched only to fill the cache, it is unloaded at once, so it
            // stays cached without being held in memory.
            yield return StartCoroutine(UnloadBundle());
        }

        www.Dispose();
        Downloading = false;

        // The scene is loaded only if a bundle was obtained, and the bundle stays loaded so that
        // the scene can use its content.
        if (startScene && CurrentAssetBundle)
        {
            OpeningScene = true;
            AsyncOperation async = SceneManager.LoadSceneAsync(SceneName);

            float lastProgres = 0;
            while (!async.isDone)
            {
                // Progress is forwarded only when it changes, so frames without progress neither
                // update the bar nor log.
                if (lastProgres != async.progress)
                {
                    lastProgres = async.progress;

                    if (IController<LoadingUI>.Instance)
                        IController<LoadingUI>.Instance.SetProgress((lastProgres * 0.25f) + 0.75f);

                    Debug.Log("Progress: " + lastProgres);
                }

                yield return null;
            }
            // The manager is told which scenario is current only after the scene has finished
            // loading.
            IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad = this;
            yield return Resources.UnloadUnusedAssets();
            OpeningScene = false;
        }
    }

    /// <summary>
    /// Follows the same scene-loading steps as DownloadBundle, but with no bundle fetch and no
    /// progress reporting.
    /// </summary>
    public IEnumerator LoadOnlyGameScene()
    {
        OpeningScene = true;
        AsyncOperation async = SceneManager.LoadSceneAsync(SceneName);

        while (!async.isDone)
        {
            yield return null;
        }
        IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad = this;
        yield return Resources.UnloadUnusedAssets();
        OpeningScene = false;
    }

	public void UpdateProgress(float progress, int step = 0, int totalSteps = 0)
	{
		if(OnProgressChanged != null)
		{
			OnProgressChanged(SKU, progress, step, totalSteps);
		}
	}

    public void UpdateDownloadState(bool hasFinished, bool hasError)
    {
        if (hasFinished && !hasError && OnDownloadFinished!=null)
        {
            OnDownloadFinished(SKU);
        }
    }

	/// <summary>
	/// Version fills the first of the four 32-bit parts and the rest are zero, so only Version
	/// distinguishes cache entries.
	/// </summary>
	Hash128 GetBundleHash()
	{
		return new Hash128(Version, 0, 0, 0);
	}

	/// <summary>
	/// An empty DownloadUrl is reported as not cached without asking the cache.
	/// </summary>
	public bool IsOnCache()
	{
		string path = DownloadUrl;

		Debug.Log("[DLC] IsOnCache, Path: " + path);

		if(path == string.Empty)
			return false;
		
		return Caching.IsVersionCached(path, GetBundleHash());
	}

	/// <summary>
	/// Reads the whole file and returns its MD5 as 32 lowercase hex characters; for example, bytes
	/// 0xAB 0x01 become "ab01" once the dashes are removed.
	/// </summary>
	private static string CalculateMD5(MD5 md5Hash, string filename)
	{
		using (FileStream file = File.OpenRead (filename)) {
			byte[] hash = md5Hash.ComputeHash (file);
			return BitConverter.ToString (hash).Replace ("-", string.Empty).ToLowerInvariant ();
		}
	}

	/// <summary>
	/// The input is a file path that is hashed from disk, and the comparison ignores case, so an
	/// uppercase expected hash also matches.
	/// </summary>
	private static Boolean VerifyMd5Hash(MD5 md5Hash, string input, string hash)
	{
		string hashOfInput = CalculateMD5(md5Hash, input);

		StringComparer comparer = StringComparer.OrdinalIgnoreCase;
		if (0 == comparer.Compare(hashOfInput, hash)) {
			return true;
		} else {
			return false;
		}            
	}

	#region EVENT HANDLERS

	public void InteractiveItem_OnClick()
	{
		if(OnSelected != null) OnSelected(SKU);
	}

    /// <summary>
    /// Makes an exact, case-sensitive comparison against each of the extra SKUs this scenario
    /// accepts; a null array throws.
    /// </summary>
    public bool ContainsOtherSKU(string SKU)
    {
        for (int i = 0; i < OtherSKUsAllowd.Length; i++)
        {
            if (OtherSKUsAllowd[i] == SKU)
                return true;
        }
        return false;
    }

#endregion EVENT HANDLERS

#endregion Methods
}
