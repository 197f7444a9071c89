using System;
using System.Collections.Generic;

/// <summary>
/// Motor do Slot 777 (Bingo Theme). Nao depende do Unity: testavel fora da engine.
///
/// Rolos: matriz [5 colunas][3 janelas], 10 icones 0-9.
/// </summary>
public class SlotSevenLinha
{
    public bool temPremio;
    public int linha;        // 0..19
    public int icone;        // icone da combinacao
    public int quantidade;   // 3, 4 ou 5
    public int premio;       // ja multiplicado pela aposta
    public int mascaraIcone; // bit = coluna que ocupa (marca as casas vencedoras)

    public void Limpar()
    {
        temPremio = false;
        linha = 0;
        icone = -1;
        quantidade = 0;
        premio = 0;
        mascaraIcone = 0;
    }
}

public class SlotSevenBonus
{
    public int[] colunas;          // colunas com icone de bonus
    public int[] linhasTela;       // janela de cada icone de bonus
    public List<int>[] bolas;      // bolas sorteadas em cada coluna
    public int totalBolas;
    public int mascaraFinal;       // casas marcadas na cartela
    public int premio;             // premio do bingo
}

public class SlotSevenCartela
{
    public int premio;       // soma de todos os padroes atingidos
    public int padroes;      // mascara de padroes atingidos
    public int categorias;   // categorias de padrao atingidas
    public int falta;              // casas que faltam (uma so) para completar padroes
    public int categoriasFalta;    // categorias desses padroes
}

public class SlotSevenResultado
{
    public int premio;       // premio das linhas
    public int premioBingo;  // premio do bonus bingo
    public int bonusIcones;  // icones 9 na grade
    public bool bonusAberto;
    public bool ganhouAcumulado;
    public List<SlotSevenLinha> linhas = new List<SlotSevenLinha>();
    public int[,] rolos;

    public int mascaraPremios; // bits: (icone*3 + 5-quantidade)

    public int Total { get { return premio + premioBingo; } }
    public SlotSevenBonus bonus;
}

public class SlotSevenEngine
{
    private readonly Random rng;
    
    // Quando false, cinco icones 0 numa linha nao sao aceitos na jogada.
    public bool permitirCincoSetes = true;

    public SlotSevenEngine() : this(Environment.TickCount) { }
    public SlotSevenEngine(int semente) { rng = new Random(semente); }

    /// <summary>
    /// Sorteia um icone conforme a frequencia definida pela casa.
    /// </summary>
    public int SortearIcone()
    {
        int total = SlotSevenConf.IconFrequenceSum();
        // With no positive weight total, every draw falls back to icon 0.
        if (total <= 0) return 0;

        // r falls in [0, total) and maps to the first icon whose running weight sum passes it. For
        // example, weights {3, 1} give icon 0 for r = 0..2 and icon 1 for r = 3.
        int r = rng.Next(total);
        int acumulado = 0;
        for (int i = 0; i < SlotSevenConf.IconFrequence.Length; i++)
        {
            acumulado += SlotSevenConf.IconFrequence[i];
            if (r < acumulado) return i;
        }
        return SlotSevenConf.IconFrequence.Length - 1;
    }

    /// <summary>
    /// Tabelas de seguranca: definem quantas colunas recebem o icone 9.
    /// </summary>
    private static int[] TabelaSeguranca(int aposta)
    {
        // The bet thresholds pick the table: 50001 and above use SafeTuff, 2001..50000 use
        // SafeMed, and anything below uses SafeEasy.
        if (aposta >= 50001) return SlotSevenConf.SafeTuff;
        if (aposta >= 2001)  return SlotSevenConf.SafeMed;
        return SlotSevenConf.SafeEasy;
    }

    /// <summary>
    /// Escolhe quantas colunas (0..5) recebem o icone 9.
    /// </summary>
    private int EscolherSafe(int[] tabela)
    {
        // The returned index is the column count, so the table needs one weight per count from 0
        // to 5.
        int soma = 0;
        for (int i = 0; i < tabela.Length; i++) soma += tabela[i];
        int r = rng.Next(soma);
        int acum = 0;
        for (int i = 0; i < tabela.Length; i++)
        {
            acum += tabela[i];
            if (r < acum) return i;
        }
        return 0;
    }

