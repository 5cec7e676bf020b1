/*
 * Binds two UI sliders to exposed parameters of audio mixers and saves each value in PlayerPrefs.
 * On enable the sliders are reloaded from the saved values, with defaults of -10 for music and 0
 * for sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class AudioOptions : MonoBehaviour {

	[SerializeField]
	private AudioMixerGroup sounds;

	[SerializeField]
	private AudioMixerGroup music;

	void OnEnable () {
		transform.Find("MusicVolume").GetComponentInChildren<Slider>().value = PlayerPrefs.GetFloat("MusicVolume", -10.0f);
		transform.Find("MasterVolume").GetComponentInChildren<Slider>().value = PlayerPrefs.GetFloat("SoundVolume", 0.0f);
	}

	public void ChangeMasterVolume(Slider slider) {
		sounds.audioMixer.SetFloat("SoundVolume", slider.value);
		PlayerPrefs.SetFloat("SoundVolume", slider.value);

		// A slider value of exactly -35 is saved as -35 but sent to the mixer as -80. The saved
		// preference therefore still restores the slider to -35.
		if (slider.value == -35) {
			sounds.audioMixer.SetFloat("SoundVolume", -80.0f);
			Debug.Log("AudioOptions: Muted sound");
		}
	}

	public void ChangeMusicVolume(Slider slider) {
		music.audioMixer.SetFloat("MusicVolume", slider.value);
		PlayerPrefs.SetFloat("MusicVolume", slider.value);

		if (slider.value == -35) {
			music.audioMixer.SetFloat("MusicVolume", -80.0f);
			Debug.Log("AudioOptions: Muted music");
		}

	}
}
