using UnityEngine;
using UnityEngine.UI;

namespace Copa2002H
{
    /// <summary>Caixa de mensagem: mostra um texto e some depois de alguns segundos ou no botao fechar.</summary>
    public class genericMsg : MonoBehaviour
    {
        public Text txtMsg;
        public float tempo = 5f;

        public void showMsg(string msg)
        {
            txtMsg.text = msg;
            gameObject.SetActive(true);
            CancelInvoke("fechar");
            Invoke("fechar", tempo);
        }

        public void fechar()
        {
            gameObject.SetActive(false);
        }
    }
}
