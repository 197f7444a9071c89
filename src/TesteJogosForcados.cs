using System.Collections.Generic;

/// <summary>
/// Jogos forcados como habilitados no cardapio, para testar um jogo que o site ainda nao liberou.
/// Nenhum por padrao.
/// </summary>
public static class TesteJogosForcados
{
    // indices (na lista do site) dos jogos forcados
    public static readonly List<int> Indices = new List<int>();

    public static bool Forcado(int indice)
    {
        return Indices.Contains(indice);
    }
}
