/*
 * Passes the InputField on this GameObject to the shared keyboard manager when the bound click
 * method runs.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class OnScreenKeyboardShower : MonoBehaviour
{
    private InputField inputField;

    void Awake()
    {
        inputField = GetComponent<InputField>();
    }

    //Bind to UI Button
    public void OnPointerClick()
    {
        OnScreenKeyboardManager.Instance.Show(inputField);
    }
}
