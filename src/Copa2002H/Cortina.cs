using System;
using System.Collections;
using UnityEngine;

namespace Copa2002H
{
    /// <summary>
    /// Cortina da tela: abre para mostrar a cena e fecha antes de trocar de cena. Avisa pelos
    /// eventos EndOpen e EndClose quando termina de abrir ou de fechar.
    /// </summary>
    public class Cortina : MonoBehaviour
    {
        public event Action EndOpen;
        public event Action EndClose;

        // tempo da animacao de abrir ou fechar, em segundos
        public float duracao = 0.5f;
        public Animator animator;

        public bool aberta;
        Coroutine movendo;

        public void Abre()
        {
            Move(true);
        }

        public void Close()
        {
            Move(false);
        }

        void Move(bool abrir)
        {
            gameObject.SetActive(true);
            if (movendo != null) StopCoroutine(movendo);
            if (animator != null) animator.Play(abrir ? "abre" : "fecha");
            movendo = StartCoroutine(Anima(abrir));
        }

        IEnumerator Anima(bool abrir)
        {
            yield return new WaitForSeconds(duracao);
            movendo = null;
            aberta = abrir;
            if (abrir)
            {
                if (EndOpen != null) EndOpen();
            }
            else if (EndClose != null)
            {
                EndClose();
            }
        }
    }
}