    /// <summary>
    /// Monta a matriz final de 5 colunas x 3 janelas: sorteio normal dos icones
    /// e depois o icone 9 em colunas escolhidas pela tabela de seguranca.
    /// </summary>
    public int[,] SortearRolos(int aposta)
    {
        int[,] rolos = new int[5, 3];

        // Gera a grade normal, sem forcar combinacao alguma.
        for (int col = 0; col < 5; col++)
        {
            rolos[col, 0] = SortearIcone();
            rolos[col, 2] = SortearIcone();
            int meio = SortearIcone();
            // The middle window is redrawn to differ from the top and bottom, but after 100 tries
            // it keeps whatever it has, so a repeat is still possible.
            for (int t = 0; t < 100 && (meio == rolos[col, 0] || meio == rolos[col, 2]); t++)
                meio = SortearIcone();
            rolos[col, 1] = meio;
        }

        int quantosSafe = EscolherSafe(TabelaSeguranca(aposta));
        // quantosSafe entries become 1, and the swaps below only move them, so exactly that many
        // columns get an icon 9.
        int[] marcados = new int[5];
        for (int i = 0; i < marcados.Length; i++)
            marcados[i] = i < quantosSafe ? 1 : 0;
        for (int i = 0; i < marcados.Length; i++)
        {
            int j = rng.Next(marcados.Length);
            int tmp = marcados[i];
            marcados[i] = marcados[j];
            marcados[j] = tmp;
        }

        for (int col = 0; col < 5; col++)
        {
            if (marcados[col] == 1)
                rolos[col, rng.Next(3)] = 9;
        }
        return rolos;
    }

    public int[,] SortearRolos()
    {
        // A bet of 0 always uses the SafeEasy table.
        return SortearRolos(0);
    }
    /// <summary>
    /// Conta quantos icones iguais seguem na linha (tabela Line[]).
    /// Devolve a sequencia e a mascara.
    /// </summary>
    private static int LinhaVencedora(int[,] rolos, int lin, out int icone, out int mascaraIcone)
    {
        // Da direita para a esquerda ou da esquerda para a direita,
        // conforme as direcoes das 20 linhas.
        bool direita = "LRRLLRRRLLLRRRRLLLLR"[lin] == 'R';
        int inicio = direita ? 4 : 0;
        int passo  = direita ? -1 : 1;

        // The start column is 4 for 'R' lines and 0 for 'L' lines. The row in each column comes
        // from SlotSevenConf.Line.
        icone = rolos[inicio, SlotSevenConf.Line[lin, inicio]];
        mascaraIcone = 1 << inicio;
        int quant = 1;

        // The count stops at the first different icon, so only an unbroken run from the start
        // column counts.
        for (int i = 1; i < 5; i++)
        {
            int col = inicio + passo * i;
            if (rolos[col, SlotSevenConf.Line[lin, col]] == icone)
            {
                mascaraIcone |= 1 << col;
                quant++;
            }
            else break;
        }
        return quant;
    }

    /// <summary>
    /// Avalia uma matriz de rolos. Pura: so calcula o que a grade dita.
    /// </summary>
    public SlotSevenResultado Avaliar(int[,] rolos, int aposta, int linhasAtivas)
    {
        // Out-of-range bets become 1..10 and active lines become 1..20 before any prize is
        // computed.
        if (aposta < 1) aposta = 1;
        if (aposta > 10) aposta = 10;
        if (linhasAtivas < 1)  linhasAtivas = 1;
        if (linhasAtivas > 20) linhasAtivas = 20;

        SlotSevenResultado r = new SlotSevenResultado();
        r.rolos = rolos;

        for (int lin = 0; lin < linhasAtivas; lin++)
        {
            int icone, mascara;
            int quant = LinhaVencedora(rolos, lin, out icone, out mascara);

            int unidades = SlotSevenConf.PremioDe(icone, quant);
            // Runs that PremioDe does not pay (for example, too short) add nothing.
            if (unidades <= 0) continue;

            SlotSevenLinha l = new SlotSevenLinha();
            l.temPremio = true;
            l.linha = lin;
            l.icone = icone;
            l.quantidade = quant;
            l.premio = unidades * aposta;
            l.mascaraIcone = mascara;

            r.linhas.Add(l);
            r.premio += l.premio;
            // The bit index is icone*3 + (5 - quant). Five icon 0 is bit 0, and three icon 2 is
            // bit 2*3+2 = 8.
            r.mascaraPremios |= (1 << (icone * 3 + (5 - quant)));
        }

        // Icones 9: soma em qualquer janela.
        for (int c = 0; c < 5; c++)
            for (int l = 0; l < 3; l++)
                if (rolos[c, l] == 9) r.bonusIcones++;

        // Bonus e acumulado so com as 20 linhas ativas.
        bool slotCompleto = linhasAtivas >= 20;
        // The bonus opens only with all 20 lines and at least four 9s anywhere on the grid.
        r.bonusAberto = slotCompleto && r.bonusIcones >= 4;

        // Acumulado: cinco icones 0 numa linha.
        r.ganhouAcumulado = false;
        if (slotCompleto)
        {
            foreach (var l in r.linhas)
            {
                if (l.icone == 0 && l.quantidade == 5)
                {
                    r.ganhouAcumulado = true;
                    break;
                }
            }
        }

        return r;
    }

