using System.Collections.Generic;
using GamesMatematics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Um item do historico da roleta (ou da lista de quentes e frios): o numero sorteado, as apostas e as fichas
/// da rodada, em qual pano foram feitas e se o numero era de um pendulo.
/// </summary>
public class NumerosSorteados : MonoBehaviour
{
    public Text txtNum;
    public GameObject marcaPendulo;
    public List<GameObject> chips = new List<GameObject>();
    public List<RouletteBet> apostas = new List<RouletteBet>();
    public int pano = 1;
    public int totalBet;
    public int numero = -1;

    public void setNum(int n)
    {
        numero = n;
        if (txtNum != null)
        {
            txtNum.text = n.ToString();
        }
    }

    /// <summary>Guarda uma copia da lista de apostas da rodada e o total apostado.</summary>
    public void addHist(List<RouletteBet> bets)
    {
        apostas = new List<RouletteBet>(bets);
        totalBet = 0;
        foreach (RouletteBet b in apostas)
        {
            totalBet += b.betValue;
        }
    }

    public void setToPendulo()
    {
        if (marcaPendulo != null)
        {
            marcaPendulo.SetActive(true);
        }
    }
}
