using System.Collections;

/// <summary>
/// SilverBall, a parte que conversa com o servidor: o Update chama onServer a cada quadro; so uma
/// consulta roda por vez (CheckServerCredits: o credito do site, o -7 de pagamento pelo site e o
/// pagamento forcado da LockCheck), e o finally libera a proxima mesmo se ela for parada.
/// </summary>
public partial class SilverBall
{
    public IEnumerator onServer()
    {
        if (serverBusy || server == null || database == null) yield break;
        serverBusy = true;
        try
        {
            yield return StartCoroutine(CheckServerCredits());
        }
        finally
        {
            serverBusy = false;
        }
    }
}
