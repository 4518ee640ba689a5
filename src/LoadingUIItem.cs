/*
 * Shows progress in 0..1 as an image fill and a rounded percentage, so 0.456 gives "46%"; Awake
 * resets it to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingUIItem : MonoBehaviour
{
	public Image loadingImage;
	public Text loadingText;

	void Awake()
	{
		this.SetProgress(0f);
	}

	public void SetProgress(float progress)
	{
		if (this.loadingImage)
		{
			this.loadingImage.fillAmount = progress;
		}

		if (this.loadingText)
		{
			this.loadingText.text = string.Format("{0}%", Mathf.RoundToInt(progress * 100));
		}
	}
}
