using System.Collections;

/// <summary>
/// Turbo90, a parte que conversa com o servidor: o Update chama onServer a cada quadro; uma consulta
/// por vez (atualizaSaidas: o credito mandado pelo site, o -7 de pagamento pelo site e o pagamento
/// forcado da LockCheck).
/// </summary>
public partial class TurboScript
{
    public IEnumerator onServer()
    {
        if (servidorOcupado || server == null)
            yield break;
        servidorOcupado = true;
        try
        {
            yield return StartCoroutine(atualizaSaidas());
        }
        finally
        {
            servidorOcupado = false;
        }
    }
}
