using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gerador dos resultados do slot 5x3 (MainScript, Brinde) e da roleta de bonus.
///
/// Simbolos 0 a 9 (slotVal[rolo, linha]):
///   0 a 5 - simbolos pagantes; 3 e o menor (o que o WatchDog poe no lugar dos limitados);
///   6 - morango (bonus ctrba), 7 - caldeirao (ctrbb), 8 - roleta (ctrbc), 9 - dados (ctrbd).
/// Uma linha apostada paga quando 3, 4 ou 5 simbolos iguais saem a partir do primeiro rolo:
/// PAGAMENTO[simbolo] x aposta por linha. Nas linhas 20 a 24 (jogos de 25 e 30 linhas) a "linha"
/// e o rolo (linha - 20) inteiro: tres simbolos iguais pagam como uma trinca.
/// Tres ou mais simbolos de bonus numa linha apostada chamam o bonus, com o contador somando 1
/// para a trinca, 2 para a quadra e 3 para a quina.
/// Cinco simbolos pagantes iguais numa linha dao tambem um acumulado, quando o site o liberou
/// (destrava maior que 0): 5 -> saiuac1, 4 -> saiuac2, 2 -> saiuac3, 0 -> saiuac4; os acumulados que
/// a tela do jogo nao mostra (20 linhas: so o 1; 25 linhas: 1 a 3) nao saem.
///
/// Generate (matematica 1) e NewGenerate sorteiam os rolos e so aceitam um resultado que o
/// controle de RTP deixa pagar; NewGenerate tambem procura um resultado premiado quando o RTP
/// esta abaixo do alvo (Rtp.PrecisaPagar).
/// </summary>
public class GeneratorNew2
{
    public class PremioLinha
    {
        public int linha;   // indice da linha apostada
        public int valor;   // simbolo que fez a linha
        public int qtd;     // quantos simbolos iguais
        public int pago;    // creditos pagos pela linha

        public PremioLinha(int linha, int valor, int qtd, int pago)
        {
            this.linha = linha;
            this.valor = valor;
            this.qtd = qtd;
            this.pago = pago;
        }
    }

    public const int MORANGO = 6, CALDEIRAO = 7, ROLETA = 8, DADOS = 9;

    // multiplicador da aposta por linha para 3, 4 e 5 simbolos iguais
    public static readonly int[][] PAGAMENTO = {
        new[] { 5, 15, 50 },    // 0
        new[] { 5, 20, 75 },    // 1
        new[] { 10, 30, 100 },  // 2
        new[] { 2, 10, 25 },    // 3
        new[] { 15, 50, 200 },  // 4
        new[] { 20, 100, 500 }, // 5
    };

    // fita de cada rolo: quantas vezes cada simbolo 0..9 aparece nela
    static readonly int[] FITA = { 5, 5, 4, 6, 3, 2, 2, 2, 1, 2 };

    // as 30 linhas, linha de cada rolo (igual ao desenho do MainScript)
    public static readonly int[][] LINHAS = {
        new[] {1,1,1,1,1}, new[] {0,0,0,0,0}, new[] {2,2,2,2,2}, new[] {0,1,2,1,0}, new[] {2,1,0,1,2},
        new[] {0,0,1,2,2}, new[] {2,2,1,0,0}, new[] {1,2,2,2,1}, new[] {1,0,0,0,1}, new[] {1,0,1,2,1},
        new[] {1,2,1,0,1}, new[] {2,1,0,0,0}, new[] {0,1,2,2,2}, new[] {0,0,0,1,2}, new[] {2,2,2,1,0},
        new[] {0,0,0,0,1}, new[] {2,2,2,2,1}, new[] {1,0,0,0,0}, new[] {1,2,2,2,2}, new[] {2,1,1,1,0},
        null, null, null, null, null,
        new[] {0,1,1,2,1}, new[] {1,1,2,1,1}, new[] {1,1,0,1,1}, new[] {1,0,1,1,1}, new[] {0,1,1,1,2}
    };

