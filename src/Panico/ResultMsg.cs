using System;
using UnityEngine;
using UnityEngine.UI;

namespace Panico
{
    /// <summary>
    /// A mensagem do resultado de um bonus ou da dobra: mostra o total, grava o premio em
    /// SlotPlayer.WinCoinsBonus (o total vezes a aposta de linha; mult menor que 1 = o total ja em creditos)
    /// e avisa finishMsg depois de tempo segundos.
    /// </summary>
    public class ResultMsg : MonoBehaviour
    {
        public Text txtResultado;
        public float tempo = 2f;
        public event Action finishMsg;

        public void ShowMsg(int mult, int total)
        {
            int premio = mult > 0 ? total * mult : total;
            if (SlotPlayer.Instance != null)
                SlotPlayer.Instance.WinCoinsBonus = premio;
            if (txtResultado != null)
                txtResultado.text = Idioma.Get("MsgBonus") + " " + premio;
            gameObject.SetActive(true);
            Invoke("Fim", tempo);
        }

        void Fim()
        {
            if (finishMsg != null) finishMsg();
        }
    }
}