    /// <summary>
    /// Protecoes da casa: recusa certas combinacoes com probabilidade fixa.
    /// </summary>
    private bool GanhoEhAceitavel(SlotSevenResultado r, int linhasAtivas)
    {
        // Bit 0 of mascaraPremios is five icon 0 on one line (see Avaliar).
        bool premioLinhaAlto = (r.mascaraPremios & 1) != 0;
        
        // Cinco icones 0: so com 20 linhas e se permitido.
        if (premioLinhaAlto && linhasAtivas < 20) return false;
        if (premioLinhaAlto && !permitirCincoSetes) return false;
        
        // Each check below draws again from rng, so the rejection rates are independent per spin.
        if ((r.mascaraPremios & 602) != 0 && rng.Next(100) <= 66) return false;
        if ((r.mascaraPremios & 111744) != 0 && rng.Next(100) <= 58) return false;
        if ((r.mascaraPremios & 19136512) != 0 && rng.Next(100) <= 55) return false;

        // Jogada sem premio e com poucos icones 9 tambem pode ser recusada.
        if (r.premio == 0 && r.bonusIcones <= 3 && rng.Next(100) <= 18) return false;
        return true;
    }

    /// <summary>
    /// Sorteio de uma rolagem: sorteia os rolos, aplica as protecoes e,
    /// se abriu, sorteia o bonus.
    /// </summary>
    public SlotSevenResultado Jogar(int aposta, int linhasAtivas, int aSemDescontar)
    {
        SlotSevenResultado r = null;
        bool aceito = false;

        // Up to 5000 full draws. Each one consumes rng, so a seeded run stays reproducible only if
        // call order is unchanged.
        for (int tentativa = 0; tentativa < 5000 && !aceito; tentativa++)
        {
            r = Avaliar(SortearRolos(aSemDescontar), aposta, linhasAtivas);
            aceito = GanhoEhAceitavel(r, linhasAtivas);
        }

        // Nenhuma jogada aceita: fica com um resultado de menor premio.
        if (!aceito) r = JogarPerdedorSeguro(aposta, linhasAtivas, aSemDescontar);

        // The bonus is drawn only after acceptance, so premioBingo never affects GanhoEhAceitavel.
        if (r.bonusAberto) SortearBonus(r, aposta);

        return r;
    }
    public SlotSevenResultado Jogar(int aposta, int linhasAtivas)
    {
        return Jogar(aposta, linhasAtivas, 0);
    }

