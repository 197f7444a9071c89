/*
 * Fills a UI Text from the localization table for its key, and refreshes it when enabled and
 * whenever the language changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    #region Classes and Structures
    #endregion

    #region Public properties
    #endregion

    #region Private and protected properties
    [SerializeField]
    string key;
    
    Text text;
    #endregion

    #region Public methods
    #endregion

    #region Private and protected methods
    private void Awake() 
    {
        text = GetComponent<Text>();    
    }

    private void OnEnable() 
    {
        updateText();
        Localization.Instance.OnLanguageUpdate += onLanguageUpdate;   
    }

    private void OnDisable() 
    {
        // The check avoids unsubscribing from a Localization that has already been destroyed.
        if (Localization.Instance)
        {
            Localization.Instance.OnLanguageUpdate -= onLanguageUpdate;
        }
    }

    private void updateText() 
    {
        string result = Localization.Instance.GetText(key);
        
        // A missing translation leaves whatever text the component already shows.
        if (result != null)
        {
            text.text = result;
        }
    }

    private void onLanguageUpdate() 
    {
        updateText();        
    }
    #endregion
}
