/*
 * Plays the SoundButton's hover sound when the pointer enters this button, but only while the
 * button is interactable; both components must sit on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class passInButton : MonoBehaviour, IPointerEnterHandler
{
    private Button button;
    private SoundButton soundButton;
    // Start is called before the first frame update
    void Start()
    {
        soundButton = GetComponent<SoundButton>();
        button = GetComponent<Button>();
    }

    void Update()
    {
       
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(button.IsInteractable())
            soundButton.StartPass();
    }

    
}