    /// <summary>
    /// Como Jogar, mas respeita um teto de ganho (controle de RTP): resultado
    /// premiado so e devolvido se aceitarPremio aprovar o total. Com exigirVitoria
    /// tenta antes achar um resultado premiado. Se nada servir, devolve um perdedor.
    /// </summary>
    public SlotSevenResultado JogarComRtp(int aposta, int linhasAtivas, int aSemDescontar,
                                          Func<int, bool> aceitarPremio, bool exigirVitoria)
{
    SlotSevenResultado candidato = Jogar(aposta, linhasAtivas, aSemDescontar);
    // A null predicate means no ceiling: the first spin is returned as is.
    if (aceitarPremio == null)
        return candidato;

    // Se exigirVitoria, tenta ate 15 vezes encontrar um premiado
    if (exigirVitoria && candidato.Total <= 0)
    {
        for (int i = 0; i < 15; i++)
        {
            var c = Jogar(aposta, linhasAtivas, aSemDescontar);
            // In this search a win is taken only if it also passes the ceiling.
            if (c.Total > 0 && aceitarPremio(c.Total))
                return c;
        }
    }

    // Se o candidato é perdedor OU está dentro do teto, retorna ele
    if (candidato.Total <= 0 || aceitarPremio(candidato.Total))
        return candidato;

    // Caso contrário, tenta outros sorteios ate achar um bom ou perdedor
    for (int i = 0; i < 40; i++)
    {
        var c = Jogar(aposta, linhasAtivas, aSemDescontar);
        if (c.Total <= 0 || aceitarPremio(c.Total))
            return c;
    }

    // Ultimo recurso: resultado de menor premio
    return JogarPerdedorSeguro(aposta, linhasAtivas, aSemDescontar);
}
    /// <summary>
    /// Resultado de menor premio, sem bonus aberto.
    /// Faz ate 200 tentativas procurando o com menor premio possivel.
    /// </summary>
    private SlotSevenResultado JogarPerdedorSeguro(int aposta, int linhasAtivas, int aSemDescontar)
    {
        SlotSevenResultado melhor = null;

        for (int i = 0; i < 200; i++)
        {
            int[,] rolos = SortearRolos(aSemDescontar);
            SlotSevenResultado r = Avaliar(rolos, aposta, linhasAtivas);

            // Nunca aceitar um resultado com bonus aberto.
            if (r.bonusAberto)
                continue;

            // The lowest premio (line prize only) is kept among grids without an open bonus. The
            // search stops at the first zero-prize grid.
            if (melhor == null || r.premio < melhor.premio)
                melhor = r;

            // Quanto menor o premio melhor - paramos se nao der nada
            if (melhor.premio == 0)
                break;
        }

        // Fallback: resultado direto sem icones 9
        if (melhor == null)
        {
            // This runs only if all 200 draws opened the bonus. It uses bet 0, so the SafeEasy
            // table applies.
            int[,] rolosForcados = SortearRolos(0);
            // Remove os icones 9 para garantir que nao seja bonus
            for (int c = 0; c < 5; c++)
                for (int l = 0; l < 3; l++)
                    if (rolosForcados[c, l] == 9)
                        rolosForcados[c, l] = SortearIcone();
            melhor = Avaliar(rolosForcados, aposta, linhasAtivas);
        }

        return melhor;
    }

    /// <summary>
    /// Força resultado do tipo especificado
    /// tipo = 1: 4 colunas com icone 9
    /// tipo = 3: icone 0 em toda a janela do meio
    /// tipo = 4: 5 colunas com icone 9, bonus com 15 bolas
    /// tipo = 5: jogada normal com premio de linha
    /// outros: 5 colunas com icone 9
    /// </summary>
    public SlotSevenResultado Forcar(int tipo, int aposta, int linhasAtivas, int aSemDescontar)
    {
        if (tipo == 5)
        {
            var r = Jogar(aposta, linhasAtivas, aSemDescontar);
            // Each try is a full Jogar with its own house checks, up to 2000 extra spins. The last
            // spin may still have no prize.
            for (int i = 0; i < 2000 && r.premio <= 0; i++)
                r = Jogar(aposta, linhasAtivas, aSemDescontar);
            return r;
        }

        // Gera matriz base
        int[,] rolos = SortearRolos(aSemDescontar);
        
        // Remove icones 9 naturais
        for (int c = 0; c < 5; c++)
            for (int l = 0; l < 3; l++)
                if (rolos[c, l] == 9)
                    rolos[c, l] = SortearIcone();

        if (tipo == 3)
        {
            // Icone 0 em todas as colunas na janela 1
            for (int c = 0; c < 5; c++)
                rolos[c, 1] = 0;
            // With the 9s redrawn, no bonus is drawn for type 3.
            return Avaliar(rolos, aposta, linhasAtivas);
        }

        // tipo 1 = 4 colunas com icone 9; demais = 5 colunas.
        int alvo = (tipo == 1) ? 4 : 5;
        List<int> colunas = new List<int>(new[] { 0, 1, 2, 3, 4 });
        // Random columns are removed until alvo remain: 4 for type 1, 5 otherwise.
        while (colunas.Count > alvo)
            colunas.RemoveAt(rng.Next(colunas.Count));

        foreach (int col in colunas)
            rolos[col, rng.Next(3)] = 9;

        SlotSevenResultado resultado = Avaliar(rolos, aposta, linhasAtivas);

        // Se abriu bonus e tipo 4, sorteia de novo ate ter 15 bolas
        if (resultado.bonusAberto)
        {
            SortearBonus(resultado, aposta);
            if (tipo == 4)
            {
                // Each redraw replaces bonus and premioBingo entirely. The loop stops at 15 balls
                // or after 500 tries.
                for (int i = 0; i < 500 && resultado.bonus.totalBolas < 15; i++)
                    SortearBonus(resultado, aposta);
            }
        }

        return resultado;
    }

