/*
 * Singleton holding an inspector-set video player, audio source and clip list.
 */
using UnityEngine;
using UnityEngine.Video;

public class IntroductionVideos : IController<IntroductionVideos>
{
	public VideoPlayer player;
	public AudioSource audio;
	public VideoClip [] videos;
}
