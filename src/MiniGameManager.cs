/*
 * Runs the card-matching minigame that encrypts a new painting. When the encryption canvas is
 * enabled, Update creates eight cards once and deals them four pairs of faces. Card clicks feed
 * AddVisibleFace and CheckMatch, which keeps matched pairs up and turns mismatches back after a
 * second. Four matches end the round: the cards are reset and hidden and the event canvas returns.
 * GameManager's EncryptingArt then gets a random strength from 0 to 100 and is listed, and the
 * deal is made ready for the next opening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameManager : MonoBehaviour
{
    public GameObject card;
    private Canvas encryptCanvas;
    private Canvas eventCanvas;
    public static System.Random rnd = new System.Random();
    private List<int> faceIndexes = new List<int>() { 0, 1, 2, 3, 0, 1, 2, 3 };
    public int shuffleNum;
    private List<Card> visibleCards = new List<Card>();

    private int matchCount = 0;

    private bool instantiated = false;

    private bool shuffled = false;

    private GameManager gameManager;

    private GameObject drawObject;

    private AudioSource sfx;

    private List<GameObject> cardList = new List<GameObject>();

    void Update()
    {
        // Cards are created only on the first opening. Later openings only reshuffle, once
        // shuffled has been cleared at the end of a round.
        if (encryptCanvas.enabled && !instantiated)
        {
            InstantiateCards();
            ShuffleFaces();
        }else if (encryptCanvas.enabled && !shuffled)
        {
            ShuffleFaces();
        }
    }

    void InstantiateCards()
    {
        instantiated = true;
        int length = faceIndexes.Count;
        float row = 2.3f;
        float x = -6.2f;
        for(int cardIndex = 0; cardIndex < length; cardIndex++)
        {
            var tempObj = Instantiate(card, new Vector3(x, row, 0f), Quaternion.identity);
            tempObj.SetActive(true);
            cardList.Add(tempObj);
            tempObj.transform.parent = encryptCanvas.transform;
            x += 4f;
            // After index 3 (half of 8, minus 1) the second row starts, giving two rows of four at
            // x -6.2, -2.2, 1.8 and 5.8.
            if (cardIndex == (length / 2) - 1)
            {
                row = -2.3f;
                x = -6.2f;
            }
        }
    }

    void ShuffleFaces()
    {
        shuffled = true;
        drawObject.SetActive(false);
        foreach (var cardButton in cardList)
        {
            cardButton.SetActive(true);
            // Each card draws a random remaining entry, and one occurrence of that value is
            // removed. Every face is therefore dealt exactly twice and the list ends empty, which
            // is why the win branch refills it.
            shuffleNum = rnd.Next(0, faceIndexes.Count);
            cardButton.GetComponent<Card>().faceIndex = faceIndexes[shuffleNum];
            faceIndexes.Remove(faceIndexes[shuffleNum]);
        }
    }

    public bool TwoCardsUp()
    {
        if (visibleCards.Count == 2)
        {
            return true;
        }

        return false;
    }

    public void AddVisibleFace(Card card)
    {
        if (visibleCards.Count < 2)
        {
            visibleCards.Add(card);
        }
    }

    public void RemoveVisibleFace(Card card)
    {
        visibleCards.Remove(card);
    }

    public void CheckMatch()
    {
        if (visibleCards.Count >= 2)
        {
            var firstFace = visibleCards[0].faceIndex;
            var secondFace = visibleCards[1].faceIndex;
            
            
            if (firstFace == secondFace)
            {
                sfx.Play();
                foreach (var card in visibleCards)
                {
                    card.matched = true;
                }

                matchCount += 1;
                
                // Clearing the pair lets TwoCardsUp return false, so the next card can be turned.
                visibleCards.Remove(visibleCards[1]);
                visibleCards.Remove(visibleCards[0]);
            }
            else
            {
                // The pair stays visible during the delay, and since two cards are still up, no
                // other card can be turned until WaitToFlip clears the list.
                StartCoroutine(WaitToFlip());
            }
        }

        if (matchCount == 4)
        {
            Debug.Log("Wow you won!");
            faceIndexes = new List<int>() { 0, 1, 2, 3, 0, 1, 2, 3 };
            shuffled = false;
            foreach (var cardButton in cardList)
            {
                var cardScript = cardButton.GetComponent<Card>();
                cardButton.GetComponent<SpriteRenderer>().sprite = cardScript.back;
                cardScript.matched = false;
                RemoveVisibleFace(cardScript);
                cardButton.SetActive(false);
                encryptCanvas.enabled = false;
                eventCanvas.enabled = true;
            }

            // The finished round sets the waiting art's strength at random between 0 and 100
            // before GameManager lists it.
            gameManager.EncryptingArt.CryptoStrength = Random.Range(0f, 100f);
            gameManager.AddArt();
            drawObject.SetActive(true);
            matchCount = 0;
            
        }
    }
    void Awake()
    {
        encryptCanvas = GameObject.Find("EncryptionCanvas").GetComponent<Canvas>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        eventCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        drawObject = GameObject.Find("Draw");
        sfx = GetComponent<AudioSource>();
    }

    IEnumerator WaitToFlip()
    {
        Debug.Log("Before");
        yield return new WaitForSeconds(1f);
        foreach (var card in visibleCards)
        {
            card.gameObject.GetComponent<SpriteRenderer>().sprite = card.back;
        }

        visibleCards.Remove(visibleCards[1]);
        visibleCards.Remove(visibleCards[0]);
    }
    
}