    public void SortearBonus(SlotSevenResultado r, int aposta)
    {
        List<int> cols = new List<int>();
        List<int> lins = new List<int>();
        for (int c = 0; c < 5; c++)
            for (int l = 0; l < 3; l++)
                if (r.rolos[c, l] == 9) { cols.Add(c); lins.Add(l); }

        int n = cols.Count;
        if (n == 0) return;

        // Total de bolas por quantidade de icones 9 na grade:
        // 5 ou mais: 18% / 15, 36% / 14, 46% / 13;
        // menos: 7% / 15, 31% / 14, 36% / 13, 26% / 12.
        int roll = rng.Next(100);
        int totalBolas;
        // For five or more 9s: roll 0..17 gives 15, 18..53 gives 14, and the rest give 13. For
        // fewer: 0..6 gives 15, 7..37 gives 14, 38..73 gives 13, and the rest give 12.
        if (n >= 5) totalBolas = roll < 18 ? 15 : roll <= 53 ? 14 : 13;
        else        totalBolas = roll < 7 ? 15 : roll < 38 ? 14 : roll <= 73 ? 13 : 12;
        // No maximo 5 bolas por coluna.
        if (totalBolas > n * 5) totalBolas = n * 5;

        int[] plano = new int[n];
        for (int i = 0; i < n; i++) plano[i] = 2; // minimo 2 bolas por coluna
        // Remaining balls go to random columns that have fewer than five.
        int restante = totalBolas - 2 * n;
        while (restante > 0)
        {
            int idx = rng.Next(n);
            if (plano[idx] >= 5) continue; // cheio, escolhe outra coluna
            plano[idx]++;
            restante--;
        }

        // Embaralha os numeros 0..14
        List<int> pool = new List<int>();
        // Ball numbers are card cells 0..14, drawn without repeats from one shuffled pool.
        for (int i = 0; i < 15; i++) pool.Add(i);
        for (int i = pool.Count - 1; i > 0; i--)
        {
            int j = rng.Next(i + 1);
            int tmp = pool[i];
            pool[i] = pool[j];
            pool[j] = tmp;
        }

        SlotSevenBonus bonus = new SlotSevenBonus();
        bonus.colunas = cols.ToArray();
        bonus.linhasTela = lins.ToArray();
        bonus.bolas = new List<int>[n];
        bonus.totalBolas = totalBolas;

        int cursor = 0;
        for (int i = 0; i < n; i++)
        {
            bonus.bolas[i] = new List<int>();
            for (int k = 0; k < plano[i]; k++)
            {
                int numero = pool[cursor++];
                bonus.bolas[i].Add(numero);
                // Bit k marks cell k as drawn.
                bonus.mascaraFinal |= (1 << numero);
            }
        }

        bonus.premio = PremioCartela(bonus.mascaraFinal, aposta);
        r.bonus = bonus;
        r.premioBingo = bonus.premio;
    }

    // ------------------------------------------------------------------
    // Bingo: verificacao dos padroes da cartela vencedora
    // ------------------------------------------------------------------

    /// <summary>
    /// Soma o premio de todos os padroes completos da mascara.
    /// </summary>
    public static int PremioCartela(int mascara, int aposta)
    {
        int total = 0;
        int atingidos = 0;
        for (int i = 0; i < SlotSevenConf.BingoPrize.GetLength(0); i++)
        {
            int m = SlotSevenConf.BingoPrize[i, 0];
            // A pattern counts only when every one of its cells is marked.
            if ((mascara & m) != m) continue;

            // Padrao cujas casas ja foram todas pagas nao conta de novo.
            if ((m & ~atingidos) == 0) continue;

            atingidos |= m;
            // Column 1 holds the units and the prize scales with the bet.
            total += SlotSevenConf.BingoPrize[i, 1] * aposta;
        }
        return total;
    }

