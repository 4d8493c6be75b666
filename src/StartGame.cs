/*
 * Runs the main menu. Start shows the continue button only for a returning player and starts the
 * background music. Continue and Confirmation both scatter the menu cubes with random impulses,
 * hide their labels, mute the music, play the button particles and fade out, then load a scene
 * after 1.9 s. NewGame goes straight to Confirmation when there is no saved progress and otherwise
 * shows a confirmation panel; Confirmation saves level 1 with score 0 before loading scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class StartGame : MonoBehaviour
{
    private AudioManager audioManager;

    public GameObject continueButton;
    public GameObject pressedButton;
    private ExplodeMenu[] childButton;
    public GameObject confirmation;
    public Animator animShake, animFadeOut;
    public List<GameObject> buttonCubes;
    public List<TextMeshProUGUI> textNames;

    void Awake()
    {
        // Vieta sitam, nes kai pauese nebepaleis
        Time.timeScale = 1f;
    }

    void Start()
    {
        if (ProgressSystem.NewPlayer())
        {
            continueButton.SetActive(false);
        }
        else
        {
            continueButton.SetActive(true);
        }
        AudioManager.instance.Play("BG");
        SettingsSystem.GetLocation();
    }

    public void Continue()
    {
        StartGameVisuals();
        audioManager = FindObjectOfType<AudioManager>();
        PlayerData data = ProgressSystem.LoadPlayer();
        // A saved level of -1 stops Continue after the cube scatter, with no fade and no scene
        // load.
        if (data.curLevel != -1)
        {
            audioManager.Volume("BG", 0);
            audioManager.Play("bam");

            ButtonPress();

            animFadeOut.Play("FadeOut");
            StartCoroutine(ContinueLate(1.9f, data.curLevel));
        }
    }

    public void Confirmation()
    {
        StartGameVisuals();
        audioManager = FindObjectOfType<AudioManager>();
        audioManager.Volume("BG", 0);
        audioManager.Play("bam");

        ProgressSystem.Save(1, 0);

        ButtonPress();

        animFadeOut.Play("FadeOut");
        StartCoroutine(NewGameLate(1.9f));
    }

    public void NewGame()
    {
        if (ProgressSystem.NewPlayer())
        {
            Confirmation();
        }
        else
        {
            confirmation.SetActive(true);
        }
    }

    public void ButtonPress()
    {
        childButton = pressedButton.GetComponentsInChildren<ExplodeMenu>();
        // Apply particles
        for (int i = 0; i < childButton.Length; i++)
        {
            childButton[i].ParticleEffect();
        }
        animShake.Play("ButtonPress");
        AudioManager.instance.Play("ButtonClick");
    }

    private void StartGameVisuals()
    {
        for (int i = 0; i < buttonCubes.Count; i++)
        {
            // Each cube gets a Rigidbody2D at runtime so it can fly; the integer ranges give -15
            // to 14, and the 2D force drops the z part.
            buttonCubes[i].AddComponent<Rigidbody2D>();
            buttonCubes[i].GetComponent<Rigidbody2D>().AddForce(new Vector3(Random.Range(-15, 15), Random.Range(-15, 15), Random.Range(-15, 15)), ForceMode2D.Impulse);
        }
        for (int i = 0; i < textNames.Count; i++)
        {
            textNames[i].gameObject.SetActive(false);
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    private IEnumerator NewGameLate(float time)
    {
        yield return new WaitForSeconds(time);
        // Time scale is set back to 1 before loading, so the next scene does not start frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene(1);
    }

    private IEnumerator ContinueLate(float time, int level)
    {
        yield return new WaitForSeconds(time);
        Time.timeScale = 1f;
        SceneManager.LoadScene(level);
    }

    private IEnumerator PlayMenuMusic(float time)
    {
        yield return new WaitForSeconds(time);
        AudioManager.instance.Play("BG");
    }
}
