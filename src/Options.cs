/*
 * Drives an options menu. It fills a resolution dropdown from the screen's supported modes, loads
 * or seeds the two volume sliders, and passes dropdown, slider and fullscreen changes straight to
 * the screen and the AudioManager. Volumes are only saved when Apply runs: it writes the values
 * picked since Start, and for a slider that was never moved it uses the AudioManager's current
 * volume. SetResoliution indexes the resolutions array filled in SetResoliutionChoices, so
 * dropdown entries and array slots must stay in the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Options : MonoBehaviour
{
    bool first = true;
    private static AudioManager audioManager;
    Resolution[] resolutions;
    public TMP_Dropdown resoliutionDropdown;

    float volEffect, volMusic;

    bool volEffectChanged, volMusicChanged;

    public Slider effectSl, musicSl;

    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();
        SetResoliutionChoices();
        SetSoundVolumeDefaultValue();
    }

    private void SetSoundVolumeDefaultValue()
    {
        Setting setting;
        // On first launch both volumes default to 0.8 and are written through
        // SettingsSystem.ApplyAudio before the sliders show them.
        if (SettingsSystem.FirstLaunch())
        {
            setting = new Setting(0.8f, 0.8f);
            SettingsSystem.ApplyAudio(setting);
        }
        else
        {
            setting = SettingsSystem.LoadSettings();
        }

        effectSl.value = setting.effectVol;
        musicSl.value = setting.musicVol;
    }

    private void SetResoliutionChoices()
    {
        resolutions = Screen.resolutions;
        resoliutionDropdown.ClearOptions();


        List<string> resoliutions = new List<string>();


        int defaultResoliutionIndex = 0;
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + " x " + resolutions[i].height + " " + resolutions[i].refreshRate + " hz ";
            resoliutions.Add(option);

            // Only width and height are compared, so when the current size is listed at several
            // refresh rates the last such entry is selected; with no match, index 0 stays
            // selected.
            if (resolutions[i].width == Screen.currentResolution.width &&
                    resolutions[i].height == Screen.currentResolution.height)
            {
                defaultResoliutionIndex = i;
            }
        }
        resoliutionDropdown.AddOptions(resoliutions);
        resoliutionDropdown.value = defaultResoliutionIndex;
        resoliutionDropdown.RefreshShownValue();
    }

    public void SetResoliution(int resoliutionIndex)
    {
        Resolution resoliution = resolutions[resoliutionIndex];
        Screen.SetResolution(resoliution.width, resoliution.height, Screen.fullScreen);
    }

    public void SetEffectVolume(float vol)
    {
        audioManager.VolumeEffects(vol);

        // The first call after this component is created does not play the preview sound; every
        // later call does.
        if (!first)
        {
            audioManager.Play("effectVolume");
        }
        first = false;

        volEffectChanged = true;
        volEffect = vol;
    }

    public void SetMusicVolume(float vol)
    {
        audioManager.VolumeMusic(vol);

        volMusicChanged = true;
        volMusic = vol;
    }

    public void Apply()
    {
        float effectVol;
        float musicVol;

        if (volEffectChanged)
        {
            effectVol = volEffect;
        }
        else
        {
            effectVol = AudioManager.instance.GetVolumeEffect();
        }

        if(volMusicChanged)
        {
            musicVol = volMusic;
        }
        else
        {
            musicVol = AudioManager.instance.GetVolumeMusic();
        }

        SettingsSystem.ApplyAudio(new Setting(effectVol, musicVol));
    }

    public void SetFullscreen(bool fs)
    {
        Screen.fullScreen = fs;
    }
}
