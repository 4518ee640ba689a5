/*
 * Drives the loading screen singleton: Start shows the default indicator, SetImageIndex swaps it
 * for an instantiated progress item, and SetProgress forwards values to that item.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI : IController<LoadingUI>
{
	public Text titleText;
	public GameObject defaultLoading;
	public Text loadingTipsText;
	public LoadingUIItem DefaultLoadingItem;
	public LoadingUIItem [] LoadingItems;

	private LoadingUIItem item;

	void Start()
	{
		this.defaultLoading.SetActive(true);
	}

	public void SetImageIndex(int index)
	{
		if(this.defaultLoading)
			this.defaultLoading.SetActive(false);

		if (index >= 0 && index < LoadingItems.Length)
		{
			// Each call instantiates a new item without removing earlier ones, and only the latest
			// receives progress; out-of-range indexes, including negative ones, fall back to
			// DefaultLoadingItem.
			this.item = Instantiate(this.LoadingItems[index], this.transform);
		}
		else
		{
			this.item = Instantiate(this.DefaultLoadingItem, this.transform);
		}
	}

	public void SetTitle(string text)
	{
		if (this.titleText)
		{
			this.titleText.text = text;
		}
	}

	public void SetTip(string text)
	{
		if(this.loadingTipsText)
		{
			this.loadingTipsText.text = Language.Get (text, this.loadingTipsText);
		}
	}

	public void SetTipWithoutTranslate(string text)
	{
		if (this.loadingTipsText)
		{
			this.loadingTipsText.font = Language.AssetFont;
			this.loadingTipsText.text = text;
		}
	}

	public void SetProgress(float progress)
	{
		if (this.item)
		{
			// Rescales with clamping: 0.45 becomes 0.5 and anything from 0.9 up becomes 1; before
			// SetImageIndex there is no item and the value is dropped.
			this.item.SetProgress(Mathf.InverseLerp (0f, 0.9f, progress));
		}
	}
}
