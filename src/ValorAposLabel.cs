using UnityEngine;
using UnityEngine.UI;

// ============================================================================
// VALOR APÓS O RÓTULO  —  prefixo TEXTO + VALOR (multilíngue)
// ----------------------------------------------------------------------------
// Coloca o VALOR ao lado do RÓTULO e, quando o rótulo muda de tamanho
// (APOSTA / BET / APUESTA), recalcula a posição do valor sozinho.
//
// COMO USAR (sem mexer em quem chama int/string no código):
//   rotulo -> Text que guarda o prefixo  (ex: rot_aposta)
//   valor  -> Text cujo CONTEÚDO o código atualiza (ex: val_aposta)
//             se vier vazio usa o próprio Text deste objeto
//   Anexa o componente NO OBJETO DO VALOR
// ============================================================================
[AddComponentMenu("Kiosk/Valor apos label")]
public class ValorAposLabel : MonoBehaviour
{
    [Tooltip("Text do rotulo, ex: APOSTA / BET / APUESTA")]
    public Text rotulo;
    [Tooltip("Text do valor. Se vazio, usa o Text deste objeto.")]
    public Text valor;
    [Tooltip("Se preenchido, IGNORA a largura do rotulo e alinha o valor na MESMA coluna deste outro valor " +
             "(ex: alinhar a aposta pela coluna do credito)")]
    public Text alinharColunaCom;
    [Tooltip("Espaco em pixels entre o fim do rotulo e o inicio do valor")]
    public float espaco = 14f;
    [Tooltip("Marque se o valor deve ficar na MESMA linha (y) do rotulo")]
    public bool alinharNaLinha = true;

    // ---- caches: o LateUpdate so mexe no RectTransform quando o texto/tamanho do rotulo muda
    private string textoRotuloCacheado;
    /// <summary>
    /// -1 never matches a real width, so the first LateUpdate always places the value.
    /// </summary>
    private float larguraRotuloCacheada = -1f;

    void Awake()
    {
        // Awake runs before any LateUpdate, so the fallback is set before the first placement.
        if (valor == null) valor = GetComponent<Text>();
    }

    // LateUpdate = roda DEPOIS do codigo que ja escreveu o texto do valor este frame.
    void LateUpdate()
    {
        if (valor == null) return;

        // ---- MODO COLUNA: alinha o valor pela coluna do outro texto (ex: aposta x credito)
        if (alinharColunaCom != null)
        {
            RectTransform rtA = alinharColunaCom.rectTransform;
            RectTransform rtV = valor.rectTransform;
            // Anchored positions only compare within the same parent; with different parents
            // nothing is moved.
            if (rtA.parent != rtV.parent) return;   // evita conserto errado se forem de pais diferentes

            Vector2 posV = rtV.anchoredPosition;
            if (!Mathf.Approximately(posV.x, rtA.anchoredPosition.x))
            {
                posV.x = rtA.anchoredPosition.x;
                rtV.anchoredPosition = posV;
            }
            // Copying the alignment makes both texts grow from the same edge, so the column stays
            // aligned.
            if (valor.alignment != alinharColunaCom.alignment) valor.alignment = alinharColunaCom.alignment;
            return;
        }

        if (rotulo == null) return;

        // ---- Largura do rotulo
        float larguraRotulo = LarguraUsada(rotulo);

        // ---- So recalcula quando o rotulo muda (texto ou largura) — economiza nas frames sem mudanca
        if (rotulo.text == textoRotuloCacheado && Mathf.Approximately(larguraRotulo, larguraRotuloCacheada)) return;
        // The cache is stored before the parent check, so mismatched parents are not retried until
        // the label changes.
        textoRotuloCacheado = rotulo.text;
        larguraRotuloCacheada = larguraRotulo;

        RectTransform rtR = rotulo.rectTransform;
        RectTransform rtV2 = valor.rectTransform;
        if (rtR.parent != rtV2.parent) return;

        Vector2 posVal = rtV2.anchoredPosition;

        // X novo = ponto de ancora do rotulo + largura dele + espaco.
        float xRotulo = rtR.anchoredPosition.x;
        TextAnchor anchor = rotulo.alignment;
        // Left alignment adds the full width and centre adds half; any other alignment adds
        // nothing. Example: left, x 100, width 80, espaco 14 gives the value x 194.
        if (anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.UpperLeft || anchor == TextAnchor.LowerLeft)
            xRotulo += larguraRotulo;
        else if (anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.UpperCenter || anchor == TextAnchor.LowerCenter)
            xRotulo += larguraRotulo * 0.5f;

        posVal.x = xRotulo + espaco;
        // With alinharNaLinha set, the value takes the label's y and shares its row.
        if (alinharNaLinha) posVal.y = rtR.anchoredPosition.y;
        rtV2.anchoredPosition = posVal;
    }

    // largura do texto, corrigindo pelo pixelsPerUnit do Canvas
    // --- TextGenerator pode ainda nao ter gerado nada; nesse caso usa a largura do layout ---
    private static float LarguraUsada(Text t)
    {
        TextGenerator g = t.cachedTextGenerator;
        // characterCountVisible is 0 until text has been generated. The pixel width is divided by
        // pixelsPerUnit, kept at 1 or more. Example: 160 px at 2 gives 80.
        if (g != null && g.characterCountVisible > 0)
            return g.GetPreferredWidth(t.text, t.GetGenerationSettings(Vector2.zero)) / Mathf.Max(1f, t.pixelsPerUnit);
        // TextGenerator ainda nao atualizou este frame: usa a largura do Layout built-in
        return t.preferredWidth;
    }
}
