/*
 * Runs the economy and calendar of a session. While playing, Update advances the month timer, and
 * every secondsBetweenEvents it rolls for a sale of the best-scoring unsold art and for a theft
 * attempt against a random one. At each month boundary it charges rent and raises it, ending the
 * game on a second consecutive missed payment; a win is shown once, when month 12 is reached.
 * Events go to the UiManager, and AddArt moves the finished EncryptingArt into the arts list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static System.Random rnd = new System.Random();

    public bool playing;

    public float secondsInMonth;

    public float currentTimeOfMonth = 0f;

    private float lastTime = 0f;

    public int currentMonth = 0;

    public float secondsBetweenEvents;

    public float rentAmountIncrease;

    public float money;

    public float rentAmount;

    public int missedConsecutiveRents;

    [Range(0.0f, 1.0f)]
    public float saleProbability;

    [Range(0.0f, 1.0f)]
    public float theftProbability;

    [Range(0.0f, 100.0f)]
    public float maximumHackPower;

    public List<Art> arts = new List<Art>();

    public Art EncryptingArt;

    public UiManager uiManager;

    private string[] rentMessages = new[]
    {
        "Gimme moar $ per month nerd lmaoooooooo",
        "lol I increased ur rent get rekt nerd",
    };

    private string[] nftMessagesBad = new[]
    {
        "I am bad and I stole ur art and made it an nft get rekt nerd lmaooooo",
        "lol i'm making easy nft money off of ur art >:)",
    };

    private string[] nftMessagesFan = new[]
    {
        "I saw that someone sold your art as an nft. thought you should know",
        "yo someone totally stole your art and made it into an nft",
    };

    private EndGame endGame;

    private bool won = false;

    // Start is called before the first frame update
    void Start()
    {
        playing = true;
        lastTime = 0f;
        arts = new List<Art>();
        endGame = GameObject.Find("EndGameCanvas").GetComponent<EndGame>();
    }

    /// <summary>
    /// Picks the art with the highest sum of strokes, colours and frames spent. Ties keep the
    /// earlier art, and if every score is 0 the first art is returned; the caller only passes a
    /// non-empty list.
    /// </summary>
    Art getArtToSell(List<Art> unsoldArtList)
    {
        float maxScore = 0;
        Art maxArt = unsoldArtList[0];
        foreach (var unsoldArt in unsoldArtList)
        {
            float heur = unsoldArt.NumStrokes + unsoldArt.NumColors + unsoldArt.TimeSpent;
            Debug.Log(heur);
            if (heur > maxScore)
            {
                maxScore = heur;
                maxArt = unsoldArt;
            }
        }
        return maxArt;
    }

    float getSaleAmount(Art artToSell)
    {
        int numStrokes = artToSell.NumStrokes;
        int numColors = artToSell.NumColors;
        // TimeSpent is a frame count, so scaled by 0.02 a value of 10000 frames reaches the top
        // tier's 200.
        float timeSpent = artToSell.TimeSpent * 0.02f;
        Debug.Log("colors");
        Debug.Log(numColors);
        // Any one criterion is enough for a tier. Five colours, eight strokes or 200 scaled time
        // give 80 to 150; otherwise three colours, five strokes or 50 give 50 to 80, and
        // everything else gives 10 to 50.
        if (numColors >= 5 || numStrokes >= 8 || timeSpent >= 200.0f)
        {
            return UnityEngine.Random.Range(80.0f, 150.0f);
        }
        if (numColors >= 3 || numStrokes >= 5 || timeSpent >= 50.0f)
        {
            return UnityEngine.Random.Range(50.0f, 80.0f);
        }
        return UnityEngine.Random.Range(10.0f, 50.0f);
    }
    // Update is called once per frame
    void Update()
    {
        if (currentMonth == 12 && !won)
        {
            this.endGame.WinGame();
            won = true;
        }

        // The month ends on the first frame whose timer lies within 0.1 after a multiple of
        // secondsInMonth, for example 30.05 with 30-second months. lastTime is 0 only before the
        // first event pass, which holds the rollover off until then.
        if (currentTimeOfMonth > 1f && Mathf.Abs(currentTimeOfMonth % secondsInMonth) <= .1f && lastTime != 0f)
        {
            currentTimeOfMonth = 0f;
            currentMonth += 1;
            // Setting lastTime to 0.1 rather than 0 keeps the rollover enabled and starts the next
            // event interval from 0.1.
            lastTime = 0.1f;
            // One missed rent only warns. Missing again while the count is above 0 loses the game,
            // and any paid month resets the count.
            if (money < rentAmount && missedConsecutiveRents > 0)
            {
                playing = false;
                this.endGame.LoseGame();
            }
            else if (money < rentAmount)
            {
                missedConsecutiveRents += 1;
                uiManager.AddEvent(new Event(null, EventType.RentMissed, "Landlord", "Yo dude u missed ur rent payment don't do that again >:-C"));
            }
            else
            {
                missedConsecutiveRents = 0;
            }

            // Rent is deducted even when money is short, so money can go negative. The increase
            // applies from the next month and is shown formatted as currency.
            money -= rentAmount;
            var idx = rnd.Next(this.rentMessages.Length);
            rentAmount += this.rentAmountIncrease;
            uiManager.AddEvent(new Event(null, EventType.RentIncrease, "Landlord", rentMessages[idx] + " - (it's now " + rentAmount.ToString("C") + "/mo)"));
        }
        
        if (playing)
        {
            currentTimeOfMonth += Time.deltaTime;

            if (currentTimeOfMonth - lastTime >= secondsBetweenEvents)
            {
                Debug.Log("Running events!");
                if (UnityEngine.Random.Range(0.0f, 1.0f) <= saleProbability)
                {
                    Debug.Log("Sale happened!");
                    // The sale and theft rolls are independent, and the theft list is rebuilt
                    // afterwards, so an art sold in this pass can't also be stolen.
                    List<Art> unsoldArts = arts.FindAll(a => !a.Sold && !a.Stolen);
                    if (unsoldArts.Count > 0)
                    {
                        Art artToSell = getArtToSell(unsoldArts);
                        float profits = getSaleAmount(artToSell);
                        artToSell.Sold = true;
                        money += profits;
                        uiManager.AddEvent(new Event(artToSell, EventType.Sell, "Gary McArtman", "Lul I bought ur art for " + profits.ToString("C")));
                    }
                }

                if (UnityEngine.Random.Range(0.0f, 1.0f) <= theftProbability)
                {
                    Debug.Log("Theft happened! :(");
                    List<Art> unstolenArts = arts.FindAll(a => !a.Sold && !a.Stolen);
                    if (unstolenArts.Count > 0)
                    {
                        int stolenIndex = UnityEngine.Random.Range(0, unstolenArts.Count);
                        Art stolenArt = unstolenArts[stolenIndex];
                        float hackingPower = UnityEngine.Random.Range(0, maximumHackPower);
                        // Theft succeeds when a roll between 0 and maximumHackPower reaches the
                        // art's CryptoStrength. With a maximum of 100, strength 40 is stolen about
                        // 60% of the time, and art at strength 0 always is.
                        if (stolenArt.CryptoStrength <= hackingPower) // if it can be stolen (computer stronger than encryption)
                        {
                            stolenArt.Stolen = true;
                            if (rnd.Next(2) == 0)
                            {
                                var idx = rnd.Next(this.nftMessagesBad.Length);
                                uiManager.AddEvent(new Event(stolenArt, EventType.Steal, "Barry McNFTguy", this.nftMessagesBad[idx]));
                            }
                            else
                            {
                                var idx = rnd.Next(this.nftMessagesFan.Length);
                                uiManager.AddEvent(new Event(stolenArt, EventType.Steal, "Concerned Fan", this.nftMessagesFan[idx]));
                            }
                        }
                    }
                }
                lastTime = currentTimeOfMonth;
            }
        }
    }
    public void AddArt()
    {
        // MiniGameManager sets EncryptingArt's CryptoStrength just before calling this, and the
        // field is cleared once the art is listed.
        arts.Add(EncryptingArt);
        uiManager.AddEvent(new Event(EncryptingArt, EventType.ArtAdded, "Art Man", "Hey we just put ur cool art up 4 sale nice"));
        EncryptingArt = null;
    }
}
