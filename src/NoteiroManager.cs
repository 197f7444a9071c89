using System;
using Leguar.TotalJSON;
using UnityEngine;

/// <summary>
/// Noteiro (aceitador de cedulas). Fica vivo entre as cenas; o jogo aberto diz em Creditar o que
/// fazer com o valor de cada cedula aceita (em centavos). A configuracao vem do site, no objeto
/// "noteiro" dos parametros; sem ela o noteiro trabalha no modo local, aceitando as cedulas com o
/// valor que o aparelho informa.
/// </summary>
public class NoteiroManager : MonoBehaviour
{
    public static NoteiroManager instance;

    /// <summary>Credita o valor (centavos) no jogo aberto; devolve se o credito foi aceito.</summary>
    public static Func<int, bool> Creditar;

    public bool habilitado = true;
    public bool modoLocal = true;
    public int valorPulso = 100;        // centavos por pulso do aparelho
    public int maximoCedula = 0;        // maior cedula aceita (0 = qualquer)
    public bool testePedido;
    public int cedulasAceitas;
    public int totalCreditado;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    /// <summary>Configuracao do site: habilitado, valor_pulso, maximo_cedula (todos opcionais).</summary>
    public void AplicarConfig(JSON config)
    {
        modoLocal = false;
        if (config == null) return;
        if (config.ContainsKey("habilitado")) habilitado = Database.SafeInt(config.GetString("habilitado")) == 1;
        if (config.ContainsKey("valor_pulso"))
        {
            int v = Database.SafeInt(config.GetString("valor_pulso"));
            if (v > 0) valorPulso = v;
        }
        if (config.ContainsKey("maximo_cedula")) maximoCedula = Database.SafeInt(config.GetString("maximo_cedula"));
    }

    /// <summary>Sem configuracao do site: aceita as cedulas como o aparelho as informa.</summary>
    public void AplicarModoLocal()
    {
        modoLocal = true;
        habilitado = true;
    }

    /// <summary>O site pediu o teste do noteiro: a proxima cedula confirma que ele esta lendo.</summary>
    public void PedirTeste()
    {
        testePedido = true;
        Debug.Log("Noteiro: teste pedido pelo site");
    }

    /// <summary>O aparelho contou 'pulsos' pulsos de uma cedula.</summary>
    public void Pulsos(int pulsos)
    {
        NotaInserida(pulsos * valorPulso);
    }

    /// <summary>O aparelho aceitou uma cedula de 'valor' centavos.</summary>
    public bool NotaInserida(int valor)
    {
        if (!habilitado || valor <= 0) return false;
        if (maximoCedula > 0 && valor > maximoCedula) return false;
        if (testePedido)
        {
            testePedido = false;
            Debug.Log("Noteiro: teste ok, cedula de " + valor);
        }
        if (Creditar == null || !Creditar(valor)) return false;
        cedulasAceitas++;
        totalCreditado += valor;
        return true;
    }
}
