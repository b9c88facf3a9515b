/*
 * Shows an alert with a message, or the settings panel. Unlike the other singletons here, each new
 * instance replaces the shared instance when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockAnimation : MonoBehaviour
{
    public static UnlockAnimation instance;

    public GameObject alertPanel;
    public Text alertText;
    public GameObject settingsPanel;

    private void Awake()
    {
        instance = this;
    }

    public void Alert(string message)
    {
        alertText.text = message;
        alertPanel.SetActive(true);
    }

    public void ShowSettings()
    {
        settingsPanel.SetActive(true);
    }
}
