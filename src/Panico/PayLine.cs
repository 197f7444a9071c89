using System;
using System.Collections.Generic;

namespace Panico
{
    /// <summary>
    /// Uma combinacao paga do Panico: line[i] e a figura exigida no rolo i (-1 = qualquer), da esquerda
    /// para a direita. Paga pay moedas por aposta de linha e da freeSpins giros gratis.
    /// </summary>
    [Serializable]
    public class PayLine
    {
        public int[] line;
        public int pay;
        public int freeSpins;

        public PayLine()
        {
        }

        public PayLine(int[] line, int pay, int freeSpins)
        {
            this.line = line;
            this.pay = pay;
            this.freeSpins = freeSpins;
        }

        public PayLine(PayLine origem)
        {
            line = (int[])origem.line.Clone();
            pay = origem.pay;
            freeSpins = origem.freeSpins;
        }

        /// <summary>As figuras da linha casam com esta combinacao?</summary>
        public bool Casa(int[] figuras)
        {
            if (line == null || figuras.Length < line.Length) return false;
            for (int i = 0; i < line.Length; i++)
                if (line[i] >= 0 && line[i] != figuras[i]) return false;
            return true;
        }

        /// <summary>Acerta o tamanho da linha ao numero de rolos (o que falta e qualquer).</summary>
        public void ClampLine(int rolos)
        {
            if (line == null) line = new int[0];
            if (line.Length == rolos) return;
            int[] nova = new int[rolos];
            for (int i = 0; i < rolos; i++)
                nova[i] = i < line.Length ? line[i] : -1;
            line = nova;
        }

        public IEnumerable<string> Names(Jaltalor.SlotIcon[] icons, int rolos)
        {
            for (int i = 0; i < rolos; i++)
            {
                int id = line != null && i < line.Length ? line[i] : -1;
                if (id < 0 || icons == null || id >= icons.Length || icons[id] == null || icons[id].iconSprite == null)
                    yield return id < 0 ? "any" : id.ToString();
                else
                    yield return icons[id].iconSprite.name;
            }
        }

        /// <summary>As variantes com o wild no lugar de uma ou mais figuras fixas.</summary>
        public IEnumerable<PayLine> GetWildLines(SlotController sc)
        {
            List<int> posicoes = new List<int>();
            for (int i = 0; i < line.Length; i++)
                if (line[i] >= 0 && line[i] != sc.wild_id)
                    posicoes.Add(i);
            int total = 1 << posicoes.Count;
            for (int mask = 1; mask < total; mask++)
            {
                PayLine p = new PayLine(this);
                for (int b = 0; b < posicoes.Count; b++)
                    if ((mask & (1 << b)) != 0)
                        p.line[posicoes[b]] = sc.wild_id;
                yield return p;
            }
        }

        /// <summary>Probabilidade desta combinacao numa linha, pela frequencia das figuras em cada rolo.</summary>
        public float GetProbability(SlotController sc)
        {
            float p = 1f;
            for (int i = 0; i < line.Length && i < sc.slotGroupsBeh.Length; i++)
            {
                if (line[i] < 0) continue;
                List<int> ordem = sc.slotGroupsBeh[i].symbOrder;
                int c = 0;
                foreach (int s in ordem) if (s == line[i]) c++;
                p *= ordem.Count == 0 ? 0f : (float)c / ordem.Count;
            }
            return p;
        }

        /// <summary>Retorno desta combinacao em percentual da aposta de linha.</summary>
        public float GetPayOutProb(SlotController sc)
        {
            return GetProbability(sc) * pay * 100f;
        }
    }
}
