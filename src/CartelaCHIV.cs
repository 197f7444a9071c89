using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cartela do Champion IV: 5 roletes (spinners) com um digito cada. Aberta, ela joga com a aposta por
/// cartela; enquanto as bolas saem, marca a maior sequencia que ja fez; no fim, paga a sequencia que
/// mais paga (CHIVMath) ou, com os 5 digitos em sequencia e o acumulado ligado, o acumulado.
/// </summary>
public class CartelaCHIV : MonoBehaviour
{
    public SpinnerCHIV[] spinners;
    public GameObject tampa;            // cobre a cartela fechada
    public GameObject marcaAcumulado;   // aparece quando a cartela concorre ao acumulado
    public Button btnNumerar;
    public Text txtAposta;
    public Text txtAcumulado;
    public Text txtPremio;

    public bool isOpen = true;
    public bool isJackpot;
    public bool pagouAcumulado;

    // Avisa que o jogador trocou os numeros da cartela (o jogo tira as bolas da rodada anterior).
    public event Action onCartelaChanged;

    int aposta = 1;
    int acumulado;
    int premioFinal;
    int[] bolas = new int[0];
    bool podeMexer = true;

    public bool interactable
    {
        get { return podeMexer; }
        set
        {
            podeMexer = value;
            if (btnNumerar != null) btnNumerar.interactable = value;
        }
    }

    public int[] GetNumeros()
    {
        int[] n = new int[spinners.Length];
        for (int i = 0; i < spinners.Length; i++) n[i] = spinners[i].numero;
        return n;
    }

    public void ResetCartela()
    {
        foreach (SpinnerCHIV s in spinners) s.Marcar(false);
        bolas = new int[0];
        premioFinal = 0;
        pagouAcumulado = false;
        if (txtPremio != null) txtPremio.text = string.Empty;
    }

    /// <summary>A bola da posicao pos saiu com o numero num: marca a maior sequencia da cartela ate aqui.</summary>
    public void checkNumber(int num, int pos)
    {
        if (pos >= bolas.Length) Array.Resize(ref bolas, pos + 1);
        bolas[pos] = num;
        if (!isOpen) return;

        int inicio;
        int n = CHIVMath.MaiorSequencia(GetNumeros(), bolas, out inicio);
        for (int i = 0; i < spinners.Length; i++) spinners[i].Marcar(i < n);
    }

    /// <summary>
    /// Premio da cartela nas bolas sorteadas, em creditos. Os 5 digitos em sequencia sao a linha
    /// (jackpotBingo); com o acumulado ligado ela paga o acumulado. Outra sequencia paga a tabela vezes
    /// a aposta, vezes o multiplicador quando a bola colorida esta nela. prizeLevel e o tamanho da
    /// sequencia paga (-1 sem premio).
    /// </summary>
    public int getFinalPrize(int[] numeros, int colorMul, int colorIdx, out bool jackpotBingo, out int prizeLevel)
    {
        jackpotBingo = false;
        prizeLevel = -1;
        premioFinal = 0;
        pagouAcumulado = false;
        if (!isOpen) return 0;

        int tamanho, inicio;
        int vezes = CHIVMath.MelhorPremio(GetNumeros(), numeros, out tamanho, out inicio);
        if (vezes <= 0) return 0;

        prizeLevel = tamanho;
        if (tamanho >= CHIVMath.DigitosCartela)
        {
            jackpotBingo = true;
            if (isJackpot && acumulado > 0)
            {
                premioFinal = acumulado;
                pagouAcumulado = true;
            }
        }

        if (!pagouAcumulado)
        {
            premioFinal = vezes * aposta;
            if (colorIdx >= inicio && colorIdx < inicio + tamanho) premioFinal *= Mathf.Max(1, colorMul);
        }

        if (txtPremio != null) txtPremio.text = premioFinal.ToString();
        return premioFinal;
    }

    /// <summary>O premio da ultima rodada (o log da jogada).</summary>
    public int getFinalPrize()
    {
        return premioFinal;
    }

    public void setBet(int valor, int pote)
    {
        aposta = valor;
        if (txtAposta != null) txtAposta.text = valor.ToString();
        setAcumulado(pote);
    }

    public void setAcumulado(int pote)
    {
        acumulado = pote;
        if (txtAcumulado != null) txtAcumulado.text = pote.ToString();
    }

    public void enableJackpot(bool v)
    {
        isJackpot = v;
        if (marcaAcumulado != null) marcaAcumulado.SetActive(v);
    }

    public void ToggleMode(bool aberta)
    {
        isOpen = aberta;
        if (tampa != null) tampa.SetActive(!aberta);
        ResetCartela();
    }

    /// <summary>Novos numeros escolhidos pelo jogador.</summary>
    public void RandomizeCard()
    {
        RandomizeCardInterno();
        if (onCartelaChanged != null) onCartelaChanged();
    }

    /// <summary>Novos numeros, sem avisar (o inicio do jogo).</summary>
    public void RandomizeCardInterno()
    {
        foreach (SpinnerCHIV s in spinners) s.SetNumero(UnityEngine.Random.Range(0, 10));
        ResetCartela();
    }
}
