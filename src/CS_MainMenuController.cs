/*
 * Main menu actions, each of which plays a click sound and is ignored once a start is under way.
 * StartGame sets that guard and fires the FadeOut trigger. The clip's end event then calls
 * LoadGame, which loads the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CS_MainMenuController : MonoBehaviour
{
    private Animator fadeAnimator;
    /// <summary>
    /// Set by StartGame and never cleared, so every later button press is ignored until the scene
    /// changes.
    /// </summary>
    private bool ExecutingAction;

    // Start is called before the first frame update
    void Start()
    {
        fadeAnimator = GetComponent<Animator>();
    }

    public void StartGame()
    {
        if (ExecutingAction) { return; }
        PlayClickSound();
        ExecutingAction = true;
        fadeAnimator.SetTrigger("FadeOut");
    }

    public void Options()
    {
        if (ExecutingAction) { return; }
        PlayClickSound();
        Debug.Log("Options");
    }

    public void ShowControls()
    {
        if (ExecutingAction) { return; }
        PlayClickSound();
        Debug.Log("Show Controls");
    }

    public void QuitGame()
    {
        if (ExecutingAction) { return; }
        PlayClickSound();
        Application.Quit();
    }

    // called by the end event of the FadeOut clip
    public void LoadGame()
    {
        SceneManager.LoadScene(1);
    }

    private void PlayClickSound()
    {
        GetComponent<AudioSource>().Play();
    }
}
