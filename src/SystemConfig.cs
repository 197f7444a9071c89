using System;
using UnityEngine;

/// <summary>
/// Configuracao da maquina lida pelos jogos: se o quiosque abre na tela principal, o modo das
/// teclas de credito, se o Pix esta liberado pelo site, o pais da maquina e as senhas das telas
/// escondidas. Uma so instancia, criada no primeiro acesso.
/// </summary>
public class SystemConfig : ScriptableObject
{
    static SystemConfig instance;

    // volta para a tela principal depois de ociosa
    public bool KioskStart = true;
    // 0: tecla P credita; 1 e 2: teclas 1 a 7 creditam valores diferentes
    public int InterfaceMode;
    // Pix liberado pelo site (pix_habilitado) e se o site ja respondeu
    public bool pixEnabled;
    public bool pixChecked;

    public static SystemConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = CreateInstance<SystemConfig>();
                instance.pixEnabled = PlayerPrefs.GetInt("pix_habilitado", 0) == 1;
            }
            return instance;
        }
    }

    // paises com texto e moeda proprios (PlayerPrefs "Country")
    public enum CountryName { Brazil, Portugal, Spain, France, England, Germany }

    [Serializable]
    public class CountryConfig
    {
        public CountryName Country;
    }

    Action<CountryConfig> onCountryUpdate;

    /// <summary>Avisa o pais da maquina; quem assina ja recebe o pais salvo (sem pais salvo, o Brasil, como os jogos o leem).</summary>
    public event Action<CountryConfig> OnCountryUpdate
    {
        add
        {
            onCountryUpdate += value;
            CountryName pais;
            if (Enum.TryParse(PlayerPrefs.GetString("Country", "Brazil"), out pais))
                value(new CountryConfig { Country = pais });
        }
        remove { onCountryUpdate -= value; }
    }

    // senha dos parametros (a mesma do painel de configuracao)
    public string ConfigurationPassword { get { return PlayerPrefs.GetString("ConfigurationPassword", "aaa"); } }

    // senha que leva ao menu de jogos
    public string GamesPassword { get { return PlayerPrefs.GetString("GamesPassword", "jogos"); } }
}
