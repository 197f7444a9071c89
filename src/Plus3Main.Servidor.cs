using System.Collections;
using UnityEngine;

/// <summary>
/// Plus 3, a parte que conversa com o servidor: o Update chama onServer a cada quadro e so uma
/// consulta roda por vez (consultandoServidor). A consulta le o credito que o site mandou
/// (ServerGame.getValor, em creditos de bingo), o -7 do pagamento pelo site, e o pagamento
/// forcado da LockCheck, que encerra a rodada (EncerraPagamento) ate a trava sair.
/// </summary>
public partial class Plus3Main
{
    bool telaIniciada;

    public IEnumerator onServer()
    {
        if (!telaIniciada && pronto)
        {
            // a tela comeca limpa: o primeiro reset, antes de qualquer rodada, nao manda log
            telaIniciada = true;
            reset();
        }
        if (consultandoServidor || server == null || dbase == null)
            yield break;
        consultandoServidor = true;
        try
        {
            yield return StartCoroutine(ConsultaServidor());
        }
        finally
        {
            consultandoServidor = false;
        }
    }

    IEnumerator ConsultaServidor()
    {
        yield return new WaitForSeconds(0.1f);
        // pagamento forcado pela LockCheck: a rodada e encerrada e o premio pago
        if (LockCheck.instance != null && LockCheck.instance.sPgt && pagamentoRotina == null)
        {
            pagamentoRotina = StartCoroutine(EncerraPagamento());
        }
        yield return new WaitForSeconds(0.4f);

        int valor = (int)server.getValor();
        if (valor > 0)
        {
            // credito do site: vem em creditos de bingo, o banco guarda em centavos
            valor *= dbase.GetCentavosBingo();
            teclaCredito = 0;
            if (sPgt)
            {
                cancelarPagamento();
            }
            creditos += valor / variaveis.CurrentGameCoin;
            dbase.InsertCreditsFromExternal(valor, 2);
            server.resetValor();
        }
        else if (valor == -7)
        {
            // o site pediu o pagamento: abre a tela de pagamento, ou paga se ela ja esta aberta;
            // com rodada, auto ou premio pendente o pedido espera
            GlobalDatabase.MarcaOrigemSaida("site");
            if (!autoPlay && premio <= 0 && (sPgt || (ocioso && !sorteando)))
            {
                server.resetValor();
                helpScr.SetActive(false);
                RetirarPagamento();
            }
        }
    }
}
