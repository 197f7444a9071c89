using System;
using UnityEngine;

/// <summary>
/// Passos do fechamento de uma rodada (log da jogada, zerar acumulado, premiado...). Cada passo
/// roda protegido: uma falha num deles fica no log e nao impede os passos seguintes.
/// </summary>
public static class FechamentoRodada
{
    public static void Protegido(string passo, Action acao)
    {
        if (acao == null) return;
        try
        {
            acao();
        }
        catch (Exception e)
        {
            Debug.LogError("[fechamento] " + passo + " falhou: " + e.Message);
        }
    }
}
