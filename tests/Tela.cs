// What the bingo tests read: a number shown on the screen and the fields of a play log the server received.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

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
}
