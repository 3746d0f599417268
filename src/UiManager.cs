/*
 * Each frame, shows the GameManager's money and in-game date. AddEvent adds a coloured event card
 * to a scroll view and pushes the earlier cards down. EventType selects the card colour.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public enum EventType
{
    Sell, Steal, RentIncrease, RentMissed, ArtAdded,
}

public class UiManager : MonoBehaviour
{
    // For updating info text 
    private GameManager _gameManager;
    public TMP_Text moneyText;
    public TMP_Text dateText;

    // For making event cards
    public GameObject scrollViewContent;

    public List<GameObject> eventPanels;
    public GameObject eventPanelPrefab;
    public Color artSoldColor;
    public Color artStolenColor;
    public Color rentIncreaseColor;
    public Color rentMissedColor;
    public Color addedArtColor;

    void Start()
    {
        _gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // Update Canvas Text
        moneyText.text = "$" + _gameManager.money.ToString("F2");

        // Make day fraction a percentage and turn that into the day of the month
        dateText.text = (_gameManager.currentMonth % 12 + 1).ToString() + "/" +
                        (1 + (_gameManager.currentTimeOfMonth / _gameManager.secondsInMonth * 30)).ToString("00") +
                        (_gameManager.currentMonth >= 12
                            ? "/" + (_gameManager.currentMonth / 12 + 1).ToString()
                            : "");
    }

    public void AddEvent(Event e)
    {
        GameObject eventPanel = Instantiate(eventPanelPrefab, scrollViewContent.transform);
        RectTransform rectTransform = eventPanel.GetComponent<RectTransform>();
        // Anchoring and pivoting at the top centre makes localPosition measure from the top edge,
        // which the 205-unit downward shift relies on.
        rectTransform.anchorMax = new Vector2(0.5f, 1f);
        rectTransform.anchorMin = new Vector2(0.5f, 1f);
        rectTransform.pivot = new Vector2(0.5f, 1f);
        eventPanel.GetComponent<EventPanelManager>().InitPanel(e);

        Image image = eventPanel.GetComponent<Image>();

        // An EventType with no matching case keeps the prefab's colour.
        switch (e.EventType)
        {
            case EventType.Sell:
                image.color = artSoldColor;
                break;
            case EventType.Steal:
                image.color = artStolenColor;
                break;
            case EventType.RentIncrease:
                image.color = rentIncreaseColor;
                break;
            case EventType.RentMissed:
                image.color = rentMissedColor;
                break;
            case EventType.ArtAdded:
                image.color = addedArtColor;
                break;
        }

        // Shift box positions down
        for (int i = 0; i < eventPanels.Count; i++)
        {
            RectTransform panelRectTransform = eventPanels[i].GetComponent<RectTransform>();
            Vector3 currPos = panelRectTransform.localPosition;
            currPos = new Vector3(currPos.x, currPos.y - 205, 0);
            panelRectTransform.localPosition = currPos;
        }

        eventPanels.Add(eventPanel);
    }
}
