using System.Collections;

public partial class ChampionIV
{
    /// <summary>
    /// Consulta o servidor (credito do site e pagamento pedido por ele, -7). O Update a chama todo
    /// quadro; so uma consulta roda por vez, e o finally libera a proxima mesmo se ela for parada.
    /// </summary>
    public IEnumerator onServer()
    {
        if (servidorOcupado) yield break;
        servidorOcupado = true;
        try
        {
            yield return StartCoroutine(ChecaServidor());
        }
        finally
        {
            servidorOcupado = false;
        }
    }
}
