/*
 * Holds the scenario to load and finds the scene's ScenarioChooser on first use, searching again
 * on each access while none is found.
 */
using UnityEngine;

public class ScenarioManager : MonoBehaviour
{
    private ScenarioChooser chooser;
    public ScenarioChooser Chooser
    {
        get
        {
            if (chooser == null)
            {
                chooser = FindObjectOfType<ScenarioChooser>();
            }

            return chooser;
        }
    }

    public Scenario CurrentScenarioToLoad;
}
