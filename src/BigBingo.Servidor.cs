using System.Collections;
using UnityEngine;

/// <summary>
/// Big Bingo, a parte que conversa com o servidor: o Update chama onServer a cada quadro; uma
/// consulta por vez (VerificaServidor: credito do site, o -7 de pagamento pelo site e o
/// pagamento forcado da LockCheck). Tambem guarda o premio que ainda nao voltou para o credito
/// ("premio"), para o Launcher devolver se a rodada for cortada, e le de novo o credito quando
/// entra um Pix.
/// </summary>
public partial class BigBingo
{
    bool consultandoServidor;
    int premioGuardado = -1;
    bool timerIniciado;
    PixManager pixAvisando;

    public IEnumerator onServer()
    {
        if (!timerIniciado)
        {
            // o contador do modo demonstracao: 30 s parado sem credito mostra o demo
            timerIniciado = true;
            Invoke("gameTimer", 1);
        }
        GuardaPremioPendente();
        if (PixManager.instance != null && pixAvisando != PixManager.instance)
        {
            pixAvisando = PixManager.instance;
            pixAvisando.onPix -= OnPix;
            pixAvisando.onPix += OnPix;
        }
        if (consultandoServidor || server == null)
            yield break;
        consultandoServidor = true;
        try
        {
            yield return StartCoroutine(VerificaServidor());
        }
        finally
        {
            consultandoServidor = false;
        }
    }

    /// <summary>
    /// O premio da rodada fica gravado enquanto nao entra no credito. Paga grava o credito com o
    /// premio antes da contagem (busy), e dai o premio ja nao esta pendente.
    /// </summary>
    void GuardaPremioPendente()
    {
        int pendente = busy ? 0 : Ganho;
        if (pendente < 0)
            pendente = 0;
        if (pendente == premioGuardado)
            return;
        premioGuardado = pendente;
        PlayerPrefs.SetInt("premio", pendente);
        PrefsDisco.SalvarPremioPendente();
        PlayerPrefs.Save();
    }

    /// <summary>O Pix entrou direto no banco: o jogo rele o credito para nao grava-lo por cima.</summary>
    void OnPix()
    {
        GetDbValues();
    }
}
