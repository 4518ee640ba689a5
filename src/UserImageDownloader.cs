/*
 * Coroutine that fetches the URL with WWW, polling each frame, and sets the RawImage texture
 * unless the request failed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class UserImageDownloader
{
	public static IEnumerator DownloadImages(string url, RawImage rawImage)
	{
		using (WWW www = new WWW(url))
		{
			while (!www.isDone)
			{
				yield return null;
			}

			if (www.error == null)
			{
				rawImage.texture = www.texture;
			}
		}
	}
}
