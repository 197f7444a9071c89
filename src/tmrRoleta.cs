using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Leguar.TotalJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Relogio das rodadas da roleta. As rodadas sao do servidor da roleta, as mesmas para todos os terminais:
/// roleta_rodada.php da a rodada aberta (numero, segundos de apostas, os cinco pendulos e os quentes e frios)
/// e roleta_resultado.php o numero sorteado de uma rodada. A contagem corre no terminal: faltando
/// fimApostas segundos as apostas fecham (not5sec) e no fim o numero da rodada vai para o giro (Sortea).
/// VerificaRodada pega o numero de uma rodada interrompida para refazer o giro (doReplay).
/// </summary>
public class tmrRoleta : MonoBehaviour
{
    public RouletteGame game;
    public Text txtRodada;
    public Text txtTempo;
    public float fimApostas = 5f;

    // pendulos ligados na rodada aberta
    public bool[] pendOn = new bool[5];
    // true enquanto ha rodada aberta para apostas
    public bool haveSort;

    int rodada;
    bool pausado;
    Coroutine ciclo;

    public void Init()
    {
        pausado = false;
        if (ciclo == null)
        {
            ciclo = StartCoroutine(Ciclo());
        }
    }

    public void reset()
    {
        if (ciclo != null)
        {
            StopCoroutine(ciclo);
        }
        haveSort = false;
        ciclo = StartCoroutine(Ciclo());
    }

    public void PauseTimer(bool p)
    {
        pausado = p;
    }

    /// <summary>Rodada interrompida: espera o numero dela no servidor e refaz o giro com as apostas restauradas.</summary>
    public void VerificaRodada(int r)
    {
        if (ciclo != null)
        {
            StopCoroutine(ciclo);
        }
        haveSort = false;
        ciclo = StartCoroutine(Refaz(r));
    }

    IEnumerator Ciclo()
    {
        haveSort = false;
        JSON aberta = null;
        while (aberta == null)
        {
            HTTPRequest req = new HTTPRequest(new Uri(Configs.Instance.Server.Address + "roleta_rodada.php?idprod=" + GlobalDatabase.Instance.DeviceID));
            yield return req.Send();
            aberta = Le(req);
            if (aberta == null || !aberta.ContainsKey("rodada"))
            {
                aberta = null;
                yield return new WaitForSeconds(1f);
            }
        }

        rodada = int.Parse(aberta.GetString("rodada"));
        float resta = int.Parse(aberta.GetString("tempo"));
        if (txtRodada != null) txtRodada.text = rodada.ToString();
        Pendulos(aberta);
        game.updateQuenteFrioServer(new List<int>(Numeros(aberta.GetString("quentes"))), new List<int>(Numeros(aberta.GetString("frios"))));
        haveSort = true;

        bool fechou = false;
        while (resta > 0f)
        {
            if (txtTempo != null) txtTempo.text = Mathf.CeilToInt(resta).ToString();
            yield return null;
            if (!pausado)
            {
                resta -= Time.deltaTime;
            }
            if (!fechou && resta <= fimApostas)
            {
                fechou = true;
                haveSort = false;
                game.not5sec();
            }
        }
        if (txtTempo != null) txtTempo.text = "0";

        int numero = -1;
        while (numero < 0)
        {
            JSON res = null;
            yield return Resultado(rodada, j => res = j);
            if (res != null && res.ContainsKey("numero"))
            {
                numero = Database.SafeInt(res.GetString("numero"));
            }
            if (numero < 0)
            {
                numero = -1;
                yield return new WaitForSeconds(1f);
            }
        }
        ciclo = null;
        game.Sortea(numero);
    }

    IEnumerator Refaz(int r)
    {
        rodada = r;
        if (txtRodada != null) txtRodada.text = r.ToString();
        int numero = -1;
        JSON res = null;
        while (numero < 0)
        {
            yield return Resultado(r, j => res = j);
            if (res != null && res.ContainsKey("numero"))
            {
                numero = Database.SafeInt(res.GetString("numero"));
            }
            if (numero < 0)
            {
                numero = -1;
                yield return new WaitForSeconds(1f);
            }
        }
        // os pendulos daquela rodada valem no giro refeito
        if (res.ContainsKey("pendulos"))
        {
            Pendulos(res);
        }
        ciclo = null;
        game.doReplay(numero);
    }

    IEnumerator Resultado(int r, Action<JSON> resposta)
    {
        HTTPRequest req = new HTTPRequest(new Uri(Configs.Instance.Server.Address + "roleta_resultado.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&rodada=" + r));
        yield return req.Send();
        resposta(Le(req));
    }

    void Pendulos(JSON dados)
    {
        int[] nums = Numeros(dados.GetString("pendulos"));
        int[] premios = Numeros(dados.GetString("premios"));
        int[] ligados = Numeros(dados.GetString("ativos"));
        pendOn = new bool[nums.Length];
        for (int i = 0; i < pendOn.Length; i++)
        {
            pendOn[i] = i < ligados.Length && ligados[i] == 1;
        }
        game.setPendulo(nums, premios);
    }

    static JSON Le(HTTPRequest req)
    {
        if (req.Response == null)
        {
            return null;
        }
        string texto = req.Response.DataAsText.Trim();
        if (!texto.StartsWith("{"))
        {
            Debug.Log("[tmrRoleta] servidor retornou: " + texto);
            return null;
        }
        return JSON.ParseString(texto);
    }

    static int[] Numeros(string lista)
    {
        if (string.IsNullOrEmpty(lista))
        {
            return new int[0];
        }
        string[] partes = lista.Split(',');
        int[] v = new int[partes.Length];
        for (int i = 0; i < partes.Length; i++)
        {
            v[i] = Database.SafeInt(partes[i]);
        }
        return v;
    }
}
