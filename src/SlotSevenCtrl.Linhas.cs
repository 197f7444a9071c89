using System.Collections;
using UnityEngine;

public partial class SlotSevenCtrl
{
    const int PISCADAS_LINHA = 3;
    const float TEMPO_PISCADA = 0.12f;

    /// <summary>
    /// Mostra as linhas vencedoras antes de pagar: primeiro todas acesas juntas, com o brilho nos
    /// icones; depois (com mais de uma) uma por vez, com o som do simbolo, a linha e o premio na
    /// mensagem e as casas da linha piscando. Jogar/parar (paradaPedida) pula a apresentacao.
    /// </summary>
    IEnumerator MostrarLinhasGanhadoras(SlotSevenResultado r)
    {
        if (r == null || r.linhas == null || r.linhas.Count == 0) yield break;
        paradaPedida = false;

        AcenderLinhas(r);
        PlaySFX(somPremio);
        for (float t = 0f; t < tempoLinhaAcesa && !paradaPedida; t += Time.deltaTime)
            yield return null;

        if (r.linhas.Count > 1)
        {
            if (premioCor != null) { StopCoroutine(premioCor); premioCor = null; }
            foreach (SlotSevenLinha l in r.linhas)
            {
                if (paradaPedida) break;
                if (l == null) continue;
                CriarLinhasPagamento();
                if (linhasPagamento != null && l.linha >= 0 && l.linha < linhasPagamento.Length && linhasPagamento[l.linha] != null)
                    linhasPagamento[l.linha].SetActive(true);
                PlaySFX(SomDoSimbolo(l.icone));
                DefinirMensagem("LINHA " + (l.linha + 1) + "\n" + l.premio);
                for (int p = 0; p < PISCADAS_LINHA && !paradaPedida; p++)
                {
                    EsmaecerLinha(l, true);
                    yield return new WaitForSeconds(TEMPO_PISCADA);
                    EsmaecerLinha(l, false);
                    yield return new WaitForSeconds(TEMPO_PISCADA);
                }
                EsmaecerLinha(l, false);
            }
        }

        // tudo volta ao normal: icones reais, sem esmaecer, linhas apagadas
        foreach (SlotSevenLinha l in r.linhas)
            if (l != null) EsmaecerLinha(l, false);
        if (premioCor != null) { StopCoroutine(premioCor); premioCor = null; }
        CriarLinhasPagamento();
        paradaPedida = false;
    }

    /// <summary>Som do premio de cada simbolo 0..8; sem ele, o som geral de premio.</summary>
    AudioClip SomDoSimbolo(int icone)
    {
        if (sonsPremio != null && icone >= 0 && icone < sonsPremio.Length && sonsPremio[icone] != null)
            return sonsPremio[icone];
        return somPremio;
    }
}
