/*
 * Rebuilds the gallery grid from GameManager's list of arts each time CreateGallery is called,
 * first destroying the previous thumbnails.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GalleryController : MonoBehaviour
{
    private GameManager _gameManager;
    public GameObject scrollContent;
    public GameObject exampleImage;

    private void Start()
    {
        _gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    }

    public void CreateGallery()
    {
        foreach(Transform child in scrollContent.transform)
        {
            Destroy(child.gameObject);
        }
        float xOff = 10f;
        float yOff = -10f;
        foreach(var art in _gameManager.arts)
        {
            var go = Instantiate(exampleImage, scrollContent.transform);
            var rt = go.GetComponent<RectTransform>();
            rt.localPosition = new Vector3(xOff, yOff, rt.localPosition.z);
            var im = go.GetComponent<Image>();
            im.sprite = art.Texture;
            im.enabled = true;
            // Thumbnails step 110 to the right from x 10. Once one is placed at x 890, which is
            // the ninth in the row, the next row starts 110 lower at x 10.
            if (Math.Abs(xOff-890f) < 1f)
            {
                xOff = 10f;
                yOff -= 110f;
            }
            else
            {
                xOff += 110f;
            }
        }
    }
    
}
