using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Numero de sequencia das jogadas da maquina. Cada jogo chama IncSeq() ao iniciar uma rodada;
/// o numero fica no PlayerPrefs, para seguir contando entre as cenas e entre os inicios.
/// </summary>
public class LottoSeq : MonoBehaviour
{
    const string CHAVE = "LottoSeq";

    // texto opcional onde a sequencia atual e mostrada
    public Text txtSeq;

    public int Seq
    {
        get { return PlayerPrefs.GetInt(CHAVE, 0); }
    }

    void Start()
    {
        Mostra();
    }

    /// <summary>Conta mais uma jogada e grava.</summary>
    public void IncSeq()
    {
        PlayerPrefs.SetInt(CHAVE, Seq + 1);
        PlayerPrefs.Save();
        Mostra();
    }

    void Mostra()
    {
        if (txtSeq != null) txtSeq.text = Seq.ToString();
    }
}
