/*
 * Turns mouse input over the canvas into strokes and records the figures used to price a painting.
 * Each frame, Update checks that the pointer is inside the canvas. A press clones the brush into a
 * new LineRenderer under the strokes object, holding adds points as the pointer moves, and
 * releasing or leaving the canvas ends the stroke. The stroke count, distinct colour count and
 * frames spent drawing are read by FinishButton and cleared by ResetHeuristics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DrawScript : MonoBehaviour
{
    public Camera mainCamera;
    public GameObject brush;
    public GameObject strokes;
    public GameObject canvas;
    public int numStrokes;
    public int numColors;
    public int timeSpent;
    public float startTime;
    public float endTime;
    List<Color> colorList = new List<Color>();
    private bool isDrawing;
    private float canvasXOffset;
    private float canvasYOffset;
    private int orderNumber;
    private LineRenderer curLineRenderer;
    private Vector2 lastPos;

    // Start is called before the first frame update
    void Start()
    {
        // The bounds checked in InsideX and InsideY are centred on this parent's local position.
        canvasXOffset = canvas.transform.parent.localPosition.x;
        canvasYOffset = canvas.transform.parent.localPosition.y;
        
    }

    public void ResetHeuristics()
    {
        numStrokes = 0;
        numColors = 0;
        timeSpent = 0;
        startTime = 0;
        endTime = 0;
        colorList = new List<Color>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isDrawing)
        {
            // Counts frames, not seconds, so the value depends on frame rate; GameManager scales
            // it by 0.02 when pricing.
            timeSpent++;
        }
        if(InsideCanvas())
        {
            Draw();
        }
        else
        {
            // Leaving the canvas ends the stroke, and coming back with the button still held does
            // not resume it, because Draw needs a fresh press to set isDrawing again.
            isDrawing = false;
        }
    }

    void Draw()
    {
        if(Input.GetMouseButtonDown(0))
        {
            isDrawing = true;
            numStrokes++;
            CreateBrush();
        }else if (Input.GetMouseButton(0) && isDrawing)
        {
            Vector2 tempMousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);

            if (tempMousePos != lastPos)
            {
                AddPoint(tempMousePos);
                lastPos = tempMousePos;
            }
        }
        else
        {
            isDrawing = false;
            curLineRenderer = null;
        }
    }

    void CreateBrush()
    {
        GameObject brushInstance = Instantiate(brush);
        brushInstance.transform.parent = strokes.transform;
        curLineRenderer = brushInstance.GetComponent<LineRenderer>();
        // A colour is counted only the first time it appears, so five strokes in two colours give
        // numColors 2.
        Color brushColor = curLineRenderer.material.color;
        if (!colorList.Contains(brushColor))
        {
            colorList.Add(brushColor);
            numColors++;
        }
        // Each new stroke gets a higher sorting order, so later strokes render above earlier ones.
        curLineRenderer.sortingOrder = orderNumber;
        orderNumber++;
        brushInstance.SetActive(true);
        
        Vector2 mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        curLineRenderer.SetPosition(0, mousePos);
        curLineRenderer.SetPosition(1, mousePos);
    }

    void AddPoint(Vector2 pointPos)
    {
        curLineRenderer.positionCount++;
        int positionIndex = curLineRenderer.positionCount - 1;
        curLineRenderer.SetPosition(positionIndex, pointPos);
    }

    bool InsideCanvas()
    {
        Vector2 mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        if (InsideX(mousePos) && InsideY(mousePos))
        {
            return true;
        }
        return false;
    }
    bool InsideX(Vector2 mp)
    {
        float maxX = canvas.transform.localScale.x / 2;
        float minX = (canvas.transform.localScale.x / 2) *-1;
        maxX += canvasXOffset;
        minX += canvasXOffset;
        maxX -= .25f;
        minX += .25f;
        if (mp.x > minX && mp.x < maxX)
        {
            return true;
        }
        return false;
    }
    bool InsideY(Vector2 mp)
    {
        float maxY = canvas.transform.localScale.y / 2;
        float minY = (canvas.transform.localScale.y / 2) *-1;
        maxY += canvasYOffset;
        minY += canvasYOffset;
        maxY -= .25f;
        minY += .25f;
        if (mp.y > minY && mp.y < maxY)
        {
            return true;
        }
        return false;
    }
}
