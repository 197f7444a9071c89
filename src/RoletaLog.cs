using System.Collections.Generic;
using System.Text;
using GamesMatematics;
using UnityEngine;

/// <summary>
/// Log da rodada da roleta: o numero sorteado, o pano, a moeda, os pendulos e cada aposta com o que pagou,
/// mandado ao servidor pelo LogJogada.
/// </summary>
public class RoletaLog : MonoBehaviour
{
    public string nomeJogo = "Roleta Twister";

    /// <summary>
    /// creditos: credito com as apostas ja descontadas; saldo: credito antes de somar o ganho;
    /// ganho: total pago na rodada; moeda: valor da ficha em centavos.
    /// </summary>
    public void betLogToLog(int creditos, int saldo, int ganho, int moeda, int[] premiosPendulo, bool[] pendulosLigados,
        int[] premioPendulo, int[] numPendulo, int sorteado, int pano, List<RouletteBet> apostas)
    {
        int aposta = 0;
        StringBuilder sb = new StringBuilder();
        foreach (RouletteBet b in apostas)
        {
            aposta += b.betValue;
            if (sb.Length > 0) sb.Append('|');
            sb.Append(b.betType).Append(':').Append(b.numero).Append(':').Append(b.coins).Append(':').Append(b.betValue);
        }
        string dados = "sorteado=" + sorteado + ";pano=" + pano + ";moeda=" + moeda
            + ";pendulos=" + Lista(numPendulo) + ";multiplicadores=" + Lista(premioPendulo)
            + ";ligados=" + Lista(pendulosLigados) + ";pagosPendulo=" + Lista(premiosPendulo)
            + ";apostas=" + sb;
        if (LogJogada.instance != null)
        {
            LogJogada.instance.sendRoletaLog(creditos + aposta, aposta, ganho, saldo + ganho, nomeJogo, dados);
        }
        else
        {
            Debug.Log("[RoletaLog] sem LogJogada: " + dados);
        }
    }

    static string Lista(int[] v)
    {
        return v == null ? string.Empty : string.Join(",", v);
    }

    static string Lista(bool[] v)
    {
        if (v == null) return string.Empty;
        string[] s = new string[v.Length];
        for (int i = 0; i < v.Length; i++) s[i] = v[i] ? "1" : "0";
        return string.Join(",", s);
    }
}
