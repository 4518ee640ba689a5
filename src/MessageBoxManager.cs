/*
 * Shows one translated or raw message box at a time and hides it, by animation or by instant
 * collapse. Each show runs as a coroutine. It reuses the Chooser's animator and text when the
 * scenario has a Chooser, and otherwise instantiates a fresh prefab copy, which is destroyed again
 * on hide. Showing blocks new messages until a hide runs, unless the caller asks to hide first.
 * shownCount numbers each show so that a timed close only hides the box it opened.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxManager : IController<MessageBoxManager>
{
    public GameObject MessageBoxPrefab;
    /// <summary>
    /// True from a successful show until the hide routine runs; a show request made while it is
    /// true is dropped.
    /// </summary>
    public bool Showing;
    private Animator MessageAnimator;
    private Text MessageText;
    private GameObject MessageBoxGO;
    /// <summary>
    /// Incremented on each show; a pending timed close compares it with its own number to detect
    /// newer boxes.
    /// </summary>
    private int shownCount;

    // Debug
    public bool ShowMessage;

    /// <summary>
    /// Resets the ShowMessage flag on the frame after it is set.
    /// </summary>
    private void Update()
    {
        // Debug
        if (ShowMessage)
        {
            ShowMessage = false;
        }
    }

    // Methods
    public void ShowMessageBox (string message, float closeAfter = -1, bool hideIfShowing = false)
    {
        StartCoroutine(ShowMessageBoxRoutine(message, closeAfter, hideIfShowing));
    }

    public void ShowMessageBoxWithoutTranslate(string message, float closeAfter = -1, bool hideIfShowing = false)
    {
        StartCoroutine(ShowMessageBoxRoutineWithouTranslate(message, closeAfter, hideIfShowing));
    }

    private IEnumerator ShowMessageBoxRoutine (string message, float closeAfter, bool hideIfShowing = false)
    {
        // Translates the key through Language.Get, then waits for the untranslated routine to
        // finish.
        yield return StartCoroutine(ShowMessageBoxRoutineWithouTranslate(Language.Get(message), closeAfter, hideIfShowing));
    }

    private IEnumerator ShowMessageBoxRoutineWithouTranslate(string message, float closeAfter, bool hideIfShowing = false)
    {
        if (hideIfShowing)
        {
            // The hide runs in parallel; the 0.3 s wait matches the 0.3 s destroy delay used by an
            // animated hide.
            StartCoroutine(HideMessageBoxRoutine(true));
            yield return new WaitForSeconds(0.3f);
        }

        Debug.Log("Message to show: " + message + ", closeAfter: " + closeAfter);

        // Without hideIfShowing, a message arriving while another is shown is logged and dropped.
        if (!Showing)
        {
            Showing = true;
            int shownNumber = ++shownCount;

            // Set
            if (IController<GameController>.Instance.ScenarioManager.Chooser)
            {
                this.MessageAnimator = IController<GameController>.Instance.ScenarioManager.Chooser.MessageAnimator;
                this.MessageText = IController<GameController>.Instance.ScenarioManager.Chooser.MessageText;
            }
            else
            {
                if (this.MessageBoxGO != null)
                {
                    GameObject.Destroy(this.MessageBoxGO);
                }

                this.MessageBoxGO = GameObject.Instantiate(this.MessageBoxPrefab);
                this.MessageText = this.MessageBoxGO.GetComponentInChildren<Text>();
                this.MessageAnimator = this.MessageBoxGO.GetComponentInChildren<Animator>();
            }

            if (this.MessageAnimator != null && this.MessageText != null)
            {
                Debug.Log("Showing the box animation!");

                this.MessageText.font = Language.AssetFont;
                this.MessageText.text = message;
                this.MessageAnimator.SetTrigger("Show");

                // The default of -1 keeps the box open; any larger value, including 0, schedules a
                // close.
                if (closeAfter > -1)
                {
                    Debug.Log("Waiting " + closeAfter + " seconds.");
                    yield return new WaitForSeconds(closeAfter);
                    // Closes only if this box is still current: if show #3 waits 2 s and show #4
                    // starts meanwhile, shownNumber 3 differs from shownCount 4, so #4 stays up.
                    if (this.MessageText.text == message && shownNumber == shownCount)
                    {
                        this.HideMessageBox();
                    }
                }
            }
        }

        yield return null;
    }

    public void HideMessageBox (bool doAnimation = true)
    {
        StartCoroutine(HideMessageBoxRoutine(doAnimation));
    }

    private IEnumerator HideMessageBoxRoutine (bool doAnimation)
    {
        if (Showing)
        {
            if (this.MessageAnimator != null && this.MessageText != null)
            {
                Debug.Log("Hiding the box animation!");
                // Clearing the text also makes any pending timed close fail its text check.
                this.MessageText.text = string.Empty;
                if (doAnimation)
                {
                    this.MessageAnimator.SetTrigger("Hide");
                }
                else
                {
                    // Without animation the box is collapsed to zero width and height at once.
                    this.MessageAnimator.gameObject.transform.localScale = new Vector3(0, 0, 1);
                }
            }

            // Only prefab copies are destroyed; the Chooser's box is kept. The 0.3 s delay lets
            // the Hide animation play first.
            if (!IController<GameController>.Instance.ScenarioManager.Chooser)
            {
                if (this.MessageAnimator != null)
                {
                    GameObject.Destroy(this.MessageAnimator.gameObject, doAnimation ? 0.3f : 0f);
                }
            }

            Showing = false;
        }

        yield return null;
    } 
}
