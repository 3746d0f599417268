/*
 * Wires five colour buttons to the brush: each button passes a code from 1 to 5 to ButtonClicked,
 * which swaps the material on the brush object's LineRenderer, so strokes cloned from that brush
 * afterwards use the chosen material.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorChanger : MonoBehaviour
{
    public GameObject brush;
    public Button blackButton;
    public Button blueButton;
    public Button greenButton;
    public Button redButton;
    public Button yellowButton;

    public Material blackMat;
    public Material blueMat;
    public Material greenMat;
    public Material redMat;
    public Material yellowMat;

    private LineRenderer _curLineRenderer;
    
    void Start()
    {
        blackButton.onClick.AddListener(() => { ButtonClicked(1); });
        blueButton.onClick.AddListener(() => { ButtonClicked(2); });
        greenButton.onClick.AddListener(() => { ButtonClicked(3); });
        redButton.onClick.AddListener(() => { ButtonClicked(4); });
        yellowButton.onClick.AddListener(() => { ButtonClicked(5); });
        _curLineRenderer = brush.GetComponent<LineRenderer>();
    }
    void Update()
    {
        
    }

    /// <summary>
    /// Codes follow the order the listeners are added in Start, 1 for black through 5 for yellow;
    /// any other value only logs a message and leaves the material unchanged.
    /// </summary>
    void ButtonClicked(int i)
    {
        switch (i)
        {
            case 1:
                _curLineRenderer.material = blackMat;
                break;
            case 2:
                _curLineRenderer.material = blueMat;
                break;
            case 3:
                _curLineRenderer.material = greenMat;
                break;
            case 4:
                _curLineRenderer.material = redMat;
                break;
            case 5:
                _curLineRenderer.material = yellowMat;
                break;
            default:
                Debug.Log("Unexpected behavior");
                break;
        }
    }
}
