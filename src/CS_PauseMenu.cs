/*
 * Pauses and unpauses the game with the Start button by setting Time.timeScale and showing or
 * hiding the pause menu, and shows the win screen from WinGame. A pause can't open while the throw
 * script is in kid-throw mode. A press while paused, or while in that mode, unpauses instead. Once
 * WinGame sets gameOver, the Start button is ignored, so time stays frozen behind the win screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CS_PauseMenu : MonoBehaviour
{
    private bool paused;
    private bool gameOver;
    public GameObject pauseMenu, areYouSurePanel, pausePanel, winScreen;
    [SerializeField] private CS_Throwing throwScript;
    [SerializeField] private Button resumeButton;
    // Start is called before the first frame update
    void Start()
    {
        setPanelActivity(areYouSurePanel, false);
        pauseMenu.SetActive(false);
        winScreen.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Start") && !gameOver)
        {
            if (!paused && !throwScript.kidThrowMode)
            {
                Pause();
                pauseMenu.SetActive(true);
                setPanelActivity(areYouSurePanel, false);
                setPanelActivity(pausePanel, true);
                // Passing null to OnSelect draws the resume button in its selected state without
                // routing the event through the EventSystem.
                resumeButton.OnSelect(null);
            }
            else
            {
                UnPause();
            }
        }
    }

    public void WinGame()
    {
        Pause();
        gameOver = true;
        winScreen.SetActive(true);
    }

    void Pause()
    {
        Time.timeScale = 0;
        paused = true;
    }

    void UnPause()
    {
        Time.timeScale = 1;
        paused = false;
        pauseMenu.SetActive(false);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public bool CheckIfPaused()
    {
        return paused;
    }

    public void setPanelActivity(GameObject panel, bool active)
    {
        panel.SetActive(active);
    }
}
