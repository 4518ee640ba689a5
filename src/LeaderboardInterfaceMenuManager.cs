/*
 * Fills a ranking panel from results of the Leaderboard singleton and switches it between a global
 * and a friends-only list. LoadLeaderboard clears the cached lists, shows a loading message and
 * starts the request; results arrive through the OnResultsFound event and are cached by kind, and
 * the global list is drawn the first time it arrives, one row per frame. Start first decides which
 * of the achievements and Google Play Games buttons stay active, and AddListeners subscribes only
 * to active ones, so that order matters; RemoveListeners mirrors it on destroy or before leaving
 * for authentication. The missing-data message doubles as the status line for loading, errors and
 * empty lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class LeaderboardInterfaceMenuManager : IController<LeaderboardInterfaceMenuManager>
{
	/// <summary>
	/// Which list is on screen: NONE until the first global results after a load are drawn.
	/// </summary>
	private enum LeaderboardInformation
	{
		NONE,
		FRIENDS,
		ALL
	};

	public GameObject Rank;
	public GameObject PositionPrefab;

	public GameObject MissingDataMessage;
	public Text MissingDataMessageText;
	public Animator LeaderboardAnimatorController;

	public VRInteractiveItem ToggleInteractiveItem;
	public VRInteractiveItem Achievements;
	public Animator AchievementsAnimator;

	public VRInteractiveItem GooglePlayGames;
	public Animator GooglePlayGamesAnimator;

	/// <summary>
	/// Reused by ShowPositions to wait one frame between rows.
	/// </summary>
	YieldInstruction waitFrame = new WaitForEndOfFrame();
	private Toggle friendToggle;
	private PlatformManagerDaydream googlePlatform;

	public override void Awake()
	{
		base.Awake();
		// The message starts visible; Start hides it again when a leaderboard animator is
		// assigned.
		this.MissingDataMessage.SetActive(true);
	}

	void Start()
	{
		// A hard cast: the controller's PlatformManager must be a PlatformManagerDaydream, or this
		// throws.
		googlePlatform = (PlatformManagerDaydream) IController<GameController>.Instance.PlatformManager;
		// On SUCCESS or NOT_SUPPORTED the Play Games button is hidden and achievements stay only
		// on Daydream 6DOF; any other message type hides achievements and shows the Play Games
		// button.
		if (googlePlatform.CurrentMessageType == PlatformManagerDaydream.MessageType.SUCCESS ||
			googlePlatform.CurrentMessageType == PlatformManagerDaydream.MessageType.NOT_SUPPORTED)
		{
			if(AchievementsAnimator && !IController<GameController>.Instance.IsDaydream6DOF)
				AchievementsAnimator.gameObject.SetActive(false);

			if(GooglePlayGamesAnimator)
				GooglePlayGamesAnimator.gameObject.SetActive(false);
		}
		else
		{
			if(AchievementsAnimator)
				AchievementsAnimator.gameObject.SetActive(false);

			if(GooglePlayGamesAnimator)
				GooglePlayGamesAnimator.gameObject.SetActive(true);
		}

		if (LeaderboardAnimatorController != null)
		{
			this.MissingDataMessage.SetActive(false);
			LeaderboardAnimatorController.SetTrigger("Hide");
		}

		this.currentLeaderboardInformation = LeaderboardInformation.NONE;

		if (ToggleInteractiveItem != null)
		{
			friendToggle = this.ToggleInteractiveItem.gameObject.GetComponent<Toggle>();
		}

		AddListeners();
	}

	public void AddListeners()
	{
		// Prevents subscribing twice; RemoveListeners clears the flag so the handlers can be added
		// again.
		if (alreadyAddedListeners)
			return;

		Debug.Log("AddListeners from LeaderboardInterfaceMenuManager");
		IController<Leaderboard>.Instance.OnResultsFound += Instance_OnResultsFound;
		IController<Leaderboard>.Instance.OnLeaderboardError += OnLeaderboardError;

		if (ToggleInteractiveItem != null)
		{
			ToggleInteractiveItem.OnClick += ToggleInteractiveItem_OnClick;
		}

		// Subscribes only to buttons Start left active; RemoveListeners uses the same test to
		// unsubscribe.
		if (this.Achievements && this.AchievementsAnimator.gameObject.activeSelf)
		{
			Achievements.OnClick += Achievements_OnClick;
			Achievements.OnOver += Achievements_OnOver;
			Achievements.OnOut += Achievements_OnOut;
		}

		if (this.GooglePlayGames && this.GooglePlayGamesAnimator.gameObject.activeSelf)
		{
			GooglePlayGames.OnClick += GooglePlayGames_OnClick;
			GooglePlayGames.OnOver += GooglePlayGames_OnOver;
			GooglePlayGames.OnOut += GooglePlayGames_OnOut;
		}

		alreadyAddedListeners = true;
	}

	void OnDestroy()
	{
		RemoveListeners();
	}

	public void RemoveListeners()
	{
		alreadyAddedListeners = false;

		if (ToggleInteractiveItem != null)
		{
			ToggleInteractiveItem.OnClick -= ToggleInteractiveItem_OnClick;
		}

		IController<Leaderboard>.Instance.OnResultsFound -= Instance_OnResultsFound;
		IController<Leaderboard>.Instance.OnLeaderboardError -= OnLeaderboardError;

		if (this.Achievements && this.AchievementsAnimator.gameObject.activeSelf)
		{
			Achievements.OnClick -= Achievements_OnClick;
			Achievements.OnOver -= Achievements_OnOver;
			Achievements.OnOut -= Achievements_OnOut;
		}

		if (this.GooglePlayGames && this.GooglePlayGamesAnimator.gameObject.activeSelf)
		{
			GooglePlayGames.OnClick -= GooglePlayGames_OnClick;
			GooglePlayGames.OnOver -= GooglePlayGames_OnOver;
			GooglePlayGames.OnOut -= GooglePlayGames_OnOut;
		}
	}

	public void LoadLeaderboard(string currentLeaderboardAPI)
	{
		Debug.Log("CurrentLeaderboard " + currentLeaderboardAPI);
		if (friendToggle != null)
		{
			friendToggle.isOn = false;
		}
		// Resetting to NONE and dropping both cached lists means the next global result is drawn,
		// and lists from the previous leaderboard cannot be shown for this one.
		this.currentLeaderboardInformation = LeaderboardInformation.NONE;
		m_minimumTime = null;
		m_minimumTimeFriends = null;
		this.currentLeaderboardAPI = currentLeaderboardAPI;

		ShowLoading();

		// Without a connection no request is made and the status line shows the connection message
		// instead; the panel is shown either way.
		if (WebConnection.HasInternetConnection())
		{
			StartCoroutine(IController<Leaderboard>.Instance.LoadLeaderboard(currentLeaderboardAPI));
		}
		else
		{
			OnLeaderboardError("MESSAGE_CONNECT_INTERNET_03");
		}

		if (this.LeaderboardAnimatorController != null)
		{
			this.LeaderboardAnimatorController.SetTrigger("Show");
		}
	}


	/// <summary>
	/// Cached results in ascending key order: m_minimumTime holds the global list,
	/// m_minimumTimeFriends the friends list; null means nothing has been received since the last
	/// LoadLeaderboard.
	/// </summary>
	SortedDictionary<int, LeaderboardItem> m_minimumTime;
	SortedDictionary<int, LeaderboardItem> m_minimumTimeFriends;
	string currentLeaderboardAPI;
	private LeaderboardInformation currentLeaderboardInformation = LeaderboardInformation.NONE;
	private bool alreadyAddedListeners = false;

	void Instance_OnResultsFound(SortedDictionary<int, LeaderboardItem> results, bool isFriends, string API)
	{
		Debug.Log("Instance_OnResultsFound " + results.Count + " " + isFriends + " " + API
			+ " " + this.currentLeaderboardInformation);

		// Drops results for any leaderboard other than the one last requested, such as a late
		// reply to an earlier load.
		if (API != currentLeaderboardAPI)
			return;

		if (!isFriends)
		{
			this.m_minimumTime = results;
		}
		else
		{
			this.m_minimumTimeFriends = results;
		}

		// Only the first global result after a load is drawn automatically; friends results are
		// just cached until the toggle asks for them.
		if (this.currentLeaderboardInformation == LeaderboardInformation.NONE && !isFriends)
		{
			this.currentLeaderboardInformation = LeaderboardInformation.ALL;
			ShowLeaderboards(this.m_minimumTime);
		}

		// Example: friends arrive first with 3 entries and are cached; the global list then
		// arrives empty, is drawn as no data and sets ALL, so this test passes and the toggle
		// switches to FRIENDS, drawing the 3 rows.
		if(this.m_minimumTime != null && this.m_minimumTime.Count == 0 
			&& this.m_minimumTimeFriends != null && this.m_minimumTimeFriends.Count > 0)
			this.ToggleInteractiveItem_OnClick();
	}

	/// <summary>
	/// Takes a localization key, not text; ShowLoading and ShowLeaderboards also use it for the
	/// loading and no-data states.
	/// </summary>
	void OnLeaderboardError(string message)
	{
		if (MissingDataMessageText != null)
		{
			Debug.Log("[LEADERBOARD] OnLeaderboardError messageKey: " + message);
			MissingDataMessageText.text = Language.Get(message);
			MissingDataMessage.SetActive(true);
		}
		else
		{
			Debug.Log("[LEADERBOARD] OnLeaderboardError MissingDataMessageText is null");
		}
	}

	public void Achievements_OnOut()
	{
		this.AchievementsAnimator.SetTrigger("Out");
	}

	public void Achievements_OnOver()
	{
		this.AchievementsAnimator.SetTrigger("Over");
	}

	/// <summary>
	/// Resets the button animation with Out before opening the achievements UI of Unity's Social
	/// API.
	/// </summary>
	public void Achievements_OnClick()
	{
		Achievements_OnOut();

		Social.ShowAchievementsUI();
	}

	public void GooglePlayGames_OnOut()
	{
		this.GooglePlayGamesAnimator.SetTrigger("Out");
	}

	public void GooglePlayGames_OnOver()
	{
		this.GooglePlayGamesAnimator.SetTrigger("Over");
	}

	public void GooglePlayGames_OnClick()
	{
		GooglePlayGames_OnOut(); 

		// Offline, a message box shows the connection message for 3 seconds; online, listeners are
		// removed before switching to the authentication state.
		if (!WebConnection.HasInternetConnection())
		{
			IController<MessageBoxManager>.Instance.ShowMessageBox("MESSAGE_CONNECT_INTERNET_03", 3f, false);
		}
		else
		{
			RemoveListeners();
			IController<GameController>.Instance.ChangeState(GameStateEnum.AUTHENTICATE);
		}
	}

	void ToggleInteractiveItem_OnClick()
	{
		// From FRIENDS it goes to ALL; from ALL or NONE it goes to FRIENDS, and the toggle's isOn
		// follows.
		if (this.currentLeaderboardInformation == LeaderboardInformation.FRIENDS)
		{
			this.currentLeaderboardInformation = LeaderboardInformation.ALL;
			ShowLeaderboards(this.m_minimumTime);

			if (friendToggle != null)
			{
				friendToggle.isOn = false;
			}
		}
		else
		{
			this.currentLeaderboardInformation = LeaderboardInformation.FRIENDS;
			ShowLeaderboards(this.m_minimumTimeFriends);

			if (friendToggle != null)
			{
				friendToggle.isOn = true;
			}
		}
	}

	public void ShowLoading()
	{
		Debug.Log("[LEADERBOARD] ShowLoading");
		ClearLines();

		OnLeaderboardError("LOADING");
	}

	/// <summary>
	/// Destroys every existing row under Rank; Unity carries out the destruction at the end of the
	/// frame.
	/// </summary>
	private void ClearLines()
	{
		if(this.Rank)
		{
			var lines = Rank.GetComponentsInChildren<LeaderboardPosition>();
			if (lines != null)
			{
				foreach (var item in lines)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
		}
	}

	private void ShowLeaderboards(SortedDictionary<int, LeaderboardItem> entries)
	{
		Debug.Log("[LEADERBOARD] ShowLeaderboards");
		ClearLines();

		// Null (not yet received) and empty lists both show the no-data message; rows are drawn
		// only when MissingDataMessage is assigned.
		if (entries == null || entries.Count == 0)
		{
			OnLeaderboardError("NO_DATA_AVAILABLE");
		}
		else if (this.MissingDataMessage)
		{
			this.MissingDataMessage.SetActive(false);
			StartCoroutine(ShowPositions(entries));
		}
	}

	IEnumerator ShowPositions(SortedDictionary<int, LeaderboardItem> entries)
	{
		Debug.Log("[LEADERBOARD] UserID = " + IController<Leaderboard>.Instance.UserID);

		// Rows come out in ascending key order of the sorted dictionary, one per frame.
		foreach (var item in entries)
		{
			GameObject positionAux = Instantiate(PositionPrefab);
			LeaderboardPosition leaderboardPosition = positionAux.GetComponent<LeaderboardPosition>();
			Debug.Log("[LEADERBOARD] Position = " + item.Value.Rank + " " + item.Value.UserID);
			Debug.Log("[LEADERBOARD] Image = " + item.Value.UserImage);

			leaderboardPosition.UserRanking.text = item.Value.Rank.ToString();

			// Adds " (You)" to the row whose ID matches Leaderboard's UserID.
			leaderboardPosition.UserName.text = item.Value.UserID + ((IController<Leaderboard>.Instance.UserID == item.Value.ID) ? " (You)" : string.Empty);

			// Score is taken as milliseconds: 83456 gives time 83.456 and longTime 83, shown as
			// 01:23.456 from 83/60, 83%60 and 83456%1000.
			double time = item.Value.Score / 1000f;

			long longTime = (long) time;

			leaderboardPosition.UserScore.text = string.Format("{0:00}:{1:00}.{2:000}", longTime / 60, longTime % 60, time * 1000 % 1000);

			// Parented with worldPositionStays false, then rotation, scale and position are reset
			// to the parent's defaults.
			positionAux.transform.SetParent(Rank.transform, false);
			positionAux.transform.localRotation = Quaternion.identity;
			positionAux.transform.localScale = new Vector3(1, 1, 1);
			positionAux.transform.localPosition = Vector3.zero;

			// A cached texture is used directly; otherwise a non-empty UserImage string goes to
			// UserImageDownloader; with neither, the prefab's image is kept.
			if (item.Value.Texture2D != null)
			{
				leaderboardPosition.UserImage.texture = item.Value.Texture2D;
			}
			else if (item.Value.UserImage != null && !item.Value.UserImage.Equals(string.Empty))
			{
				StartCoroutine(UserImageDownloader.DownloadImages(item.Value.UserImage, leaderboardPosition.UserImage));
			}			
			yield return waitFrame;
		}
	}

	void OnDisable()
	{
		// Also stops unfinished row building and any image downloads started by this component.
		StopAllCoroutines();
	}
}
