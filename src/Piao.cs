using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// O piao do Hot Bingo, o bonus que para o sorteio. O HotBingoRaffleManager diz, a cada rodada, se
/// o piao vem e em que bola; nessa bola o piao aparece, segura o sorteio (varcolorHot.pausa) e gira
/// pelos multiplicadores, um a cada passo (varcolorHot.mult e o que esta sob o ponteiro). O botao
/// Jogar (HotBingo.joga) o para: pede a parada (varcolorHot.pararpiao) e calcula premioPiao, a
/// aposta vezes o multiplicador. O piao entao para (varcolorHot.parou), paga esse premio no credito
/// do jogo e na leitura (premiado), e solta o sorteio. Sem ninguem o parar, ele para sozinho no fim
/// do tempo, pela mesma conta.
/// </summary>
public class Piao : MonoBehaviour
{
    public HotBingoRaffleManager raffleManager;
    public HotBingo jogo;

    public GameObject telaPiao;
    public Text txtMult;
    public Text txtPremio;
    public AudioSource sndGiro;
    public AudioSource sndPremio;

    // os setores do piao, na ordem em que passam pelo ponteiro
    public int[] multiplicadores = new int[] { 2, 5, 3, 10, 2, 20, 3, 5, 2, 50 };
    // tempo de cada setor sob o ponteiro, o tempo que ele gira sozinho e o tempo que o premio fica na tela
    public float passo = 0.1f;
    public float tempoMaximo = 10f;
    public float tempoPremio = 2f;

    int rodadaVista = -1;
    int bolaPiao = -1;
    bool girando;
    bool pagando;
    int setor;
    float proximoSetor;
    float fimDoGiro;

    void Start()
    {
        if (jogo == null) jogo = FindObjectOfType<HotBingo>();
        if (telaPiao != null) telaPiao.SetActive(false);
    }

    void Update()
    {
        if (raffleManager == null || jogo == null) return;

        if (girando)
        {
            Gira();
            return;
        }
        if (pagando) return;

        // uma rodada nova: o sorteio diz se o piao vem e em que bola
        if (raffleManager.RodadaAberta && raffleManager.Rodadas != rodadaVista)
        {
            rodadaVista = raffleManager.Rodadas;
            bolaPiao = raffleManager.SorteiaPiao();
        }
        if (bolaPiao >= 0 && raffleManager.RodadaAberta && jogo.sorteadas >= bolaPiao && jogo.sorteadas < 30)
        {
            bolaPiao = -1;
            Comeca();
        }
    }

    void Comeca()
    {
        girando = true;
        varcolorHot.pararpiao = false;
        varcolorHot.parou = false;
        varcolorHot.pausa = true;
        setor = Random.Range(0, multiplicadores.Length);
        varcolorHot.mult = multiplicadores[setor];
        proximoSetor = Time.time + passo;
        fimDoGiro = Time.time + tempoMaximo;
        jogo.premioPiao = 0;
        if (telaPiao != null) telaPiao.SetActive(true);
        if (txtPremio != null) txtPremio.text = string.Empty;
        mostraMult();
        if (sndGiro != null) sndGiro.Play();
        // o botao Jogar para o piao
        jogo.btnJoga.GetComponent<Button>().interactable = true;
        jogo.txtJoga.text = Idioma.Get("Stop");
    }

    void Gira()
    {
        if (varcolorHot.pararpiao || Time.time >= fimDoGiro)
        {
            Para();
            return;
        }
        if (Time.time >= proximoSetor)
        {
            setor = (setor + 1) % multiplicadores.Length;
            varcolorHot.mult = multiplicadores[setor];
            proximoSetor = Time.time + passo;
            mostraMult();
        }
    }

    void Para()
    {
        girando = false;
        pagando = true;
        varcolorHot.pararpiao = false;
        varcolorHot.parou = true;
        if (sndGiro != null) sndGiro.Stop();

        // premioPiao vem do HotBingo (joga), com o multiplicador em que o jogador parou
        int premio = jogo.premioPiao;
        if (premio <= 0)
        {
            premio = jogo.valorAposta * varcolorHot.mult;
            jogo.premioPiao = premio;
        }
        if (premio > 0)
        {
            jogo.credito += premio;
            jogo.dbase.SetCredito(jogo.credito, variaveis.CurrentGameCoin);
            jogo.dbase.IncreasePremiado(premio * variaveis.CurrentGameCoin);
            raffleManager.PagouPiao(premio);
            if (sndPremio != null) sndPremio.Play();
        }
        if (txtPremio != null) txtPremio.text = premio.ToString();
        jogo.btnJoga.GetComponent<Button>().interactable = false;
        jogo.txtJoga.text = Idioma.Get("Play");
        Invoke("Solta", tempoPremio);
    }

    // tira o piao da tela e deixa o sorteio seguir
    void Solta()
    {
        pagando = false;
        if (telaPiao != null) telaPiao.SetActive(false);
        varcolorHot.pausa = false;
    }

    void mostraMult()
    {
        if (txtMult != null) txtMult.text = "x" + varcolorHot.mult;
    }
}
