/*
 * Turns Unity EventSystem pointer callbacks into plain C# events that other scripts subscribe to,
 * and tracks whether the item is under the pointer. When GameController's ReticleWithCounter is
 * on, a pointer that rests on the item clicks it automatically every 1.75 seconds of unscaled
 * time. The static OnCounterPointerUpdate callback, shared by all items, reports each dwell start
 * (or 0 when the pointer leaves) together with the limit.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VRInteractiveItem : EventTrigger
{
	/// <summary>
	/// This is static, so one listener receives the dwell updates from every item.
	/// </summary>
	public static System.Action<float, float> OnCounterPointerUpdate;
	public event Action OnOver;				
	public event Action OnOut;				
	public event Action OnClick;			
	public event Action OnDoubleClick;		
	public event Action OnUp;				
	public event Action OnDown;				
	protected bool m_IsOver;

	private float CountDownLimit = 1.75f;
	private float countdown = 0f;

	public override void OnPointerClick(PointerEventData data)
	{
		Click();
	}

	public override void OnPointerEnter(PointerEventData data)
	{
		// Unscaled time keeps the dwell running while Time.timeScale is 0; a nonzero value marks
		// an active gaze.
		countdown = Time.unscaledTime;
		if (OnCounterPointerUpdate != null)
			OnCounterPointerUpdate(countdown, CountDownLimit);

		Over();
	}

	public override void OnPointerExit(PointerEventData data)
	{
		countdown = 0f;
		if (OnCounterPointerUpdate != null)
			OnCounterPointerUpdate(countdown, CountDownLimit);

		Out();
	}

	public override void OnPointerUp(PointerEventData data)
	{
		Up();
	}

	public override void OnPointerDown(PointerEventData data)
	{
		Down();
	}

	void Update()
	{
		// The GameController instance is read every frame; with the counter off, no auto-click
		// happens even though the start time is still recorded.
		if (!IController<GameController>.Instance.ReticleWithCounter)
			return;

		// After firing, the start is reset to now so a held gaze clicks again. If the pointer
		// enters at t=10, clicks come on the first frames past 11.75 and 13.5.
		if (countdown > 0f && (Time.unscaledTime - countdown > CountDownLimit))
		{
			countdown = Time.unscaledTime;
			if (OnCounterPointerUpdate != null)
				OnCounterPointerUpdate(countdown, CountDownLimit);
			Click();
		}
	}

	void OnDisable()
	{
		// Only disabling an item under gaze sends Out and resets the dwell. The null data is
		// never read by OnPointerExit.
		if (m_IsOver)
			OnPointerExit(null);
	}

	public bool IsOver
	{
		get { return m_IsOver; }
	}

	public void Over()
	{
		m_IsOver = true;

		if (OnOver != null)
		{
			OnOver();
		}
	}

	public void Out()
	{
		m_IsOver = false;

		if (OnOut != null)
		{
			OnOut();
		}
	}

	public void Click()
	{
		if (OnClick != null)
		{
			OnClick();
		}
	}

	public void DoubleClick()
	{
		if (OnDoubleClick != null)
		{
			OnDoubleClick();
		}
	}

	public void Up()
	{
		if (OnUp != null)
		{
			OnUp();
		}
	}

	public void Down()
	{
		if (OnDown != null)
		{
			OnDown();
		}
	}

}