    // peso de cada casa da roleta de bonus (multiplicador = casa + 1)
    static readonly int[] PESO_ROLETA = { 30, 22, 16, 12, 9, 7, 5, 4, 3, 3, 2, 2, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

    const int TENTATIVAS = 30;

    static GeneratorNew2 instancia;

    public int gameLines = 25;
    public int[,] slotVal = new int[5, 3];
    public List<PremioLinha> premios = new List<PremioLinha>();
    public int nBonus;
    public int ctrba, ctrbb, ctrbc, ctrbd;
    public bool saiuac1, saiuac2, saiuac3, saiuac4;

    int apBet = 1, lineBet = 1;
    readonly List<int> fita = new List<int>();

    public static GeneratorNew2 GetInstance()
    {
        if (instancia == null) instancia = new GeneratorNew2();
        return instancia;
    }

    GeneratorNew2()
    {
        for (int s = 0; s < FITA.Length; s++)
            for (int k = 0; k < FITA[s]; k++) fita.Add(s);
    }

    /// <summary>Matematica 1: rolos sorteados, aceitos pelo controle de RTP.</summary>
    public void Generate(int apBet, int lineBet, int credito)
    {
        Gera(apBet, lineBet, false);
    }

    /// <summary>Matematica nova: como Generate, procurando premio quando o RTP esta abaixo do alvo.</summary>
    public void NewGenerate(int apBet, int lineBet, int credito)
    {
        Gera(apBet, lineBet, Rtp.PrecisaPagar());
    }

    void Gera(int apBet, int lineBet, bool procuraPremio)
    {
        bool liberado = new Database("hallo").GetDestrava() > 0;
        for (int t = 0; t < TENTATIVAS; t++)
        {
            SorteiaRolos();
            Avalia(apBet, lineBet);
            if (!Aceitavel(liberado)) continue;
            if (procuraPremio && nBonus == 0 && t < TENTATIVAS - 1) continue;
            return;
        }
        // nenhum sorteio aceito: um resultado sem premio
        do
        {
            SorteiaRolos();
            Avalia(apBet, lineBet);
        } while (nBonus > 0 || TemBonus() || TemAcumulado());
    }

    bool Aceitavel(bool acumuladoLiberado)
    {
        if (TemAcumulado() && !acumuladoLiberado) return false;
        if (!TemAcumulado() && !Rtp.PodePagar(nBonus * variaveis.CurrentGameCoin)) return false;
        return true;
    }

    bool TemBonus() { return ctrba + ctrbb + ctrbc + ctrbd > 0; }
    bool TemAcumulado() { return saiuac1 || saiuac2 || saiuac3 || saiuac4; }

    void SorteiaRolos()
    {
        for (int r = 0; r < 5; r++)
        {
            int parada = Random.Range(0, fita.Count);
            // cada rolo tem a sua fita: a mesma composicao, em outra ordem
            for (int l = 0; l < 3; l++)
                slotVal[r, l] = fita[(parada + l * (r + 2) + r * 7) % fita.Count];
        }
    }

    /// <summary>Calcula premios, contadores de bonus e acumulados do slotVal atual.</summary>
    public void Avalia(int apBet, int lineBet)
    {
        this.apBet = apBet < 1 ? 1 : apBet;
        this.lineBet = Mathf.Clamp(lineBet, 1, 30);
        premios = new List<PremioLinha>();
        nBonus = 0;
        ctrba = ctrbb = ctrbc = ctrbd = 0;
        saiuac1 = saiuac2 = saiuac3 = saiuac4 = false;
        int linhas = Mathf.Min(lineBet, 30);
        for (int l = 0; l < linhas; l++)
        {
            if (l >= 20 && l <= 24)
            {
                int r = l - 20;
                int s = slotVal[r, 0];
                if (s < MORANGO && slotVal[r, 1] == s && slotVal[r, 2] == s)
                {
                    int pago = PAGAMENTO[s][0] * apBet;
                    premios.Add(new PremioLinha(l, s, 3, pago));
                    nBonus += pago;
                }
                continue;
            }
            int[] desenho = LINHAS[l];
            int simbolo = slotVal[0, desenho[0]];
            int qtd = 1;
            while (qtd < 5 && slotVal[qtd, desenho[qtd]] == simbolo) qtd++;
            if (qtd < 3) continue;
            if (simbolo >= MORANGO)
            {
                premios.Add(new PremioLinha(l, simbolo, qtd, 0));
                int soma = qtd - 2;
                if (simbolo == MORANGO) ctrba += soma;
                else if (simbolo == CALDEIRAO) ctrbb += soma;
                else if (simbolo == ROLETA) ctrbc += soma;
                else ctrbd += soma;
                continue;
            }
            int valor = PAGAMENTO[simbolo][qtd - 3] * apBet;
            premios.Add(new PremioLinha(l, simbolo, qtd, valor));
            nBonus += valor;
            if (qtd == 5)
            {
                if (simbolo == 5) saiuac1 = true;
                else if (simbolo == 4 && gameLines >= 25) saiuac2 = true;
                else if (simbolo == 2 && gameLines >= 25) saiuac3 = true;
                else if (simbolo == 0 && gameLines >= 30) saiuac4 = true;
            }
        }
    }

    /// <summary>
    /// Bonus forcado pelo site (destrava2): 1 morango, 2 caldeirao, 3 roleta, 4 dados. Poe tres
    /// simbolos do bonus na linha 0 (a do meio) e recalcula a jogada.
    /// </summary>
    public bool ForcarBonus(int tipo)
    {
        if (tipo < 1 || tipo > 4) return false;
        int simbolo = MORANGO + tipo - 1;
        for (int r = 0; r < 3; r++) slotVal[r, 1] = simbolo;
        if (slotVal[3, 1] == simbolo) slotVal[3, 1] = 3;
        Avalia(apBet, lineBet);
        return true;
    }

    /// <summary>Casa da roleta de bonus, 0 a 23; o premio e multiplicado por casa + 1.</summary>
    public int GenerateRoleta()
    {
        int total = 0;
        foreach (int p in PESO_ROLETA) total += p;
        int sorteio = Random.Range(0, total);
        for (int i = 0; i < PESO_ROLETA.Length; i++)
        {
            if (sorteio < PESO_ROLETA[i]) return i;
            sorteio -= PESO_ROLETA[i];
        }
        return 0;
    }
}
