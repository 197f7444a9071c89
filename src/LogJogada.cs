using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using UnityEngine;

/// <summary>
/// Log das jogadas: cada rodada (bingo, slot ou luz) vira um registro mandado ao servidor
/// (add_logjogada.php), um por vez, na ordem. Enquanto o servidor nao confirma, o registro fica
/// guardado no aparelho e sai de novo no proximo envio ou em CheckPendences.
/// </summary>
public class LogJogada : MonoBehaviour
{
    public static LogJogada instance;

    // Nome do jogo no log quando o jogo usa outro nome que o passado em setLastParms.
    public string altGameName;

    const string PP_SEQ = "logJogadaSeq";
    const string PP_QTD = "logJogadaPend";
    const string PP_ITEM = "logJogadaPend_";

    // registros que o servidor ainda nao confirmou (a query de cada um)
    List<string> pendentes = new List<string>();
    bool enviando;

    // rodada em andamento
    string tipo;
    string jogo;
    int creditoInicial;
    int aposta;
    int linhas;
    bool auto;
    string detalhes = string.Empty;
    List<string> extras = new List<string>();
    string dispositivo;

    public int Pendentes
    {
        get { return pendentes.Count; }
    }

    void Awake()
    {
        instance = this;
        Restaurar();
    }

    void Start()
    {
        CheckPendences();
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    // ---- bingo ----

    /// <summary>Inicio de uma rodada de bingo: credito, aposta, cartelas abertas, bolas sorteadas e os numeros das cartelas.</summary>
    public void initBingo(int creditos, int valorAposta, int[] cartelas, int[] bolas, int[] cartela1, int[] cartela2, int[] cartela3, int[] cartela4, bool modoAuto, string nomeJogo)
    {
        Novo("bingo", nomeJogo, creditos, valorAposta, modoAuto);
        detalhes = "cartelas=" + Lista(cartelas) + ";bolas=" + Lista(bolas) + ";c1=" + Lista(cartela1) + ";c2=" + Lista(cartela2)
            + ";c3=" + Lista(cartela3) + ";c4=" + Lista(cartela4);
    }

    /// <summary>Bola extra comprada: posicao, numero e preco.</summary>
    public void addExtra(int indice, int bola, int preco)
    {
        extras.Add(indice + ":" + bola + ":" + preco);
    }

    /// <summary>Fim da rodada de bingo: premio de cada cartela, premio total, acumulado e credito final; manda o registro.</summary>
    public void sendBingoLog(int premio1, int premio2, int premio3, int premio4, int premio, double acumulado, int creditoFinal)
    {
        if (tipo != "bingo") Novo("bingo", null, 0, 0, false);
        string fim = "premios=" + premio1 + "," + premio2 + "," + premio3 + "," + premio4 + ";acumulado=" + acumulado.ToString(System.Globalization.CultureInfo.InvariantCulture);
        Enviar(premio, creditoFinal, fim);
    }

    // ---- slot ----

    /// <summary>Inicio de um giro: simbolos na tela, acumulados, aparelho, aposta, linhas e credito.</summary>
    public void setSlot(int[,] simbolos, double[] acumulados, string idProd, int valorAposta, int qtdLinhas, int credito)
    {
        Novo("slot", null, credito, valorAposta, false);
        linhas = qtdLinhas;
        dispositivo = idProd;
        StringBuilder sb = new StringBuilder();
        if (simbolos != null)
        {
            for (int i = 0; i < simbolos.GetLength(0); i++)
            {
                if (i > 0) sb.Append('|');
                for (int j = 0; j < simbolos.GetLength(1); j++)
                {
                    if (j > 0) sb.Append(',');
                    sb.Append(simbolos[i, j]);
                }
            }
        }
        string acums = string.Empty;
        if (acumulados != null)
        {
            for (int i = 0; i < acumulados.Length; i++)
                acums += (i > 0 ? "," : string.Empty) + acumulados[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        detalhes = "simbolos=" + sb + ";acumulados=" + acums;
    }

    /// <summary>Fim do giro: premio, credito final, jogo, modo automatico e bonus pagos; manda o registro.</summary>
    public void setLastParms(int premio, int credito, string nomeJogo, bool modoAuto, int[] bonusPagos)
    {
        if (tipo != "slot") Novo("slot", null, credito, 0, modoAuto);
        jogo = string.IsNullOrEmpty(altGameName) ? nomeJogo : altGameName;
        auto = modoAuto;
        Enviar(premio, credito, "bonus=" + Lista(bonusPagos));
    }

    // ---- luz (Copa) ----

    /// <summary>Inicio de uma rodada de luz: credito, apostas por figura, potes, modo, jogo e a posicao inicial.</summary>
    public void initLuz(int creditos, int[] apostas, int[] potes, bool modoAuto, string nomeJogo, int posicaoInicial)
    {
        int total = 0;
        if (apostas != null) foreach (int a in apostas) total += a;
        Novo("luz", nomeJogo, creditos, total, modoAuto);
        detalhes = "apostas=" + Lista(apostas) + ";potes=" + Lista(potes) + ";inicio=" + posicaoInicial;
    }

    /// <summary>Fim da rodada de luz: ganho, bonus pagos, credito final, posicao de parada e a moeda; manda o registro.</summary>
    public void sendLuzLog(int ganho, int[] bonusPago, int creditos, int posicaoParada, int moeda)
    {
        if (tipo != "luz") Novo("luz", null, 0, 0, false);
        Enviar(ganho, creditos, "bonus=" + Lista(bonusPago) + ";parada=" + posicaoParada + ";moeda=" + moeda);
    }

    // ---- envio ----

    /// <summary>Manda de novo os registros que ficaram sem confirmacao.</summary>
    public void CheckPendences()
    {
        if (pendentes.Count > 0 && !enviando && isActiveAndEnabled)
            StartCoroutine(EnviarPendentes());
    }

    void Novo(string novoTipo, string nomeJogo, int credito, int valorAposta, bool modoAuto)
    {
        tipo = novoTipo;
        jogo = nomeJogo;
        creditoInicial = credito;
        aposta = valorAposta;
        linhas = 0;
        auto = modoAuto;
        detalhes = string.Empty;
        extras.Clear();
        dispositivo = null;
    }

    void Enviar(int premio, int creditoFinal, string fim)
    {
        int seq = PlayerPrefs.GetInt(PP_SEQ, 0) + 1;
        PlayerPrefs.SetInt(PP_SEQ, seq);

        string idprod = !string.IsNullOrEmpty(dispositivo) ? dispositivo
            : GlobalDatabase.Instance != null ? GlobalDatabase.Instance.DeviceID : string.Empty;
        string dados = detalhes + (extras.Count > 0 ? ";extras=" + string.Join(",", extras.ToArray()) : string.Empty) + ";" + fim;
        string query = "idprod=" + Uri.EscapeDataString(idprod ?? string.Empty)
            + "&seq=" + seq
            + "&tipo=" + tipo
            + "&jogo=" + Uri.EscapeDataString(jogo ?? string.Empty)
            + "&credito_inicial=" + creditoInicial
            + "&aposta=" + aposta
            + "&linhas=" + linhas
            + "&premio=" + premio
            + "&credito=" + creditoFinal
            + "&auto=" + (auto ? 1 : 0)
            + "&dados=" + Uri.EscapeDataString(dados);

        pendentes.Add(query);
        Persistir();
        tipo = null;
        extras.Clear();
        CheckPendences();
    }

    IEnumerator EnviarPendentes()
    {
        enviando = true;
        while (pendentes.Count > 0)
        {
            string query = pendentes[0];
            string url = Configs.Instance.Server.Address + "add_logjogada.php?" + query;
            HTTPRequest request;
            try
            {
                request = new HTTPRequest(new Uri(url));
            }
            catch (Exception e)
            {
                Debug.Log("[LogJogada] URL invalida: " + url + " " + e.Message);
                break;
            }
            request.ConnectTimeout = TimeSpan.FromSeconds(6);
            yield return request.Send();

            if (request.Response == null)
            {
                Debug.Log("WWW Error: " + url);
                break;
            }
            string texto = request.Response.DataAsText.Trim();
            if (!texto.StartsWith("OK"))
            {
                Debug.Log("[LogJogada] servidor recusou: " + texto);
                break;
            }
            pendentes.RemoveAt(0);
            Persistir();
        }
        enviando = false;
    }

    void Persistir()
    {
        int antes = PlayerPrefs.GetInt(PP_QTD, 0);
        for (int i = pendentes.Count; i < antes; i++) PlayerPrefs.DeleteKey(PP_ITEM + i);
        for (int i = 0; i < pendentes.Count; i++) PlayerPrefs.SetString(PP_ITEM + i, pendentes[i]);
        PlayerPrefs.SetInt(PP_QTD, pendentes.Count);
        PlayerPrefs.Save();
    }

    void Restaurar()
    {
        pendentes.Clear();
        int qtd = PlayerPrefs.GetInt(PP_QTD, 0);
        for (int i = 0; i < qtd; i++)
        {
            string query = PlayerPrefs.GetString(PP_ITEM + i, string.Empty);
            if (!string.IsNullOrEmpty(query)) pendentes.Add(query);
        }
    }

    static string Lista(int[] valores)
    {
        if (valores == null) return string.Empty;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < valores.Length; i++)
        {
            if (i > 0) sb.Append(',');
            sb.Append(valores[i]);
        }
        return sb.ToString();
    }

    // ---- roleta ----

    /// <summary>Rodada da roleta: credito antes das apostas, total apostado, ganho, credito final, jogo e o detalhe; manda o registro.</summary>
    public void sendRoletaLog(int creditos, int valorAposta, int ganho, int creditoFinal, string nomeJogo, string dados)
    {
        Novo("roleta", nomeJogo, creditos, valorAposta, false);
        detalhes = dados;
        Enviar(ganho, creditoFinal, "ganho=" + ganho);
    }
}
