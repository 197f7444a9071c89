/*
 * Holds roulette play counters as public fields that other code fills in. send increases enviados
 * and saves a semicolon-separated summary of some of these counters under one PlayerPrefs key,
 * replacing any earlier summary.
 */
using System;
using UnityEngine;

namespace Copa2002H
{
    /// <summary>
    /// Estatisticas de jogo da roleta: apostas, premios por figura, bonus estourados e creditos. send()
    /// grava o resumo em PlayerPrefs ("copa-estatistica") para a leitura do operador.
    /// </summary>
    public class Statistics : MonoBehaviour
    {
        public int credito_cobrado;
        public int credito_colocado;
        public int total_apostado;
        public int total_pago;
        public int qt_jogada;
        public int qt_joga_auto;
        public int apostado_slot1, apostado_slot2, apostado_slot3, apostado_slot4, apostado_slot5, apostado_slot6, apostado_slot7, apostado_slot8;
        public int valor_credito_10, valor_credito_25, valor_credito_50, valor_credito_1;
        public int slot1_x2, slot2_x2, slot3_x2, slot4_x2, slot5_x2, slot6_x2, slot7_x2, slot8_x2;
        public int slot1_premio, slot2_premio, slot3_premio, slot4_premio, slot5_premio, slot6_premio, slot7_premio, slot8_premio;
        public int slot1_bonus, slot2_bonus, slot3_bonus, slot4_bonus;
        public int qt_bonus_estourado1, qt_bonus_estourado2, qt_bonus_estourado3, qt_bonus_estourado4;
        public int valor_pago_acumulado;
        public int enviados;

        public void send()
        {
            enviados++;
            // Only play counts, amounts bet and paid, credit put in and collected, the accumulated
            // payout and the four bonus counts go into the string. The per-slot and coin-value
            // fields are left out. The result looks like jogadas=12;auto=3;...;bonus=1,0,2,0.
            PlayerPrefs.SetString("copa-estatistica", "jogadas=" + qt_jogada + ";auto=" + qt_joga_auto + ";apostado=" + total_apostado
                + ";pago=" + total_pago + ";colocado=" + credito_colocado + ";cobrado=" + credito_cobrado + ";acumulado=" + valor_pago_acumulado
                + ";bonus=" + qt_bonus_estourado1 + "," + qt_bonus_estourado2 + "," + qt_bonus_estourado3 + "," + qt_bonus_estourado4);
            // Save writes the preferences to disk right away instead of waiting for the
            // application to quit.
            PlayerPrefs.Save();
        }
    }
}
