/*
 * Handles pausing and scene changes during play. Escape toggles between Pause and Resume, which
 * show or hide pausePanel and set Time.timeScale to 0 or 1, and GameIsPaused records the current
 * state. NextLevel and MainMenuAfterWin save the next build index with the current big score when
 * that index exists, and NextLevel then loads it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    private bool GameIsPaused = false;
    public GameObject pausePanel;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameIsPaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    void Resume()
    {
        pausePanel.SetActive(false);
        Time.timeScale = 1f;
        GameIsPaused = false;
    }

    public void Pause()
    {
        pausePanel.SetActive(true);
        Time.timeScale = 0f;
        GameIsPaused = true;
    }

    public void RestartScene()
    {
        // Time scale is global and outlives a scene load, so it is restored first; otherwise the
        // reloaded scene would start frozen.
        Resume();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void NextLevel()
    {
        // The next build index must exist: with 5 scenes, index 3 advances to 4, but index 4 only
        // logs a message.
        if (SceneManager.GetActiveScene().buildIndex + 1 <= SceneManager.sceneCountInBuildSettings - 1)
        {
            Resume();
            ProgressSystem.Save(SceneManager.GetActiveScene().buildIndex + 1, ScoreSystem.instance.GetBigScore());
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        else
        {
            Debug.Log("Congratulations" + (SceneManager.GetActiveScene().buildIndex + 1));
        }
    }

    public void GamePause(bool pause)
    {
        if (pause)
        {
            GameIsPaused = true;
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
            Resume();
            GameIsPaused = false;
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void MainMenuAfterWin()
    {
        if (SceneManager.GetActiveScene().buildIndex + 1 <= SceneManager.sceneCountInBuildSettings - 1)
        {
            ProgressSystem.Save(SceneManager.GetActiveScene().buildIndex + 1, ScoreSystem.instance.GetBigScore());
        }
    }

    public void MainMeniu()
    {
        SceneManager.LoadScene(0);
    }
}
