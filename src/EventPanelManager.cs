/*
 * Fills one event panel from an Event. It shows the related art's sprite, or for rent events it
 * hides the image and widens the text to 480 to use that space.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EventPanelManager : MonoBehaviour
{
    public TMP_Text senderText;
    public TMP_Text textText;
    public Image image;

    public void InitPanel(Event e)
    {
        senderText.text = e.Name;
        textText.text = e.Message;
        if (e.EventType == EventType.RentMissed || e.EventType == EventType.RentIncrease)
        {
            image.color = new Color(0, 0, 0, 0);
            var s = textText.GetComponent<RectTransform>().sizeDelta;
            textText.GetComponent<RectTransform>().sizeDelta = new Vector2(480, s.y);
        }
        else
        {
            image.sprite = e.TargetArt.Texture;
        }
    }
}
