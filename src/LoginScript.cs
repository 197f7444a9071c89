using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Cadastro do aparelho: o operador digita o nome do dono; o ID do aparelho vem do sistema quando
/// ainda nao ha um salvo. Depois volta para a cena Start, que consulta o status no servidor.
/// </summary>
public class LoginScript : MonoBehaviour
{
    public SubmitInputField txtDono;

    public Text txtMsg;

    void Start()
    {
        txtDono.OnInputSubmit += Entrar;
    }

    void OnDestroy()
    {
        if (txtDono != null) txtDono.OnInputSubmit -= Entrar;
    }

    public void Entrar()
    {
        string dono = txtDono.text.Trim();
        if (dono.Length == 0)
        {
            txtMsg.text = Idioma.Get("TypeOwnerToContinue");
            return;
        }

        GlobalDatabase.Instance.Username = dono;
        if (string.IsNullOrEmpty(GlobalDatabase.Instance.DeviceID))
        {
            GlobalDatabase.Instance.DeviceID = SystemInfo.deviceUniqueIdentifier;
        }
        SceneManager.LoadScene("Start");
    }
}
