using System;
using System.Collections;
using BestHTTP;
using UnityEngine;

/// <summary>
/// Rearma as travas que o site solta pelo parametro destrava (acumulado, 6 = bingo forcado) e
/// destrava2 (bonus forcado do slot). Depois de usada (ou descartada) a liberacao, a trava local
/// fica pendente (-1, o sincronismo nao a sobrescreve) e travar_acumulado.php e chamado ate o
/// servidor responder OK; entao a trava volta a 0.
/// </summary>
public static class TravaBonus
{
    /// <summary>Rearma a trava do acumulado (destrava) depois de um bingo forcado.</summary>
    public static void RearmarAcumulado(Database dbase, string dispositivo)
    {
        if (dbase == null) return;
        dbase.SetDestrava(-1);
        Executor.Rodar(Travar(dispositivo, delegate { dbase.SetDestrava(0); }));
    }

    /// <summary>Rearma a trava do bonus forcado (destrava2) depois que o gerador o usou.</summary>
    public static void Rearmar(Database dbase, string dispositivo)
    {
        if (dbase == null) return;
        dbase.SetDestrava2(-1);
        Executor.Rodar(Travar(dispositivo, delegate { dbase.SetDestrava2(0); }));
    }

    static IEnumerator Travar(string dispositivo, Action travado)
    {
        if (Configs.Instance == null || Configs.Instance.Server == null) yield break;
        string url = Configs.Instance.Server.Address + "travar_acumulado.php?idprod=" + dispositivo;
        while (true)
        {
            HTTPRequest request = new HTTPRequest(new Uri(url));
            yield return request.Send();
            if (request.Response == null)
            {
                Debug.Log("WWW Error: " + url);
            }
            else if (request.Response.DataAsText.Trim().Equals("OK"))
            {
                Debug.Log("Travado!");
                travado();
                yield break;
            }
            else
            {
                Debug.Log("Server Error: " + url);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    // Objeto que sobrevive as trocas de cena e roda as chamadas ao servidor.
    class Executor : MonoBehaviour
    {
        static Executor instancia;

        public static void Rodar(IEnumerator rotina)
        {
            if (instancia == null)
            {
                GameObject go = new GameObject("TravaBonus");
                DontDestroyOnLoad(go);
                instancia = go.AddComponent<Executor>();
            }
            instancia.StartCoroutine(rotina);
        }
    }
}
