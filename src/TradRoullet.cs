using UnityEngine;

/// <summary>
/// Mensagens da roleta nos tres idiomas (0 portugues, 1 ingles, 2 espanhol), indexadas pelo idioma;
/// "%c" e trocado pelo limite de fichas.
/// </summary>
public class TradRoullet : MonoBehaviour
{
    public string[] chipLimit = { "LIMITE DE %c FICHAS NA MESA", "LIMIT OF %c CHIPS ON THE TABLE", "LÍMITE DE %c FICHAS EN LA MESA" };
    public string[] noCredit = { "CRÉDITO INSUFICIENTE", "NOT ENOUGH CREDIT", "CRÉDITO INSUFICIENTE" };
    public string[] makeBet = { "FAÇA SUA APOSTA", "PLACE YOUR BETS", "HAGA SU APUESTA" };
    public string[] coinLimit = { "LIMITE DE %c FICHAS NESTA APOSTA", "LIMIT OF %c CHIPS ON THIS BET", "LÍMITE DE %c FICHAS EN ESTA APUESTA" };
    public string[] goodLuck = { "BOA SORTE!", "GOOD LUCK!", "¡BUENA SUERTE!" };
    public string[] noBets = { "APOSTAS ENCERRADAS", "NO MORE BETS", "NO VA MÁS" };
    public string[] paying = { "PAGANDO...", "PAYING...", "PAGANDO..." };
    public string[] pago = { "PAGO: ", "PAID: ", "PAGADO: " };

    int lang;

    /// <summary>Texto de premio pago no idioma atual (o valor vem em seguida).</summary>
    public string getPago()
    {
        return pago[lang];
    }

    public void UpLang(int l)
    {
        lang = Mathf.Clamp(l, 0, pago.Length - 1);
    }
}
