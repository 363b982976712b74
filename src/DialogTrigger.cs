/*
 * Shows a list of dialog lines one tap at a time once the level has loaded and its terrain is
 * generated, freezing AI movement and swapping the controls UI for the dialog UI meanwhile.
 * runDialog prepares the UI and hands off to waitForNextDialog, which shows one line, waits for a
 * full touch press and release, and restarts itself for the next line. After the last line it
 * restores movement and the menus, then destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class DialogTrigger : MonoBehaviour {
    public static bool skipTutorial;
    public static bool pendingDialog = false;

    public bool dontDisplayMenu;

    public string[] dialogStrings;
    int dialogLine;

    void Start()
    {
        // With skipTutorial set, the object is removed before any dialog starts, so pendingDialog
        // and the UI are left untouched.
        if (skipTutorial)
        {
            Destroy(gameObject);
            return;
        }

        StartCoroutine(runDialog());
    }

    IEnumerator runDialog()
    {
        pendingDialog = true;

        while (Application.isLoadingLevel)
            yield return 0;

        while (!generateTerrain.hasGeneratedLevel)
            yield return 0;

        AI.overrideMovement = true;

        UISettings.SetActiveRecursively(UISettings.UIScript.ControlsUI, false);

        UISettings.SetActiveRecursively(UISettings.UIScript.dialogUI, true);
        StartCoroutine(waitForNextDialog());
    }

    IEnumerator waitForNextDialog()
    {
        // Literal backslash-n pairs in the strings become real line breaks; an empty dialogStrings
        // array throws here on index 0.
        UISettings.UIScript.dialogLabel.text = dialogStrings[dialogLine].Replace("\\n", "\n");

        // Waiting for a touch and then for its release means one tap advances exactly one line,
        // even if the finger is held down.
        while (Input.touchCount == 0)
            yield return 0;

        while (Input.touchCount > 0)
            yield return 0;

        if (dialogLine == dialogStrings.Length - 1)
        {
            AI.overrideMovement = false;
            pendingDialog = false;

            UISettings.SetActiveRecursively(UISettings.UIScript.dialogUI, false);

            if (!dontDisplayMenu)
                UISettings.SetActiveRecursively(UISettings.UIScript.menuUI, true);

            UISettings.SetActiveRecursively(UISettings.UIScript.settingsUI, true);
            UISettings.SetActiveRecursively(UISettings.UIScript.ControlsUI, true);

            Destroy(gameObject);
            yield break;
        }

        dialogLine++;

        StartCoroutine(waitForNextDialog());
    }
}
