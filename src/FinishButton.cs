/*
 * Runs when the finish button is clicked. It captures the painting from its render texture into a
 * sprite and builds an Art from the DrawScript figures with zero encryption strength. It then
 * clears the canvas by destroying every stroke object and shows the sprite on the scene object
 * named Square.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FinishButton : MonoBehaviour
{
    public GameObject strokes;
    public GameObject draw;
    public Button finishButton;
    public RenderTexture paintingRenderTexture;
    private Texture2D painting2DTexture;
    private Rect spriteSize;
    private Sprite artSprite;
    private GameObject testSquare;
    private SpriteRenderer sr;
    void Start()
    {
        finishButton.onClick.AddListener(TaskOnClick);
    }

    void TaskOnClick()
    {
        //Converting the paintingRenderTexture to a sprite
        painting2DTexture = new Texture2D(paintingRenderTexture.width, paintingRenderTexture.height,  TextureFormat.RGBA32, false);
        painting2DTexture.Apply(false);
        // The copy is done on the GPU, which is why the destination texture is created with the
        // render texture's width and height.
        Graphics.CopyTexture(paintingRenderTexture, painting2DTexture);
        spriteSize = new Rect(0,0, painting2DTexture.width, painting2DTexture.height);
        // The sprite's pivot is at its centre, with 100 pixels per world unit.
        artSprite = Sprite.Create(painting2DTexture, spriteSize, new Vector2(0.5f, 0.5f), 100.0f);
        
        Art drawArt = new Art(artSprite, draw.GetComponent<DrawScript>().numStrokes, draw.GetComponent<DrawScript>().numColors, draw.GetComponent<DrawScript>().timeSpent,0);

        //Resetting the canvas
        foreach(Transform child in strokes.transform)
        {
            Destroy(child.gameObject);
        }
        testSprite();
    }


    //function that sets a test square's sprite to the newest art

    void testSprite()
    {
        testSquare = GameObject.Find("Square");
        sr = testSquare.GetComponent<SpriteRenderer>();
        sr.sprite = artSprite;
        Debug.Log(draw.GetComponent<DrawScript>().numStrokes);

    }
}
