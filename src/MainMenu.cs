/*
 * Handles the main menu panels and audio settings. Start copies the mixer's exposed SFX and Music
 * values into the sliders, and the slider handlers write changes back to the mixer. The button
 * handlers swap between the button panel and the how-to-play or settings panel.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public GameObject m_Buttons;
    public GameObject m_HowToPlay;
    public GameObject m_Settings;
    public AudioMixer m_Mixer;
    public Slider m_SFX;
    public Slider m_BGM;

    private void Start()
    {
        // GetFloat returns false when the mixer has no such exposed parameter, which leaves the
        // slider at its current value.
        if (m_Mixer.GetFloat("SFX", out var sfxValue)) m_SFX.value = sfxValue;

        if (m_Mixer.GetFloat("Music", out var musicValue)) m_BGM.value = musicValue;
    }

    public void OnBGMChange(float value)
    {
        m_Mixer.SetFloat("Music", value);
    }

    public void OnSFXChange(float value)
    {
        m_Mixer.SetFloat("SFX", value);
    }

    public void Play()
    {
        SceneManager.LoadScene("Managers");
    }

    public void HowToPlay()
    {
        m_HowToPlay.SetActive(true);
        m_Buttons.SetActive(false);
    }

    public void Settings()
    {
        m_Settings.SetActive(true);
        m_Buttons.SetActive(false);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void ReturnToMenu()
    {
        m_Settings.SetActive(false);
        m_HowToPlay.SetActive(false);
        m_Buttons.SetActive(true);
    }
}
