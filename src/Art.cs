/*
 * Plain data holder for one finished painting: its sprite, the drawing figures used to price it,
 * the encryption strength tested against theft, and flags for whether it was sold or stolen.
 */
using UnityEngine;

public class Art
{
    public Sprite Texture { get; }

    public int NumStrokes;

    public int NumColors;

    public int TimeSpent;

    public float CryptoStrength { get; set; }

    public bool Sold { get; set; }

    public bool Stolen { get; set; }

    public Art(Sprite texture, int numStrokes, int numColors, int timeSpent, float cryptoStrength)
    {
        Texture = texture;
        NumStrokes = numStrokes;
        NumColors = numColors;
        TimeSpent = timeSpent;
        CryptoStrength = cryptoStrength;
        Sold = false;
        Stolen = false;
    }
}
