/*
 * Runs a two-step touch tutorial in magic-window mode: a one-finger drag, then a two-finger touch
 * that sets GameController.MagicWindowTutorialAlreadyDone, hides the canvas and removes this
 * component; outside that mode, or once done, it removes itself at Start.
 */
using UnityEngine;

public class MagicWindowCanvasManager : MonoBehaviour
{
	public GameObject UICanvas2D;
	public GameObject DragTutorial;
	public GameObject RecenterTutorial;
	private Vector2 startPos;

	void Start()
	{
		if (IController<GameController>.Instance.MagicWindow && 
			    !GameController.MagicWindowTutorialAlreadyDone)
		{
			DragTutorial.SetActive(true);
			RecenterTutorial.SetActive(false);
			UICanvas2D.SetActive(true);
		}
		else
		{
			Destroy(this);
		}
	}

	void Update()
	{
		if (DragTutorial.activeSelf)
		{
			if (Input.touchCount != 1)
				return;

			var touch = Input.GetTouch(0);

			if (touch.phase == TouchPhase.Began)
			{
				startPos = touch.position;
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				// The drag counts once the finger is more than a fifth of the screen width from
				// where it began, 216 pixels on a 1080-wide screen; touches with other finger
				// counts are ignored.
				if ((touch.position - startPos).magnitude > Screen.width / 5.0f)
				{
					DragTutorial.SetActive(false);
					RecenterTutorial.SetActive(true);
				}
			}

		}else if(RecenterTutorial.activeSelf)
		{
			if (Input.touchCount == 2)
			{
				GameController.MagicWindowTutorialAlreadyDone = true;
				UICanvas2D.SetActive(false);
				Destroy(this);
			}
		}
	}
}
