using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jaltalor
{
    /// <summary>
    /// Um rolo: a ordem dos simbolos (symbOrder), as casas visiveis (RayCasters, [0] embaixo) e o giro.
    /// Na posicao p a casa k mostra symbOrder[(p + k) % n], como o sorteio da SlotController le.
    /// </summary>
    public class SlotGroupBehavior : MonoBehaviour
    {
        public List<int> symbOrder = new List<int>();
        public RayCaster[] RayCasters;
        public int reelID;
        /// <summary>Giro em andamento (passo de troca dos simbolos, em segundos).</summary>
        public float passoGiro = 0.1f;

        internal List<Triple> triples = new List<Triple>();
        private SlotIcon[] icons;
        private int currOrderPosition;

        public int CurrOrderPosition
        {
            get { return currOrderPosition; }
        }

        public void Initialize(SlotIcon[] slotIcons, int tilesCount, GameObject tilePrefab)
        {
            icons = slotIcons;
            for (int i = 0; i < RayCasters.Length; i++)
                RayCasters[i].Spos = RayCasters.Length - 1 - i;
            triples = new List<Triple>();
            int n = symbOrder.Count;
            for (int p = 0; p < n; p++)
                triples.Add(new Triple(new int[] { symbOrder[p], symbOrder[(p + 1) % n], symbOrder[(p + 2) % n] }, p));
            Mostra(currOrderPosition);
        }

        /// <summary>Troca os sprites dos icones (o bonus troca pelos do simbolo sorteado).</summary>
        public void TrocaSimbolos(SlotIcon[] novos)
        {
            icons = novos;
            Mostra(currOrderPosition);
        }

        internal Sprite IconSprite(int id)
        {
            if (icons == null || id < 0 || id >= icons.Length || icons[id] == null)
                return null;
            return icons[id].iconSprite;
        }

        void Mostra(int pos)
        {
            int n = symbOrder.Count;
            if (n == 0) return;
            currOrderPosition = (int)Mathf.Repeat(pos, n);
            for (int k = 0; k < RayCasters.Length; k++)
                RayCasters[k].ID = symbOrder[(currOrderPosition + k) % n];
        }

        /// <summary>
        /// Gira o rolo ate a posicao nextOrderPosition: entrada, giro principal (tempo mais ou menos
        /// randomize) e saida; depois chama rotCallBack.
        /// </summary>
        public void Begin(EaseAnim mainRotType, EaseAnim inRotType, EaseAnim outRotType, float mainRotTime, float mainRotTimeRandomize,
            float inRotTime, float outRotTime, float inRotAngle, float outRotAngle, int nextOrderPosition, Action rotCallBack)
        {
            float tempo = inRotTime + mainRotTime * (1f + UnityEngine.Random.Range(-mainRotTimeRandomize, mainRotTimeRandomize)) + outRotTime;
            StartCoroutine(Gira(Mathf.Max(0f, tempo), nextOrderPosition, rotCallBack));
        }

        IEnumerator Gira(float tempo, int destino, Action fim)
        {
            float t = 0f;
            int pos = currOrderPosition;
            while (t < tempo)
            {
                pos++;
                Mostra(pos);
                yield return new WaitForSeconds(passoGiro);
                t += passoGiro;
            }
            Mostra(destino);
            if (fim != null) fim();
        }

        /// <summary>Frequencia de cada icone neste rolo (0 a 1), na ordem dos icones.</summary>
        public IEnumerable<float> GetSlotProperties(SlotIcon[] slotIcons)
        {
            int n = symbOrder.Count;
            for (int i = 0; i < slotIcons.Length; i++)
            {
                int c = 0;
                foreach (int s in symbOrder)
                    if (s == i) c++;
                yield return n == 0 ? 0f : (float)c / n;
            }
        }
    }
}
