/*
 * Handles menu buttons, pausing and winning. Update pauses with timeScale 0. Once homeliness
 * reaches the goal, it shows the menu and win text one time. Otherwise, outside scene 0, Escape
 * toggles the menu and frees or locks the cursor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject menuPanel;

    [SerializeField]
    private GameObject helpPanel;

    [SerializeField]
    private GameObject winText;

    [SerializeField]
    private GameObject exitButton;

    public void OnNewGameClicked()
    {
        // Time.timeScale is global and carries across scene loads, so a game started from the
        // pause or win menu would stay frozen without this line.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(1);
    }

    public void OnHelpClicked()
    {
        helpPanel.SetActive(true);
    }

    public void OnHelpBackClicked()
    {
        helpPanel.SetActive(false);
    }

    public void OnQuitClicked()
    {
        Application.Quit();
    }

    private void Start()
    {
        // The exit button is hidden on WebGL builds.
        if(Application.platform == RuntimePlatform.WebGLPlayer)
        {
            exitButton.SetActive(false);
        }
    }

    void Update()
    {
        if (Player.instance && Player.instance.homeliness >= Player.instance.homelinessGoal)
        {
            // The timeScale check makes the win branch run only once. After winning, Escape is
            // ignored because it sits in the else branch.
            if (Time.timeScale != 0)
            {
                Time.timeScale = 0f;
                menuPanel.gameObject.SetActive(true);
                Cursor.lockState = menuPanel.gameObject.activeSelf ? CursorLockMode.None : CursorLockMode.Locked;
                winText.SetActive(true);
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            // No menu in main menu.
            if (SceneManager.GetActiveScene().buildIndex != 0)
            {
                menuPanel.gameObject.SetActive(!menuPanel.gameObject.activeSelf);
                Cursor.lockState = menuPanel.gameObject.activeSelf ? CursorLockMode.None : CursorLockMode.Locked;
                if (menuPanel.gameObject.activeSelf)
                    Time.timeScale = 0f;
                else
                    Time.timeScale = 1.0f;
            }
        }
    }
}
