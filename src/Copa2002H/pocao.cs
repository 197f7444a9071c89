using UnityEngine;

namespace Copa2002H
{
    /// <summary>
    /// Garrafa (pocao) de um bonus: cada casa de bonus que a roleta para enche um nivel; cheia, abre o
    /// bonus. O nivel fica em PlayerPrefs na chave BottleBonus (o jogo acrescenta o seu nome a ela).
    /// O ultimo nivel so e liberado quando a maquina esta abaixo do seu alvo de pagamento (Rtp).
    /// </summary>
    public class pocao : MonoBehaviour
    {
        public string BottleBonus = "bottle";
        public int capacidade = 5;
        public GameObject[] niveis;
        public int estado;

        public void refreshBottle()
        {
            estado = PlayerPrefs.GetInt(BottleBonus, 0);
            for (int i = 0; i < niveis.Length; i++)
            {
                niveis[i].SetActive(i < estado);
            }
        }

        public bool canFill()
        {
            refreshBottle();
            return estado + 1 < capacidade || Rtp.PrecisaPagar();
        }

        /// <summary>Enche um nivel; devolve true quando a garrafa fica cheia.</summary>
        public bool incBottleState()
        {
            refreshBottle();
            if (estado < capacidade)
            {
                estado++;
            }
            PlayerPrefs.SetInt(BottleBonus, estado);
            PlayerPrefs.Save();
            refreshBottle();
            return estado >= capacidade;
        }

        public void resetBottle()
        {
            PlayerPrefs.SetInt(BottleBonus, 0);
            PlayerPrefs.Save();
            refreshBottle();
        }
    }
}
