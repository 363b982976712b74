using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns triggerEvent when the player enters, or presses space inside, the trigger.
/// </summary>
public class EventTrigger : MonoBehaviour
{
    public bool triggerOnce;
    public bool triggerOnSpacebar;
    public GameObject triggerEvent;

    GameObject currentEvent;

    public float levelDelayTrigger = 0f;

    public static GameObject lastTriggeredEvent;
    
    IEnumerator triggerExecute()
    {
        while (Application.isLoadingLevel)
            yield return 0;

        while (!generateTerrain.hasGeneratedLevel)
            yield return 0;

        // Only one instance exists at a time, until the spawned object is destroyed; a trigger marked
        // once is disabled after it, and its trigger messages, which still come, spawn no more.
        if (currentEvent == null && enabled)
        {
            lastTriggeredEvent = triggerEvent;
            currentEvent = (GameObject)Instantiate(triggerEvent);

            if (triggerOnce)
                enabled = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (Application.isLoadingLevel)
            return;

        if (!generateTerrain.hasGeneratedLevel)
            return;

        if (other.gameObject.tag != "Player")
            return;

        if (triggerOnSpacebar)
            return;

        // Entries within levelDelayTrigger seconds of generation are ignored, so spawning inside a
        // trigger does not fire it.
        if (Mathf.Abs(generateTerrain.timeWhenGenerated - Time.timeSinceLevelLoad) < levelDelayTrigger)
            return;

        StartCoroutine(triggerExecute());
    }

    void OnTriggerStay(Collider other)
    {
        // The space path skips the loading and delay checks of OnTriggerEnter.
        if (Input.GetKeyDown(KeyCode.Space) && other.gameObject.tag == "Player")
            StartCoroutine(triggerExecute());
    }
}
