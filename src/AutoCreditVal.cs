/*
 * Each time the component is enabled, it picks a culture and writes the current game coin into
 * txtCoin as a currency amount without its symbol. A coin value of -1 shows "M" instead.
 */
using System.Globalization;
using UnityEngine.UI;
using UnityEngine;

public class AutoCreditVal : MonoBehaviour
{
    CultureInfo info;

    public Text txtCoin;

    void OnEnable()
    {

        info = new CultureInfo("pt-BR");
        definePais();
        txtCoin.text = formatSimble();
    }

    private string formatSimble()
    {

        if (variaveis.CurrentGameCoin == -1)
            return "M";

        // The symbol is stripped using the symbol of whichever culture definePais chose, so only
        // the number and separators remain.
        return valorFormatado((int)(float)variaveis.CurrentGameCoin).Replace(info.NumberFormat.CurrencySymbol, "");

    }

    /// <summary>
    /// Currency codes 188 and 47 multiply by 10, so 5 becomes 50 units. Every other code treats the
    /// value as cents, so 250 becomes 2,50.
    /// </summary>
    public string valorFormatado(int valor)
    {

        if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47)
        {
            return (valor * 10f).ToString("C", info);

        }
        else
        {

            return (valor / 100.0f).ToString("C", info);
        }
    }

    /// <summary>
    /// The final if/else chain always assigns info, so the effective culture depends only on
    /// cfgMoeda: 188 gives es-PY, 47 gives es-CL, 69 gives en-US and anything else pt-BR.
    /// </summary>
    private void definePais()
    {


        string pais = PlayerPrefs.GetString("Country", "");

        if (pais == "Brazil")
        {
            info = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        else if (pais == "Portugal")
        {
            info = CultureInfo.CreateSpecificCulture("pt-PT");
        }
        else if (pais == "Spain")
        {
            info = CultureInfo.CreateSpecificCulture("es-ES");
        }
        else if (pais == "France")
        {
            info = CultureInfo.CreateSpecificCulture("fr-FR");
        }
        else if (pais == "England")
        {
            info = CultureInfo.CreateSpecificCulture("en-GB");
        }
        else if (pais == "Germany")
        {
            info = CultureInfo.CreateSpecificCulture("de-DE");
        }


        if (Configs.Instance.cfgMoeda == 188)
        {

            info = CultureInfo.CreateSpecificCulture("es-PY");

        }
        else if (Configs.Instance.cfgMoeda == 47)
        {

            info = CultureInfo.CreateSpecificCulture("es-CL");


        }
        else if (Configs.Instance.cfgMoeda == 69)
        {
            info = CultureInfo.CreateSpecificCulture("en-US");

        }
        else
        {

            info = CultureInfo.CreateSpecificCulture("pt-BR");

        }



    }

    // Update is called once per frame
    void Update()
    {

    }
}
