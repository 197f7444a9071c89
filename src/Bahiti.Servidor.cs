using System.Collections;
using UnityEngine;

/// <summary>
/// Bahiti, a parte que conversa com o servidor: o Update chama onServer a cada quadro; uma
/// consulta por vez (verificaServidor: credito do site, o -7 de pagamento pelo site e o
/// pagamento forcado da LockCheck). Tambem le de novo o credito quando entra um Pix.
/// </summary>
public partial class Bahiti
{
    bool consultandoServidor;
    PixManager pixAvisando;

    public IEnumerator onServer()
    {
        if (PixManager.instance != null && pixAvisando != PixManager.instance)
        {
            pixAvisando = PixManager.instance;
            pixAvisando.onPix -= OnPix;
            pixAvisando.onPix += OnPix;
        }
        if (consultandoServidor || server == null || dbase == null)
            yield break;
        consultandoServidor = true;
        try
        {
            yield return StartCoroutine(verificaServidor());
        }
        finally
        {
            consultandoServidor = false;
        }
    }
}
