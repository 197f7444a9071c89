/*
 * Builds and runs the auto-play settings panel: Criar creates the hidden panel with its texts and
 * five buttons wired to this component, Mostrar loads a choice and the callbacks and shows it, the
 * buttons change the choice, and Confirmar or Cancelar hides it and reports back. The amount is
 * kept between 1 and maximo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tela do automatico do Champion 2, montada em codigo: se compra bolas extras e ate quantas
/// (1 ate o maximo). Confirmar inicia o automatico com a escolha; cancelar desliga.
/// </summary>
public class AutoConfigCH2 : MonoBehaviour
{
    public Text txtCompra;

    public Text txtQuantidade;

    private bool compraExtras = true;

    private int quantidade = 1;

    /// <summary>
    /// Upper bound for quantidade, set by Criar; Mostrar and MaisExtras clamp to it.
    /// </summary>
    private int maximo = 3;

    private Action<bool, int> aoConfirmar;

    private Action aoCancelar;

    public static AutoConfigCH2 Criar(Transform parent, Font font, int maxExtras)
    {
        GameObject painel = new GameObject("AutoConfigCH2");
        painel.transform.SetParent(parent, false);
        AutoConfigCH2 cfg = painel.AddComponent<AutoConfigCH2>();
        // At least 1, so a maxExtras of 0 or below still allows one extra and keeps the 1 to
        // maximo range non-empty.
        cfg.maximo = Mathf.Max(1, maxExtras);
        CriarTexto(painel.transform, "lblAutoConfig", font, "AUTOMATICO");
        cfg.txtCompra = CriarTexto(painel.transform, "txtCompraExtras", font, string.Empty);
        cfg.txtQuantidade = CriarTexto(painel.transform, "txtQtdExtras", font, string.Empty);
        CriarBotao(painel.transform, "btnCompraExtras", font, "EXTRAS", cfg.AlternarCompra);
        CriarBotao(painel.transform, "btnMaisExtras", font, "+", cfg.MaisExtras);
        CriarBotao(painel.transform, "btnMenosExtras", font, "-", cfg.MenosExtras);
        CriarBotao(painel.transform, "btnConfirmaAuto", font, "OK", cfg.Confirmar);
        CriarBotao(painel.transform, "btnCancelaAuto", font, "X", cfg.Cancelar);
        // The panel starts hidden until Mostrar shows it.
        painel.SetActive(false);
        return cfg;
    }

    private static Text CriarTexto(Transform parent, string nome, Font font, string texto)
    {
        GameObject obj = new GameObject(nome);
        obj.transform.SetParent(parent, false);
        Text t = obj.AddComponent<Text>();
        t.font = font;
        t.text = texto;
        return t;
    }

    private static void CriarBotao(Transform parent, string nome, Font font, string texto, UnityEngine.Events.UnityAction acao)
    {
        GameObject obj = new GameObject(nome);
        obj.transform.SetParent(parent, false);
        obj.AddComponent<Image>();
        Button b = obj.AddComponent<Button>();
        b.onClick.AddListener(acao);
        CriarTexto(obj.transform, "lbl" + nome, font, texto);
    }

    public void Mostrar(bool buyExtras, int maxExtras, Action<bool, int> onOk, Action onCancel)
    {
        compraExtras = buyExtras;
        // The caller's amount is clamped into range: with maximo 3, a request of 5 shows 3 and a
        // request of 0 shows 1.
        quantidade = Mathf.Clamp(maxExtras, 1, maximo);
        aoConfirmar = onOk;
        aoCancelar = onCancel;
        Atualizar();
        gameObject.SetActive(true);
    }

    public void AlternarCompra()
    {
        compraExtras = !compraExtras;
        Atualizar();
    }

    public void MaisExtras()
    {
        quantidade = Mathf.Min(maximo, quantidade + 1);
        Atualizar();
    }

    public void MenosExtras()
    {
        // Stops at 1: pressing minus at 1 leaves 1.
        quantidade = Mathf.Max(1, quantidade - 1);
        Atualizar();
    }

    public void Confirmar()
    {
        // Hiding comes before the callback, so a callback that calls Mostrar again leaves the
        // panel open.
        gameObject.SetActive(false);
        if (aoConfirmar != null)
        {
            aoConfirmar(compraExtras, quantidade);
        }
    }

    public void Cancelar()
    {
        gameObject.SetActive(false);
        if (aoCancelar != null)
        {
            aoCancelar();
        }
    }

    /// <summary>
    /// Redraws both texts from the current state; each handler that changes a value calls it
    /// afterwards.
    /// </summary>
    private void Atualizar()
    {
        if (txtCompra != null)
        {
            txtCompra.text = "COMPRAR EXTRAS: " + (compraExtras ? "SIM" : "NAO");
        }
        if (txtQuantidade != null)
        {
            txtQuantidade.text = "EXTRAS: " + quantidade;
        }
    }
}
