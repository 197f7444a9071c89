/*
 * Guards two admin actions with a password. showLogin stores the action (1 for settings, 2 for a
 * system data reset), sets the prompt title and slides the login frame in. validarSenha compares
 * the typed text with the configuration password in PlayerPrefs: action 1 stops the blocker and
 * opens settings, action 2 wipes PlayerPrefs, keeping credit and code, and reloads the main scene,
 * and a wrong password shows an error.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class Security : MonoBehaviour
{
    public Text txtId;
    public SubmitInputField senha;
    public GameObject loginFrame, fade, erro_alerta;
    public Text erro, titulo;
    private string password;
    const string configPassKey = "ConfigurationPassword";
    int action;
    
    public void showLogin(int a)
    {
        action = a;
        if (action == 1) //configurações
            titulo.text = "DIGITE SUA SENHA DE PARAMETROS PARA ALTERAR CONFIGURAÇÕES";
        else if (action == 2) //zerar dados sistema
            titulo.text = "DIGITE SUA SENHA DE PARAMETROS PARA ZERAR DADOS DOS SITEMA";

        StartCoroutine(FadeIn(loginFrame, 1f));
    }

    public void hideLogin()
    {
        StartCoroutine(FadeOut(loginFrame, 1f));
    }

    public void validarSenha()
    {
        // With no stored key, a built-in default password applies.
        if (senha.text.ToString().Equals(PlayerPrefs.GetString(configPassKey, "aaa")))
        {
            if (action == 1)
            {
                this.erro_alerta.SetActive(false);
                SystemBlocker.Stop();
                SystemBlocker.OpenSettings();
            }
            else if(action == 2)
            {
                this.erro_alerta.SetActive(false);
                int curCred;
                string curCode;

                // Credit and code are captured before DeleteAll and handed back to AposReset
                // afterwards so they survive the wipe; SendZeros is set after DeleteAll so it is
                // not erased.
                GlobalDatabase.Instance.PrepararReset(out curCred, out curCode);
                PlayerPrefs.DeleteAll();

                PlayerPrefs.SetInt("SendZeros", 1);
                GlobalDatabase.Instance.AposReset(curCred, curCode);


                SceneUtils.LoadMainScene();
            }
        }
        else
        {
            erro.text = "SENHA INVÁLIDA!";
            erro_alerta.SetActive(true);
        }
    }

    void OnEnable()
    {
        txtId.text = "ID: " + GlobalDatabase.Instance.DeviceID;
    }
    void Start()
    {
        // An exception from the device ID lookup is swallowed here so hideLogin still runs.
        try
        {
            txtId.text = "ID: " + GlobalDatabase.Instance.DeviceID;
        }
        catch
        {

        }

        hideLogin();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The tween always lasts 1 second whatever time is; the coroutine ends after one frame.
    /// </summary>
    IEnumerator FadeIn(GameObject obj, float time)
    {
        fade.SetActive(true);
        obj.SetActive(true);
        iTween.MoveTo(obj, new Vector3(0, -0.1f, 0), 1);
        yield return null;
    }

    IEnumerator FadeOut(GameObject obj, float time)
    {
        // The overlay is turned off at once while the frame is still moving down to y -6.2.
        iTween.MoveTo(obj, new Vector3(0, -6.2f, 0), 1);
        
        
        fade.SetActive(false);
        yield return null;
    }
}
