using Leguar.TotalJSON;
using UnityEngine;

/// <summary>
/// Configuracao global do aplicativo: o servidor do clube (ServerConfigs), a moeda, o botao cobrar
/// e se este build e a roleta. Uma so instancia, criada no primeiro acesso.
/// </summary>
public class Configs : ScriptableObject
{
    static Configs instance;

    public ServerConfigs Server;
    // 33 BRL, 188 PYG, 47 CLP, 69 USD
    public int cfgMoeda = 33;
    public bool showCobrar = true;
    public bool isRoulette;

    public static Configs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = CreateInstance<Configs>();
                instance.Server = CreateInstance<ServerConfigs>();
            }
            return instance;
        }
    }

    /// <summary>Le do servidor se o botao cobrar aparece (creditoteclado); true quando mudou.</summary>
    public static bool AplicarPermissaoCobrar(JSON dados)
    {
        if (dados == null || !dados.ContainsKey("creditoteclado"))
        {
            return false;
        }
        bool mostrar = Database.SafeInt(dados.GetString("creditoteclado")) == 1;
        bool mudou = mostrar != Instance.showCobrar;
        Instance.showCobrar = mostrar;
        return mudou;
    }

    /// <summary>Mostra ou esconde os botoes cobrar conforme a permissao atual.</summary>
    public static void AtualizarBotoesCobrar(GameObject[] botoes)
    {
        if (botoes == null)
        {
            return;
        }
        foreach (GameObject b in botoes)
        {
            if (b != null) b.SetActive(Instance.showCobrar);
        }
    }
}
