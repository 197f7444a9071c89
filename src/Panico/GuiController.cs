/*
 * Opens popup windows as copies of their prefabs, parented under popupsParent or this object, and
 * keeps them in a list. Lookups drop destroyed windows first, since a closing window destroys its
 * own object. A single message panel is shared: a new message first runs the previous message's
 * pending callback, then sets its own close timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Panico
{
    /// <summary>
    /// Janelas e mensagens do Panico: abre as janelas (copias dos prefabs), acha uma janela aberta pela
    /// descricao e mostra mensagens por um tempo.
    /// </summary>
    public class GuiController : MonoBehaviour
    {
        /// <summary>
        /// Set by each instance in Awake with no duplicate check, so the last one awakened wins.
        /// </summary>
        public static GuiController Instance { get; private set; }

        public Transform popupsParent;
        public GameObject painelMensagem;
        public Text txtMensagem;
        /// <summary>Aposta de linha da rodada (as janelas de premio mostram por ela).</summary>
        public int betMult = 1;

        /// <summary>
        /// Destroyed windows compare equal to null under Unity's overloaded ==, which is how
        /// RemoveAll prunes them.
        /// </summary>
        private List<PopUpsController> abertas = new List<PopUpsController>();
        private Action aoFecharMensagem;

        void Awake()
        {
            Instance = this;
        }

        public PopUpsController ShowPopUp(PopUpsController prefab)
        {
            if (prefab == null) return null;
            PopUpsController p = Instantiate(prefab, popupsParent != null ? popupsParent : transform);
            p.description = prefab.description;
            p.gameObject.SetActive(true);
            p.RefreshWindow();
            abertas.Add(p);
            return p;
        }

        /// <summary>A janela aberta com esta descricao, ou null.</summary>
        public PopUpsController GetPopUpWindowByDescription(string desc)
        {
            // If two open windows share a description, the first one opened is returned.
            abertas.RemoveAll(p => p == null);
            foreach (PopUpsController p in abertas)
                if (p.description == desc)
                    return p;
            return null;
        }

        /// <summary>Nenhuma janela aberta (as fechadas ja foram destruidas).</summary>
        public bool HasNoPopUp
        {
            get
            {
                abertas.RemoveAll(p => p == null);
                return abertas.Count == 0;
            }
        }

        public void ShowMessage(string caption, string message, float showTime)
        {
            ShowMessage(caption, message, showTime, null);
        }

        public void ShowMessage(string caption, string message, float showTime, Action completeCallBack)
        {
            // Replacing a message counts as closing the old one, so its timer is cancelled and its
            // callback runs now rather than being lost.
            CancelInvoke("FechaMensagem");
            if (aoFecharMensagem != null)
            {
                // The field is cleared before the call, so a callback that opens a new message
                // cannot run twice.
                Action anterior = aoFecharMensagem;
                aoFecharMensagem = null;
                anterior();
            }
            if (txtMensagem != null)
                txtMensagem.text = string.IsNullOrEmpty(caption) ? message : caption + "\n" + message;
            if (painelMensagem != null)
                painelMensagem.SetActive(true);
            aoFecharMensagem = completeCallBack;
            Invoke("FechaMensagem", showTime);
        }

        void FechaMensagem()
        {
            if (painelMensagem != null)
                painelMensagem.SetActive(false);
            // Taken out before the call so a callback that shows another message keeps that
            // message's callback.
            Action a = aoFecharMensagem;
            aoFecharMensagem = null;
            if (a != null) a();
        }
    }
}
