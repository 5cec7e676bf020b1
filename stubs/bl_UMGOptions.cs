// Stands in for the bought settings-menu package's options component: the graphics settings chosen
// in its controls are applied on Apply() and kept in PlayerPrefs, which are applied again at start.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class bl_UMGOptions : MonoBehaviour
{
	[SerializeField] private Dropdown qualityDropdown;
	[SerializeField] private Toggle vSyncToggle;

	void Start()
	{
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality", QualitySettings.GetQualityLevel()));
		QualitySettings.vSyncCount = PlayerPrefs.GetInt("VSync", QualitySettings.vSyncCount);
		if (qualityDropdown != null)
		{
			qualityDropdown.ClearOptions();
			qualityDropdown.AddOptions(new List<string>(QualitySettings.names));
			qualityDropdown.value = QualitySettings.GetQualityLevel();
		}
		if (vSyncToggle != null) vSyncToggle.isOn = QualitySettings.vSyncCount > 0;
	}

	public void Apply()
	{
		if (qualityDropdown != null) QualitySettings.SetQualityLevel(qualityDropdown.value);
		if (vSyncToggle != null) QualitySettings.vSyncCount = vSyncToggle.isOn ? 1 : 0;
		PlayerPrefs.SetInt("Quality", QualitySettings.GetQualityLevel());
		PlayerPrefs.SetInt("VSync", QualitySettings.vSyncCount);
		PlayerPrefs.Save();
	}
}