    /// <summary>
    /// Analisa uma cartela pela mascara de casas: soma os padroes cumpridos
    /// e marca as casas que, sozinhas, completariam outro padrao.
    /// </summary>
    public static SlotSevenCartela LerCartela(int mascara)
    {
        SlotSevenCartela r = new SlotSevenCartela();
        int atingidos = 0;
        for (int i = 0; i < SlotSevenConf.BingoPrize.GetLength(0); i++)
        {
            int m = SlotSevenConf.BingoPrize[i, 0];
            int cat = SlotSevenConf.BingoPrize[i, 2];

            if ((mascara & m) == m)
            {
                if ((m & ~atingidos) == 0) continue;
                atingidos |= m;
                // Unlike PremioCartela, this prize stays in table units and is not multiplied by
                // the bet.
                r.premio += SlotSevenConf.BingoPrize[i, 1];
                r.padroes |= 1 << i;
                // Column 2 holds a 1-based category, so category 1 is bit 0.
                r.categorias |= 1 << (cat - 1);
                continue;
            }

            // Padrao incompleto faltando so uma casa.
            int faltando = m & ~mascara;
            // A power-of-two test. For example, missing 0b0100 passes and 0b0110 is skipped.
            if ((faltando & (faltando - 1)) != 0) continue;   // falta mais de 1 casa
            // A cell already counted does not add another category, even if it would finish a
            // different pattern.
            if ((r.falta & faltando) != 0) continue;          // casa ja contada
            r.falta |= faltando;
            r.categoriasFalta |= 1 << (cat - 1);
        }
        return r;
    }

    // ------------------------------------------------------------------
    // Cartela: 15 numeros (colunas 1-18, 19-36, ... 73-90)
    // ------------------------------------------------------------------

    public int[] SortearCartela()
    {
        int[] cartela = new int[15];
        for (int col = 0; col < 5; col++)
        {
            List<int> pool = new List<int>();
            // Column col draws from 18*col+1 .. 18*col+18. For example, col 4 gives 73..90.
            for (int n = 1; n <= 18; n++) pool.Add(18 * col + n);

            int[] escolhidos = new int[3];
            for (int i = 0; i < 3; i++)
            {
                int idx = rng.Next(pool.Count);
                escolhidos[i] = pool[idx];
                pool.RemoveAt(idx);
            }
            // Sorting puts the column's numbers top to bottom in ascending order.
            Array.Sort(escolhidos);

            for (int l = 0; l < 3; l++)
                cartela[l * 5 + col] = escolhidos[l];
        }
        return cartela;
    }

    /// <summary>
    /// Simula rolagens em massa e devolve 100 * Σ ganho / Σ apostado.
    /// semente fixa = reproduzivel (para calibrar tabelas / pesos).
    /// metaRtp maior que 0 aplica o teto de ganho de JogarComRtp.
    /// </summary>
    public static double SimularRTP(int rolagens, int aposta, int linhasAtivas,
                                    int semente, double metaRtp)
    {
        SlotSevenEngine e = new SlotSevenEngine(semente);
        double premioAcumulado = 0, pagoAcumulado = 0;
        long apostado = 0, pago = 0;

        for (int i = 0; i < rolagens; i++)
        {
            // The cast to long keeps the bet total from overflowing over many spins.
            apostado += (long)aposta * linhasAtivas;

            SlotSevenResultado jogada;
            if (metaRtp <= 0)
            {
                // Fixed value 1000 is passed as aSemDescontar, which selects SafeEasy.
                jogada = e.Jogar(aposta, linhasAtivas, 1000);
            }
            else
            {
                premioAcumulado += aposta * linhasAtivas;
                // Past 200000 both sums shrink by the same factor, so their ratio holds while
                // older spins weigh less.
                if (premioAcumulado > 200000) { double k = 200000 / premioAcumulado; premioAcumulado *= k; pagoAcumulado *= k; }
                double limiteTotal = metaRtp * premioAcumulado - pagoAcumulado;
                // For example, metaRtp 0.9 gives max(500, 200000*0.9*0.02) = 3600.
                double limiteRajada = Math.Max(500, 200000 * metaRtp * 0.02);
                // A win is demanded only when the margin under the target exceeds one burst.
                bool exigirVitoria = limiteTotal > limiteRajada;
                jogada = e.JogarComRtp(aposta, linhasAtivas, 1000,
                                       total => total <= limiteTotal + limiteRajada,
                                       exigirVitoria);
                pagoAcumulado += jogada.Total;
            }
            pago += jogada.Total;
        }
        // With zero spins the result is 0 instead of a division by zero.
        return apostado == 0 ? 0 : (100.0 * pago / apostado);
    }

    public static double SimularRTP(int rolagens, int aposta, int linhasAtivas, int semente)
    {
        return SimularRTP(rolagens, aposta, linhasAtivas, semente, 0.0);
    }
}
