/*
 * Routes text submitted in a search field: a match with one of three passwords opens a
 * configuration panel, the game menu or an admin screen, and any other non-empty text opens a web
 * search in the browser. The field's submit event searches only while a session is active, Update
 * also searches on the Submit button, and the field is cleared after each search and when a
 * session ends.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class SearchUI : MonoBehaviour
{
    const string BASE_URL = "https://www.google.com/search?q=";

    [SerializeField]
    private SubmitInputField searchInputField;

    [SerializeField]
    private ConfigUI configUI;

	void Awake()
	{
		SessionManager.Instance.OnEndSession += OnSessionEnd;
		searchInputField.OnInputSubmit += SearchConditional;
	}

	private void OnSessionEnd()
	{
		Clear();
	}

	private void SearchConditional()
	{
		if (SessionManager.Instance.SessionActive)
			Search();
	}

	public void Search()
    {
        var query = searchInputField.text;
        // The third password comes from PlayerPrefs, with a built-in default when the key is
        // unset.
        string leitura = PlayerPrefs.GetString("SenhaLeitura", "leitura");

        if (query.Length == 0)
        {
            return;
        }
        if (query.Equals(SystemConfig.Instance.ConfigurationPassword))
        {
            configUI.Show();
        }
        else if (query.Equals(SystemConfig.Instance.GamesPassword))
        {
            SceneUtils.LoadGameMenu(false);
        }
		else if (query.Equals(leitura))
		{
            Debug.LogError("vdjm ");
            AdmScreen.Instance.showAdm();
        }
        else
        {
            // The query is URL-escaped so spaces and symbols stay intact in the query string.
            var url = BASE_URL + WWW.EscapeURL(query);
            Application.OpenURL(url);
        }

        Clear();
    }

    bool wasFocused = false;
    void Update()
    {
        // Checks last frame's focus, since the field can lose focus in the same frame the Submit
        // button is pressed.
        if (Input.GetButtonDown("Submit") && (wasFocused))
        {
            Search();
        }

        wasFocused = searchInputField.isFocused;
    }

    void Clear()
    {
        searchInputField.text = string.Empty;
    }
}
