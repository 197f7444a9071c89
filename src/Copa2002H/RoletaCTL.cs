using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Copa2002H
{
    /// <summary>
    /// A roleta de luz de 32 casas: a luz corre as casas, da algumas voltas, desacelera e para na casa
    /// que o jogo escolheu; entao avisa OnStop com a casa. doReplay repete a parada de um bonus
    /// interrompido. roulette conta as casas andadas desde o inicio.
    /// </summary>
    public class RoletaCTL : MonoBehaviour
    {
        public delegate void OnEndSpin(OnOffSimbol simbolo);
        public event OnEndSpin OnStop;

        public List<OnOffSimbol> simbolos = new List<OnOffSimbol>();
        public long roulette;
        public int voltas = 2;
        public float passoRapido = 0.03f;
        public float passoLento = 0.12f;
        public int posicaoAtual;

        public void beginSpin(int parada)
        {
            StopAllCoroutines();
            StartCoroutine(Gira(parada, voltas, passoRapido));
        }

        public void doReplay(int parada)
        {
            StopAllCoroutines();
            StartCoroutine(Gira(parada, 0, passoLento));
        }

        IEnumerator Gira(int parada, int nVoltas, float passo)
        {
            Copa.spining = true;
            int n = simbolos.Count;
            foreach (OnOffSimbol s in simbolos) s.setOff();
            int casas = nVoltas * n + ((parada - posicaoAtual) % n + n) % n;
            for (int i = 0; i < casas; i++)
            {
                simbolos[posicaoAtual].setOff();
                posicaoAtual = (posicaoAtual + 1) % n;
                roulette++;
                simbolos[posicaoAtual].setOn();
                // as ultimas oito casas andam devagar
                yield return new WaitForSeconds(casas - i <= 8 ? passoLento : passo);
            }
            posicaoAtual = parada;
            OnOffSimbol simbolo = simbolos[parada];
            simbolo.setStoped();
            Copa.spining = false;
            if (OnStop != null)
            {
                OnStop(simbolo);
            }
        }
    }
}
