/*
 * Shows or hides five hint labels and sets their text in the current language font. An instance
 * either listens to GameController's tutorial event, subscribing in Awake, or is driven directly
 * through UpdateTutorial, which runs that same setup once first. An empty string hides its label.
 * Nothing changes while the player has disabled the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialChanger : MonoBehaviour {

    public GameObject OneObj;
    public GameObject BackObj;
    public GameObject TriggerObj;
    public GameObject AppObj;
    public GameObject One2Obj;
    Text OneText;
    Text BackText;
    Text TriggerText;
    Text AppText;
    Text One2Text;

    /// <summary>
    /// Becomes true once UpdateTutorial has run setup itself; after that, Awake returns early and
    /// setup is not repeated.
    /// </summary>
    bool updatedFromOutside = false;

    void Awake()
    {
        if (updatedFromOutside)
        {
            return;
        }
        // Removing before adding keeps a single subscription when setup runs twice, as it does
        // when UpdateTutorial follows Unity's own Awake call.
        GameController.Instance.UpdateTutorialEvent -= UpdateTutorialEvent;
        GameController.Instance.UpdateTutorialEvent += UpdateTutorialEvent;
        if (OneObj)
        {
            OneText = OneObj.GetComponentInChildren<Text>(true);
        }
        if (BackObj)
        {
            BackText = BackObj.GetComponentInChildren<Text>(true);
        }
        if (TriggerObj)
        {
            TriggerText = TriggerObj.GetComponentInChildren<Text>(true);
        }
        if (AppObj)
        {
            AppText = AppObj.GetComponentInChildren<Text>(true);
        }
        if (One2Obj)
        {
            One2Text = One2Obj.GetComponentInChildren<Text>(true);
        }
        // Empty strings hide every label at start, unless the tutorial is disabled, in which case
        // nothing is touched.
        UpdateTutorialEvent(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }

    public void UpdateTutorial(string One, string Back = "", string Trigger = "", string App = "", string One2 = "")
    {
        if (!updatedFromOutside)
        {
            Awake();
            updatedFromOutside = true;
        }
        UpdateTutorialEvent(One, Back, Trigger, App, One2);
    }

    private void UpdateTutorialEvent(string One, string Back, string Trigger, string App, string One2)
    {
        // While disabled, labels keep their current visibility and text, including after later
        // calls.
        if (PlayerConfiguration.IsTutorialDisabled())
        {
            return;
        }

        if (OneObj)
        {
            OneObj.SetActive(!One.Equals(string.Empty));
        }

        if (BackObj)
        {
            BackObj.SetActive(!Back.Equals(string.Empty));
        }

        if (TriggerObj)
        {
            TriggerObj.SetActive(!Trigger.Equals(string.Empty));
        }

        if (AppObj)
        {
            AppObj.SetActive(!App.Equals(string.Empty));
        }

        if (One2Obj)
        {
            One2Obj.SetActive(!One2.Equals(string.Empty));
        }

        if (OneText)
        {
            OneText.font = Language.AssetFont;
            OneText.text = One;
        }

        if (BackText)
        {
            BackText.font = Language.AssetFont;
            BackText.text = Back;
        }

        if (TriggerText)
        {
            TriggerText.font = Language.AssetFont;
            TriggerText.text = Trigger;
        }

        if (AppText)
        {
            AppText.font = Language.AssetFont;
            AppText.text = App;
        }

        if (One2Text)
        {
            One2Text.font = Language.AssetFont;
            One2Text.text = One2;
        }
    }

    void OnDestroy()
    {
        GameController.Instance.UpdateTutorialEvent -= UpdateTutorialEvent;
    }
}
