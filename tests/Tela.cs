// What the bingo tests read: a number shown on the screen and the fields of a play log the server received; the
// check of a round's card prizes against the game's rule; and their auto play.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;

public static class Tela
{
    /// <summary>The number a label shows (the first digits after its name), 0 when the label is not shown.</summary>
    public static int Valor(string tela, string nome)
    {
        Match m = Regex.Match(tela, "^" + nome + ": \\D*(-?\\d+)", RegexOptions.Multiline);
        return m.Success ? int.Parse(m.Groups[1].Value) : 0;
    }

    /// <summary>A comma-separated list of numbers from a play log.</summary>
    public static int[] Numeros(string lista)
    {
        return lista.Length == 0 ? new int[0] : lista.Split(',').Select(int.Parse).ToArray();
    }

    /// <summary>The "name=value;..." fields of a play log.</summary>
    public static Dictionary<string, string> Campos(string dados)
    {
        return dados.Split(';').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
    }

    /// <summary>
    /// Auto play from the game's screen with 5 credits in by key P (V opens its settings, G takes one extra a round, V starts
    /// it) until the server has <paramref name="rodadas"/> rounds of <paramref name="jogo"/>, then <paramref name="classe"/>.dAuto
    /// stops it; returns the game's rounds, each checked to be auto with one extra bought at most.
    /// </summary>
    public static List<PlayLog> Auto(Kiosk k, string jogo, string classe, int rodadas, float segundos)
    {
        for (int i = 0; i < 5; i++) k.Send("key P");
        k.Send("wait 2");
        k.Send("key V");
        k.Send("key G");
        k.Send("key V");
        Assert.Contains("lblAuto: AUTO", k.Show());
        k.WaitUntil(() => k.Server.State.PlayLogs.Count(l => l.Jogo == jogo) >= rodadas, segundos);
        k.Send("call " + classe + ".dAuto");
        Assert.DoesNotContain("lblAuto: AUTO", k.Show());
        k.WaitUntil(k.LastPlayLogReceived);
        var logs = k.Server.State.PlayLogs.Where(l => l.Jogo == jogo).ToList();
        Assert.True(logs.Count >= rodadas);
        Assert.All(logs, l => Assert.True(l.Auto));
        Assert.All(logs, l => Assert.True(!l.Dados.Contains(";extras=") || Campos(l.Dados)["extras"].Split(',').Length == 1));
        return logs;
    }

    /// <summary>
    /// Recomputes each round's card prizes from its cards, the first balls of its draw and the extras bought, by the
    /// game's rule for a card (its numbers, the balls out, the bet a card), and checks that the round pays their sum.
    /// </summary>
    public static void ConfereRodadas(IEnumerable<PlayLog> logs, int bolasDoSorteio, Func<int[], ISet<int>, int, int> premioDaCartela)
    {
        foreach (PlayLog log in logs)
        {
            var c = Campos(log.Dados);
            int[] abertas = Numeros(c["cartelas"]);
            int aposta = log.Aposta / abertas.Sum();
            var bolas = new HashSet<int>(Numeros(c["bolas"]).Take(bolasDoSorteio));
            if (c.ContainsKey("extras") && c["extras"].Length > 0)
                foreach (string e in c["extras"].Split(',')) bolas.Add(int.Parse(e.Split(':')[1]));
            int[] premios = Numeros(c["premios"]);
            for (int i = 0; i < 4; i++)
            {
                int esperado = abertas[i] == 1 ? premioDaCartela(Numeros(c["c" + (i + 1)]), bolas, aposta) : 0;
                Assert.Equal(esperado, premios[i]);
            }
            Assert.Equal(premios.Sum(), log.Premio);
        }
    }
}
