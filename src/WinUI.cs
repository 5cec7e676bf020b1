/*
 * Fills the review screen from a configuration and wires one or two buttons from their settings.
 * Each display call replaces the text, the picture and the buttons' handlers. Update rechecks the
 * kept settings every frame, so a button becomes usable or unusable as its requirement changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The critic's review screen: its title, the reviewed painting, the review text and one or two
/// buttons leading on. A button is usable only while its requirement holds.
/// </summary>
public class WinUI : MonoBehaviour
{
    public class ButtonSettings
    {
        public Func<bool> requirements;
        public Action onClick;
        public string text;
    }

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private RawImage paintingImage;

    [SerializeField]
    private Text contentText;

    [SerializeField]
    private Button firstButton;

    [SerializeField]
    private Button secondButton;

    private ButtonSettings firstSettings;
    private ButtonSettings secondSettings;

    private void Update()
    {
        if (firstSettings != null)
            firstButton.interactable = firstSettings.requirements();
        if (secondSettings != null)
            secondButton.interactable = secondSettings.requirements();
    }

    public void DisplaySingleOption(WinUIConfiguration config, ButtonSettings option)
    {
        Display(config);
        firstSettings = SetupButton(firstButton, option);
        // Clearing the second settings stops Update from polling a requirement left over from an
        // earlier two-button display.
        secondSettings = null;
        secondButton.gameObject.SetActive(false);
    }

    public void DisplayDoubleOption(WinUIConfiguration config, ButtonSettings first, ButtonSettings second)
    {
        Display(config);
        firstSettings = SetupButton(firstButton, first);
        secondSettings = SetupButton(secondButton, second);
    }

    private void Display(WinUIConfiguration config)
    {
        titleText.text = config.title;
        paintingImage.texture = config.painting;
        contentText.text = config.content;
    }

    private ButtonSettings SetupButton(Button button, ButtonSettings settings)
    {
        button.gameObject.SetActive(true);
        button.GetComponentInChildren<Text>(true).text = settings.text;
        // Dropping earlier listeners keeps a reused button from also running the previous review's
        // action.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => settings.onClick());
        // Setting this here, rather than waiting for the next Update, means a button whose
        // requirement fails is not clickable when it first appears.
        button.interactable = settings.requirements();
        return settings;
    }
}
