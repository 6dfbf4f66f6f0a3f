/*
 * Runs the opening tutorial sequence when PlayerStats.playerStart fires. Scripting disables the
 * cameras and then, in order, optionally plays a stand-up animation, a camera handover, a
 * sensitivity panel and a settings dialog, each gated by a flag. The last two steps wait until
 * SetSensetivityFlag or SetSettingsFlag is called. The TUTORIAL PlayerPrefs key makes the step
 * panels start past the end on every run after the first.
 */
using System.Collections;
using UnityEngine;
using GameSettings;

public class TutorialSystem : MonoBehaviour
{
    private static readonly string tutorialKey = "TUTORIAL";
    public GameObject sensetivityCanvas;
    public GameObject[] panels;
    public GameObject[] playerFirstDeativate;
    public Animator animator
    {
        // Reads through to the third-person control singleton on every access, so that instance
        // must exist.
        get { return Control.ThirdPersonUserControl.instance.m_Character.m_Animator; }
    }
    private int step = 0;

    public bool isUpAtStart;
    public bool doTutorial;
    public bool setSence;
    public bool setSettings;

    private IEnumerator tutorial;
    private bool sensetivityFlag;
    private bool settingsFlag;

    void Start()
    {
        // On the first run step starts at 0 and the key is stored. On later runs step is
        // panels.Length, which NextStep treats as finished.
        if (!PlayerPrefs.HasKey(tutorialKey))
        {
            step = 0;
            PlayerPrefs.SetInt(tutorialKey, 1);
        }
        else
        {
            step = panels.Length;
        }
    }

    private void Awake()
    {
        // Both cameras are disabled only when both are assigned.
        if(!SettingsController.Instance.TPCamera
            || !SettingsController.Instance.FPCamera)
        {
            return;
        }

        SettingsController.Instance.TPCamera.enabled = false;
        SettingsController.Instance.FPCamera.enabled = false;
    }

    private void OnEnable()
    {
        PlayerStats.playerStart += StartTutorial;
    }

    private void OnDisable()
    {
        PlayerStats.playerStart -= StartTutorial;
    }

    private void StartTutorial()
    {
        SettingsController.Instance.TPCamera.enabled = false;
        SettingsController.Instance.FPCamera.enabled = false;
        StartCoroutine(Scripting());
    }

    public void NextStep(int i)
    {
        // Returns once step reaches the last panel index; otherwise it adds i and shows only
        // panels[step]. Example with 3 panels: from step 0, NextStep(1) activates panels[1]; at
        // step 2 further calls do nothing. NextStep(0) re-shows the current panel.
        if (step >= panels.Length - 1)
            return;
        step += i;
        foreach (var item in panels)
        {
            // A step past the end hides every panel.
            item.SetActive(step >= panels.Length ? false : item == panels[step]);
        }
    }

    IEnumerator Scripting()
    {
        SettingsController.Instance.SetCamerasEnable(false);

        // This overrides the inspector value: the sensitivity step runs until the setSence key has
        // been stored by SetSettings.
        setSence = !PlayerPrefs.HasKey("setSence");

        if (isUpAtStart)
        {
            yield return StandUp();
        }
        if (doTutorial)
        {
            yield return Tutorial();
        }
        if (setSence)
        {
            yield return SetSensetivity();
        }
        if (setSettings)
        {
            yield return SetSettings();
        }
    }

    public void SetSensetivityFlag(bool state)
    {
        sensetivityFlag = state;
    }

    IEnumerator SetSensetivity()
    {
        InterfaceController.Instance.SetActivePanel(sensetivityCanvas);

        // Polls every frame until SetSensetivityFlag(true) is called, then switches to panel 1.
        while (!sensetivityFlag)
        {
            yield return null;
        }

        InterfaceController.Instance.SetActivePanel(1);
    }

    public void SetSettingsFlag(bool state)
    {
        settingsFlag = state;
    }

    IEnumerator SetSettings()
    {
        SettingsController.Instance.OpenDialog();

        while (!settingsFlag)
        {
            yield return null;
        }

        // Only the presence of this key is checked later, so storing it makes later runs skip the
        // sensitivity step.
        PlayerPrefs.SetString("setSence", string.Empty);
    }

    IEnumerator StandUp()
    {
        Debug.LogWarning("StandUp");
        animator.SetBool("Start", true);
        SettingsController.Instance.SetCamerasEnable(false);
        InterfaceController.Instance.SetActivePanel();
        // Waits for the base layer to reach the "laying" state before clearing the Start
        // parameter.
        while (!animator.GetCurrentAnimatorStateInfo(0).IsName("laying"))
            yield return null;
        animator.SetBool("Start", false);
    }

    IEnumerator Tutorial()
    {
        Debug.LogWarning("Tutorial");
        SettingsController.Instance.TPCamera.enabled = true;
        yield return new WaitForSeconds(6);
        SettingsController.Instance.TPCamera.GetComponent<Animator>().SetBool("FirstPlayer", true);
        yield return new WaitForSeconds(2);
        // After one frame the third-person camera is turned off and the loop ends. The
        // first-person camera and panel 1 then take over.
        while (SettingsController.Instance.TPCamera.enabled)
        {
            yield return null;
            SettingsController.Instance.TPCamera.enabled = false;
        }
        SettingsController.Instance.FPCamera.enabled = true;
        InterfaceController.Instance.SetActivePanel(1);
        yield return null;
        // Shows the panel for the current step without advancing it.
        NextStep(0);
    }
}
