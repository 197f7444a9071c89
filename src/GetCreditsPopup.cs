/*
 * A popup subclass whose TitleToShow setter swaps its title text between two localized strings
 * fetched through Idioma.Get, picked by the Title enum.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Security.Cryptography;
using UnityEngine.UI;

public class GetCreditsPopup : Popup
{
    private const string PF_CREDITS = "credito";
    [SerializeField] private UnityEngine.UI.Text titleText;
    [SerializeField] private MessagePopup messagePopup;
    [SerializeField] private DatabaseHandler databaseHandler;
    int valuePurchased;

    public enum Title
    {
        GetCredits,
        InsufficientCredits
    }

    public Title TitleToShow
    {
        set
        {
            // Write-only: each enum value maps to one localization key; any other value leaves the
            // current title unchanged.
            switch (value)
            {
                case Title.GetCredits:
                    titleText.text = Idioma.Get("GetCredits");
                    break;
                case Title.InsufficientCredits:
                    titleText.text = Idioma.Get("InsufCredits");
                    break;
            }                
        }
    }
}
