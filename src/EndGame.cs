/*
 * Controls the overlay canvases and the time scale around play: the instructions, pause menu, win
 * or lose screen and gallery. Setting Time.timeScale to 0 freezes the game while an overlay is up,
 * and ContinueGame sets it back to 1. Pausing also disables the draw object, so clicks on the
 * menus don't paint. The gallery can be opened from either the pause screen or the end screen, and
 * pauseGallery records which one so that closing the gallery returns there.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class EndGame : MonoBehaviour
{
    public Canvas endGameCanvas;
    public Button continueButton;
    public GameObject endButtonObject;
    public TextMeshProUGUI endText;
    public Canvas pauseCanvas;
    public Button returnButton;
    public Button pauseQuitButton;
    public Button galleryButton;
    public Button pauseGalleryButton;
    public Button closeGalleryButton;
    public GameObject drawObject;
    public Canvas galleryCanvas;
    public Canvas instructions;
    public Button instructionsContinue;
    public Canvas encryptCanvas;
    
    public bool pauseGallery = false;
    
    void Start()
    {
        // The game starts frozen until the instructions' Continue button calls ContinueGame.
        Time.timeScale = 0;
        instructionsContinue.onClick.AddListener(ContinueGame);
    }
    void Update()
    {
        // Escape is ignored while the encryption minigame canvas is shown.
        if (Input.GetKeyDown(KeyCode.Escape) && !encryptCanvas.enabled)
        {
            if (!pauseCanvas.enabled)
            {
                PauseGame();
            }
            else
            {
                ContinueGame();
            }
            
        }
    }

    public void WinGame()
    {
        Time.timeScale = 0;
        endGameCanvas.enabled = true;
        endText.text = "Good job! You made it through the year. You can keep playing if you want to though";
        continueButton.onClick.AddListener(ContinueGame);
        endButtonObject.GetComponent<Button>().onClick.AddListener(End);
        galleryButton.onClick.RemoveAllListeners();
        galleryButton.onClick.AddListener(EndGalleryButton);
    }
    public void LoseGame()
    {
        Time.timeScale = 0;
        endGameCanvas.enabled = true;
        endText.text = "You lose! Your landlord kicked you out.";
        // On a loss the end button is hidden and Continue is rewired to End, so the only way
        // forward is the main menu.
        endButtonObject.SetActive(false);
        continueButton.onClick.AddListener(End);
        galleryButton.onClick.RemoveAllListeners();
        galleryButton.onClick.AddListener(EndGalleryButton);
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
        pauseCanvas.enabled = true;
        // Listeners are cleared before each add so that repeated pauses don't stack duplicate
        // handlers.
        pauseQuitButton.onClick.RemoveAllListeners();
        pauseQuitButton.onClick.AddListener(End);
        returnButton.onClick.RemoveAllListeners();
        returnButton.onClick.AddListener(ContinueGame);
        drawObject.SetActive(false);
        pauseGalleryButton.onClick.RemoveAllListeners();
        pauseGalleryButton.onClick.AddListener(PauseGalleryButton);
    }

    public void PauseGalleryButton()
    {
        pauseGallery = true;
        GalleryButton();
    }

    public void EndGalleryButton()
    {
        pauseGallery = false;
        GalleryButton();
    }

    void ContinueGame()
    {
        pauseCanvas.enabled = false;
        endGameCanvas.enabled = false;
        instructions.enabled = false;
        Time.timeScale = 1;
        drawObject.SetActive(true);
    }

    void GalleryButton()
    {
        endGameCanvas.enabled = false;
        pauseCanvas.enabled = false;
        galleryCanvas.enabled = true;
        galleryCanvas.gameObject.GetComponent<GalleryController>().CreateGallery();
        closeGalleryButton.onClick.RemoveAllListeners();
        closeGalleryButton.onClick.AddListener(CloseGalleryButton);
    }

    void CloseGalleryButton()
    {
        galleryCanvas.enabled = false;
        if (pauseGallery)
        {
            pauseCanvas.enabled = true;
        }
        else
        {
            endGameCanvas.enabled = true;
        }
        
    }

    void End()
    {
        // Time.timeScale is global and survives a scene load, so it is reset to 1 here or the menu
        // would stay frozen.
        SceneManager.LoadScene("MainMenu");
        Time.timeScale = 1;
    }
    
}
