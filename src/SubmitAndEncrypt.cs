/*
 * When either button is clicked, copies the painting render texture into a new sprite and wraps
 * it, with the stroke, color and time counts read from DrawScript, in an Art object stored on the
 * GameManager. It then destroys the stroke objects. The encrypt button switches from the main
 * canvas to the encryption canvas. The submit button sets CryptoStrength to 0 and calls AddArt.
 * Both paths reset the DrawScript heuristics only after CreateArt has read them.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubmitAndEncrypt : MonoBehaviour
{
    Canvas encryptCanvas;
    public Button encryptButton;

    public Button submitButton;

    Canvas mainCanvas;

    public GameObject strokes;

    public GameObject draw;

    public RenderTexture paintingRenderTexture;
    private Texture2D painting2DTexture;

    private Rect spriteSize;
    private Sprite artSprite;

    // Temp
    GameObject testSquare;
    SpriteRenderer sr;

    private GameManager _gameManager;

    void Start()
    {
        // Both canvases are found by object name, so the scene needs objects named exactly
        // "EncryptionCanvas" and "Canvas".
        encryptCanvas = GameObject.Find("EncryptionCanvas").GetComponent<Canvas>();
        mainCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        encryptButton.onClick.AddListener(StartEncryptGame);
        submitButton.onClick.AddListener(SkipEncryptGame);

        _gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    }

    // Turns the art into the proper format for constructing an Art object then creates the Art object
    private void CreateArt()
    {
        painting2DTexture = new Texture2D(paintingRenderTexture.width, paintingRenderTexture.height, TextureFormat.RGBA32, false);
        painting2DTexture.Apply(false);


        // The texture is built from the render texture's own width and height, so the sizes match
        // for this copy.
        Graphics.CopyTexture(paintingRenderTexture, painting2DTexture);
        spriteSize = new Rect(0, 0, painting2DTexture.width, painting2DTexture.height);
        // The pivot is at the sprite's centre, and 100 pixels map to one world unit.
        artSprite = Sprite.Create(painting2DTexture, spriteSize, new Vector2(0.5f, 0.5f), 100);
        // Make art object to encrypt
        _gameManager.EncryptingArt = new Art(artSprite, draw.GetComponent<DrawScript>().numStrokes, draw.GetComponent<DrawScript>().numColors, draw.GetComponent<DrawScript>().timeSpent, 0);

        // Clear up strokes for next drawing
        foreach (Transform s in strokes.transform)
        {
            // Unity's Destroy takes effect at the end of the frame, so the children are still
            // present while this loop runs.
            Destroy(s.gameObject);
        }
    }

// Temp for starting minigame
    void StartEncryptGame()
    {
        Debug.Log("asdlfkij");
        CreateArt();
        
        encryptCanvas.enabled =  true;

        mainCanvas.enabled = false;
        draw.GetComponent<DrawScript>().ResetHeuristics();
    }

    void SkipEncryptGame(){
        CreateArt();
        // Submitting without the minigame always records strength 0, overriding the value passed
        // to the Art constructor.
        _gameManager.EncryptingArt.CryptoStrength = 0;

        // Submit Art
        _gameManager.AddArt();
        draw.GetComponent<DrawScript>().ResetHeuristics();
    }
}
