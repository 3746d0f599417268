/*
 * Sets up the main menu buttons. Start loads MainScene and Quit exits the application. Credits
 * hides the scene object named Draw and shows the credits canvas, and Back restores both.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class MainMenu : MonoBehaviour
{
    public Button startButton;
    public Button quitButton;
    public Button creditsButton;
    public Canvas creditsCanvas;
    public Button backButton;
    private GameObject drawObject;

    void Start()
    {
        startButton.onClick.AddListener(StartGame);
        quitButton.onClick.AddListener(Quit);
        creditsButton.onClick.AddListener(Credits);
        backButton.onClick.AddListener(Back);
        // The Draw object is looked up by name once here and is then toggled by Credits and Back.
        drawObject = GameObject.Find("Draw");
    }

    void StartGame()
    {
        SceneManager.LoadScene("MainScene");
    }
    void Quit()
    {
        Application.Quit();
    }

    void Credits()
    {
        drawObject.SetActive(false);
        creditsCanvas.enabled = true;
    }

    void Back()
    {
        drawObject.SetActive(true);
        creditsCanvas.enabled = false;
    }
}
