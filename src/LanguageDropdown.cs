/*
 * Fills the dropdown with translation names in alphabetical order and preselects the one that is
 * loaded. On each change it saves the chosen key under the "Language" preference and loads that
 * translation.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Dropdown))]
public class LanguageDropdown : MonoBehaviour {

    // Use this for initialization
    void Start() {
        Dropdown dropdown = GetComponent<Dropdown>();
        dropdown.ClearOptions();
        dropdown.AddOptions(MonoSingleton<TranslationStore>.Instance.translations.OrderBy(t => t.name).Select(t => t.name).ToList());
        // This preselects the translation currently loaded.
        dropdown.value = dropdown.options.IndexOf(dropdown.options.First(o => o.text.Equals(MonoSingleton<TranslationStore>.Instance.translations.First(t => t.key == MonoSingleton<TranslationStore>.Instance.currentKey).name)));
        dropdown.RefreshShownValue();
        dropdown.onValueChanged.AddListener(i =>
        {
            Debug.Log(i);
            // Maps the chosen option text back to a key; if two translations share a name, the
            // first one wins.
            string key = MonoSingleton<TranslationStore>.Instance.translations.First(t => t.name.Equals(dropdown.options[i].text)).key;
            PlayerPrefs.SetString("Language", key);
            MonoSingleton<TranslationStore>.Instance.LoadTranslation(key);
        });
    }


}
