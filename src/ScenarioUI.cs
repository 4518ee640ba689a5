/*
 * A scenario tile in a menu. It highlights on hover and is selected on click by enabling a
 * RectMask2D child, and it reacts only while the game is in the MENU state. Every tile shares the
 * two static IDs: CurrentScenarioIDInternal marks the selected tile. CurrentScenarioID accepts
 * only indexes within ScenarioChooser's scenario list and passes them on to GameController.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScenarioUI : MonoBehaviour
{
    ScenarioUI[] newUis;
    public static int CurrentScenarioID = -1;
    public static int CurrentScenarioIDInternal= -1;
    public int ID;
    VRInteractiveItem InteractiveItem;
    UIBehaviour ItemMask;
    private ScenarioChooser scenarioChooser;

    void Awake()
    {

        InteractiveItem = GetComponent<VRInteractiveItem>();
        ItemMask = GetComponentInChildren<RectMask2D>();
        // Collected once so a click can clear the highlight on every tile.
        newUis = FindObjectsOfType<ScenarioUI>();
        scenarioChooser = FindObjectOfType<ScenarioChooser>();
        
        ItemMask.enabled = false;

        // Each tile resets the shared IDs on load, so no scenario starts selected.
        CurrentScenarioID = -1;
        CurrentScenarioIDInternal = -1;
    }

    // Start is called before the first frame update
    void Start()
    {
        InteractiveItem.OnOver += HandleOver;
        InteractiveItem.OnOut += HandleOut;
        InteractiveItem.OnClick += HandleClick;
    }

    public void HandleOver()
    {
        if (IController<GameController>.Instance.StateMachine.GetCurrentState().State != GameStateEnum.MENU) return;
        // The selected tile keeps its highlight, so hover and out leave it alone.
        if (CurrentScenarioIDInternal == ID) return;
        if (scenarioChooser != null)
            scenarioChooser.HandleOver(transform.position);

        ItemMask.enabled = true;
    }

    public void HandleOut()
    {
        if (IController<GameController>.Instance.StateMachine.GetCurrentState().State != GameStateEnum.MENU) return;
        if (CurrentScenarioIDInternal == ID) return;
        ItemMask.enabled = false;
    }

    public void HandleClick()
    {
        if (IController<GameController>.Instance.StateMachine.GetCurrentState().State != GameStateEnum.MENU) return;

        RemoveAllMasks();

        CurrentScenarioIDInternal = ID;
        // An ID past the chooser's scenario count is still highlighted but leaves
        // CurrentScenarioID and LastScenarioIndex unchanged; a missing chooser does the same.
        if (scenarioChooser != null && ID < scenarioChooser.Scenarios.Length)
        {
            CurrentScenarioID = ID;
            IController<GameController>.Instance.LastScenarioIndex = CurrentScenarioID;
        }

        ItemMask.enabled = true;
    }

    void RemoveAllMasks()
    {
        for (int i = 0; i < newUis.Length; i++)
        {
            newUis[i].ItemMask.enabled = false;
        }
    }

}
