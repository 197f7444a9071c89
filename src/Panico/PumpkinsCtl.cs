using System;
using UnityEngine;
using UnityEngine.UI;

namespace Panico
{
    /// <summary>
    /// Uma abobora do bonus: guarda o simbolo (digito ou operador) escondido; beginOpen abre e, ao fim
    /// da abertura (tempoAbrir), mostra o simbolo e avisa onShowNumber. Selector e o destaque da escolha.
    /// </summary>
    public class PumpkinsCtl : MonoBehaviour
    {
        public GameObject Selector;
        public Text txtSimbolo;
        public Animator anim;
        public float tempoAbrir = 0.6f;
        public bool canClick;
        public bool isOpen;
        public event Action onShowNumber;

        private string simbolo = string.Empty;

        public void setupSymbol(string s)
        {
            simbolo = s;
            isOpen = false;
            if (txtSimbolo != null) txtSimbolo.text = "?";
            if (anim != null) anim.Play("Idle");
        }

        public void beginOpen()
        {
            if (isOpen) return;
            isOpen = true;
            canClick = false;
            if (anim != null) anim.Play("Open");
            Invoke("ShowNumber", tempoAbrir);
        }

        void ShowNumber()
        {
            if (txtSimbolo != null) txtSimbolo.text = simbolo;
            if (onShowNumber != null) onShowNumber();
        }
    }
}
