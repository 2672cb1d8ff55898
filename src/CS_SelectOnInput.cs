/*
 * Highlights a default button when enabled. On the first non-zero horizontal or vertical axis
 * input, it makes that button the EventSystem selection; OnDisable resets the flag so this repeats
 * after each re-enable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CS_SelectOnInput : MonoBehaviour
{
    public EventSystem eventSystem;
    private bool buttonSelected;
    public GameObject selectedButton;


    private void Update()
    {
        if(Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0)
        {
            if (!buttonSelected)
            {
                eventSystem.SetSelectedGameObject(selectedButton);
                buttonSelected = true;
            }
        }
    }

    private void OnDisable()
    {
        buttonSelected = false;
    }

    private void OnEnable()
    {
        selectedButton.GetComponent<Button>().Select();
        selectedButton.GetComponent<Button>().OnSelect(null);
    }
}
