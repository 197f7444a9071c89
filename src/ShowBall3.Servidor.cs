using System.Collections;
using UnityEngine;

/// <summary>
/// Show Ball, a parte que conversa com o servidor: o Update chama onServer a cada quadro; uma
/// consulta por vez (verificaServidor: credito do site, o -7 de pagamento pelo site e o
/// pagamento forcado da LockCheck). Na primeira chamada cria os selos da bola extra; e le de
/// novo o credito quando entra um Pix.
/// </summary>
public partial class ShowBall3
{
    PixManager pixAvisando;

    public IEnumerator onServer()
    {
        criaSelos();
        if (PixManager.instance != null && pixAvisando != PixManager.instance)
        {
            pixAvisando = PixManager.instance;
            pixAvisando.onPix -= onPix;
            pixAvisando.onPix += onPix;
        }
        if (servidorOcupado || server == null || dbase == null)
            yield break;
        servidorOcupado = true;
        try
        {
            yield return StartCoroutine(verificaServidor());
        }
        finally
        {
            servidorOcupado = false;
        }
    }
}
