/*
 * Plays the attached AudioSource once on every left mouse press, wherever the click lands.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ClickSound : MonoBehaviour
{
    private AudioSource sfx;

    void Start()
    {
        
    }

    private void Awake() {
        sfx = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            sfx.Play();
        }
        
    }
}
