using System.Collections.Generic;

namespace Jaltalor
{
    /// <summary>
    /// Conta todas as combinacoes de posicoes dos rolos, como um odometro: combo[i] e a posicao do
    /// rolo i; NextCombo avanca e devolve false depois da ultima.
    /// </summary>
    public class ComboCounterT
    {
        public List<int> combo;
        private int[] tamanhos;

        public ComboCounterT(SlotGroupBehavior[] grupos)
        {
            combo = new List<int>();
            tamanhos = new int[grupos.Length];
            for (int i = 0; i < grupos.Length; i++)
            {
                combo.Add(0);
                tamanhos[i] = grupos[i].triples.Count;
            }
        }

        public bool NextCombo()
        {
            for (int i = combo.Count - 1; i >= 0; i--)
            {
                if (combo[i] + 1 < tamanhos[i])
                {
                    combo[i]++;
                    return true;
                }
                combo[i] = 0;
            }
            return false;
        }
    }
}
