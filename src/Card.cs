/*
 * One card of the matching minigame. Hovering dims an unmatched face-down card. Clicking turns it
 * face up and hands it to the MiniGameManager, which decides whether the two visible cards match
 * and turns them back if they don't.
 */
using UnityEngine;

public class Card : MonoBehaviour
{
    
    private SpriteRenderer spriteRenderer;
    public Sprite[] faces;
    public Sprite back;
    public int faceIndex;
    public bool matched;
    private MiniGameManager manager;

    private void OnMouseOver()
    {
        if (!matched)
        {
            if (spriteRenderer.sprite == back)
            {
                spriteRenderer.color = new Color(1f,1f,1f, 0.8f);
            }
        }
    }

    private void OnMouseExit()
    {
        if (!matched)
        {
            if (spriteRenderer.sprite == back)
            {
                spriteRenderer.color = new Color(1f,1f,1f, 1f);
            }
        }
    }

    public void OnMouseDown()
    {
        if (!matched)
        {
            // The TwoCardsUp check stops a third card from being turned while a pair is still
            // shown, including during the one-second delay before a mismatched pair is turned
            // back.
            if (spriteRenderer.sprite == back && !manager.TwoCardsUp())
            {
                spriteRenderer.color = new Color(1f,1f,1f, 1f);
                spriteRenderer.sprite = faces[faceIndex];
                manager.AddVisibleFace(this);
                manager.CheckMatch();
            }
        }
        
    }

    private void Awake()
    {
        manager = GameObject.Find("MiniGameManager").GetComponent<MiniGameManager>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
}
