using UnityEngine;

namespace Copa2002H
{
    /// <summary>
    /// Particulas da tela: um item ao acaso voando durante o giro e a particula da garrafa que enche
    /// (0 jackpot, 1 caldeirao, 2 penalti, 3 rodada gratis).
    /// </summary>
    public class ParticleCTL : MonoBehaviour
    {
        public GameObject[] itens;
        public GameObject[] particulas;
        public float duracao = 1.5f;

        public void showRandomItem()
        {
            if (itens.Length == 0) return;
            Mostra(itens[Random.Range(0, itens.Length)]);
        }

        public void showParticle(int garrafa)
        {
            if (garrafa < 0 || garrafa >= particulas.Length) return;
            Mostra(particulas[garrafa]);
        }

        void Mostra(GameObject go)
        {
            go.SetActive(true);
            StartCoroutine(Esconde(go));
        }

        System.Collections.IEnumerator Esconde(GameObject go)
        {
            yield return new WaitForSeconds(duracao);
            go.SetActive(false);
        }
    }
}
