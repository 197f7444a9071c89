// Champion IV (scene ChampionIV), as the lobby launches it: a round drawn, marked and paid, auto play, credits in and
// cash-out; then the rules the round rests on (the prize tables, what a card pays, the pot).
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ChampionIVTests
{
    /// <summary>
    /// The same device id goes into the saved prefs, into Start and into every server-state call,
    /// so the stub server's records for this kiosk are all filed under it.
    /// </summary>
    const string Dev = "dev-on";

    // The game's place in the lobby's list (the index a device's Games enables).
    static int IndiceNoMenu() { return Kiosk.LobbyScenes().IndexOf("ChampionIV"); }

    /// <summary>
    /// Writes the prefs before Start so the kiosk launches already registered to the demo club;
    /// entries in extra overwrite the base keys because the indexer replaces them. It returns once
    /// the lobby's game label is on screen.
    /// </summary>
    static Kiosk Registrado(Kiosk k, Dictionary<string, object> extra = null)
    {
        var prefs = new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } };
        if (extra != null) foreach (var p in extra) prefs[p.Key] = p.Value;
        k.Prefs(prefs);
        k.Start(Dev);
        k.WaitFor("lblJogo:");
        return k;
    }

    /// <summary>
    /// Jumps straight to the scene by command instead of through the lobby, so the device's Games
    /// list does not need to enable the game; the half-second wait comes before the first key is
    /// sent.
    /// </summary>
    static Kiosk NoJogo(Kiosk k, Dictionary<string, object> extra = null)
    {
        Registrado(k, extra);
        k.Send("scene ChampionIV");
        k.Send("wait 0.5");
        return k;
    }

    /// <summary>
    /// Takes the first line that starts with the label, then ": " and an integer, which may be
    /// negative. A missing label reads as 0, so "txtCreditos: 300" gives 300 and no credit line
    /// gives 0.
    /// </summary>
    static int Valor(string tela, string nome)
    {
        Match m = Regex.Match(tela, "^" + nome + ": (-?\\d+)", RegexOptions.Multiline);
        return m.Success ? int.Parse(m.Groups[1].Value) : 0;
    }

    /// <summary>
    /// Reads the credits saved in prefs, not the screen's label, so it checks what was stored.
    /// </summary>
    static int Creditos(Kiosk k) { return k.ReadPrefs().GetProperty("Credits").GetInt32(); }

    [Fact]
    public void TheLobbyLaunchesTheGameARoundDrawsMarksAndPaysAndTheMenuKeyReturns()
    {
        using (var k = new Kiosk())
        {
            int indice = IndiceNoMenu();
            // The club's game count is raised to at least index+1, so the enabled index stays
            // within the club's games.
            k.Server.State.JogosDoClube = System.Math.Max(k.Server.State.JogosDoClube, indice + 1);
            // With only entry 0 and this index enabled, a single key G moves the lobby onto
            // Champion IV, as the next assert checks.
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 0, indice });
            Registrado(k);
            k.Send("key G");
            Assert.Contains("lblJogo: Champion IV", k.Show());
            k.Send("key B");
            string tela = k.WaitFor("scene ChampionIV", 5);
            // The round costs this opening bet of 4, which is why 4 is subtracted below.
            Assert.Contains("txtAposta: 4", tela);

            k.Send("key P");
            k.Send("key P");
            int antes = Valor(k.Show(), "txtCreditos");
            Assert.True(antes > 0);
            k.Send("key B");
            tela = k.WaitFor("APERTE JOGAR", 10);
            // A finished round shows six balls, each a single digit on its own line.
            Assert.Equal(6, Regex.Matches(tela, "^bola: \\d$", RegexOptions.Multiline).Count);
            // Adds up the four card prizes c0premio..c3premio; a card with no prize line counts as
            // 0. For example, with 200 credits before and a prize of 6, the screen must show 200 -
            // 4 + 6 = 202.
            int premio = Enumerable.Range(0, 4).Sum(c => Valor(tela, "c" + c + "premio"));
            Assert.Equal(antes - 4 + premio, Valor(tela, "txtCreditos"));

            var prefs = k.ReadPrefs();
            Assert.True(prefs.GetProperty("hallo-apostado").GetInt32() > 0);
            if (premio > 0) Assert.True(prefs.GetProperty("hallo-premiado").GetInt32() > 0);
            k.WaitUntil(k.LastPlayLogReceived);
            Assert.Contains(k.Server.State.PlayLogs, l => l.Jogo == "ChampionIV" && l.Premio == premio);

            k.Send("call ChampionIV.Menu");
            Assert.Contains("scene GameMenu", k.WaitFor("scene GameMenu", 5));
        }
    }

    [Fact]
    public void AutoPlayChainsRoundsUntilTheCreditRunsShort()
    {
        using (var k = new Kiosk())
        {
            NoJogo(k);
            k.Send("key P");
            // Nine key G presses take the bet from 4 to the 40 that the assert checks.
            for (int i = 0; i < 9; i++) k.Send("key G");
            Assert.Contains("txtAposta: 40", k.Show());
            k.Send("key V");
            Assert.Contains("lblAuto: AUTO", k.Show());
            // Auto play gets up to 300 seconds to run the credit below one 40-credit round, at
            // which point it shows SEM CRÉDITOS and turns itself off.
            string tela = k.WaitFor("SEM CRÉDITOS", 300);
            Assert.Contains("SEM CRÉDITOS", tela);
            Assert.DoesNotContain("lblAuto: AUTO", tela);
            Assert.True(Valor(tela, "txtCreditos") < 40);
            // the cards work again once auto play has stopped
            k.Send("click btnCartela0");
            Assert.Contains("txtAposta: 30", k.Show());
            k.Send("wait 3");
            k.WaitUntil(k.LastPlayLogReceived);
            Assert.Contains(k.Server.State.PlayLogs, l => l.Jogo == "ChampionIV" && l.Auto && l.Aposta == 40);
            // At least two 40-credit rounds must have been recorded as bet.
            Assert.True(k.ReadPrefs().GetProperty("hallo-apostado").GetInt32() >= 2 * 40);
        }
    }

    [Fact]
    public void CreditsComeInFromTheKeyboardTheSiteAndPixAndGoOutByClicksKeyPasswordAndSite()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.SetParam(Dev, "pix_habilitado", "1");
            NoJogo(k);
            k.Send("key P");
            int teclado = Valor(k.Show(), "txtCreditos");
            Assert.True(teclado > 0);
            k.Server.State.AddSiteCredit(Dev, 2);
            // The site's 2 must bring the total to three times one key P, and the Pix 100 below to
            // four times.
            string tela = k.WaitFor("txtCreditos: " + (teclado * 3), 12);
            Assert.Contains("txtCreditos: " + (teclado * 3), tela);
            k.Send("call ChampionIV.goToPix");
            k.Send("call PixManager.PixRecebido 100");
            k.Send("wait 0.2");
            Assert.Contains("txtCreditos: " + (teclado * 4), k.Show());

            // Three clicks open the pay screen, key R pays.
            for (int i = 0; i < 3; i++) k.Send("call ChampionIV.pagamentoClick");
            Assert.Contains("pgt_Credito: CRÉDITOS: " + (teclado * 4), k.Show());
            k.Send("wait 0.5");
            k.Send("key R");
            k.Send("wait 1");
            Assert.Contains("txtCreditos: 0", k.Show());
            Assert.Equal(0, Creditos(k));
            k.WaitUntil(() => k.Server.State.Cobrancas.Count(c => c.DeviceId == Dev) >= 2);
            // The cash-out informs the server twice, as a type 0 charge and then a type 1.
            Assert.Equal(new[] { 0, 1 }, k.Server.State.Cobrancas.Where(c => c.DeviceId == Dev).Select(c => c.Tipo).ToArray());

            // The manual password pays with the screen open.
            k.Send("key P");
            k.Send("key R");
            for (int i = 0; i < 3; i++) k.Send("call ChampionIV.showPass");
            k.Send("type ChampionIV.pgPass 1234");
            k.Send("call ChampionIV.pagamentoManual");
            k.Send("wait 1");
            Assert.Contains("txtCreditos: 0", k.Show());

            // The site's -7 opens the pay screen.
            k.Send("key P");
            k.Server.State.AddSiteCredit(Dev, -7);
            Assert.Contains("pgt_Credito:", k.WaitFor("pgt_Credito:", 12));
        }
    }

    // ---- the rules ----

    static CartelaCHIV Cartela(params int[] digitos)
    {
        // Builds a card component outside any scene, with one spinner per digit, so the prize
        // rules can be called directly.
        CartelaCHIV c = new GameObject("cartela").AddComponent<CartelaCHIV>();
        c.spinners = digitos.Select(d => { var s = new GameObject("s").AddComponent<SpinnerCHIV>(); s.numero = d; return s; }).ToArray();
        return c;
    }

    [Fact]
    public void ASequenceFromTheFirstBallPaysTheMainTableLaterOnesTheOtherAndTheColouredBallMultipliesIt()
    {
        CartelaCHIV c = Cartela(1, 2, 3, 4, 5);
        c.setBet(3, 0);
        bool linha; int nivel;
        // (balls, colour index, multiplier) -> prize, level
        var casos = new (int[] bolas, int cor, int mult, int premio, int nivel)[]
        {
            (new[] { 1, 9, 9, 9, 9, 9 }, -1, 1, 2 * 3, 1),
            (new[] { 1, 2, 3, 9, 9, 9 }, -1, 1, 100 * 3, 3),
            (new[] { 1, 2, 3, 4, 9, 9 }, -1, 1, 1000 * 3, 4),
            (new[] { 9, 1, 9, 9, 9, 9 }, -1, 1, 0, -1),
            (new[] { 9, 1, 2, 9, 9, 9 }, -1, 1, 3 * 3, 2),
            (new[] { 1, 2, 9, 1, 2, 3 }, -1, 1, 30 * 3, 3),
            (new[] { 0, 1, 2, 3, 4, 0 }, -1, 1, 300 * 3, 4),
            (new[] { 1, 2, 3, 9, 9, 9 }, 2, 3, 100 * 3 * 3, 3),
            (new[] { 1, 2, 3, 9, 9, 9 }, 3, 3, 100 * 3, 3),
            (new[] { 7, 7, 7, 7, 7, 7 }, 0, 2, 0, -1),
        };
        // Leading matches from the first ball pay 2, 100 and 1000 per bet for one, three and four
        // digits. A run starting later pays 3, 30 and 300. Colour index 2 with multiplier 3
        // triples the prize, while colour 3 does not.
        foreach (var caso in casos)
        {
            // Resetting before each case keeps one case's marks from carrying into the next; the
            // no-argument getFinalPrize must then return the same prize.
            c.ResetCartela();
            Assert.Equal(caso.premio, c.getFinalPrize(caso.bolas, caso.mult, caso.cor, out linha, out nivel));
            Assert.Equal(caso.nivel, nivel);
            Assert.False(linha);
            Assert.Equal(caso.premio, c.getFinalPrize());
        }
        // With the mode toggled off, a three-digit run that paid 300 now pays 0.
        c.ToggleMode(false);
        Assert.Equal(0, c.getFinalPrize(new[] { 1, 2, 3, 9, 9, 9 }, 1, -1, out linha, out nivel));
    }

    [Fact]
    public void TheLinePaysThePotOnlyWithTheJackpotOnOtherwiseTheTopPrizeAndThePotFollowsTheBet()
    {
        CartelaCHIV c = Cartela(4, 4, 0, 7, 1);
        bool linha; int nivel;
        c.setBet(2, 900);
        // Five matching digits from the first ball form the line: without the jackpot it pays the
        // top prize, 5000 × bet 2 = 10000, and the pot stays unpaid.
        Assert.Equal(5000 * 2, c.getFinalPrize(new[] { 4, 4, 0, 7, 1, 3 }, 1, -1, out linha, out nivel));
        Assert.True(linha);
        Assert.False(c.pagouAcumulado);

        c.enableJackpot(true);
        // With the jackpot on, a five-digit line starting at the second ball pays the pot of 900
        // as it stands, ignoring multiplier 3, and reports level 5.
        Assert.Equal(900, c.getFinalPrize(new[] { 3, 4, 4, 0, 7, 1 }, 3, 1, out linha, out nivel));
        Assert.True(linha);
        Assert.Equal(5, nivel);
        Assert.True(c.pagouAcumulado);
        Assert.Equal(5, CHIVMath.Consecutivos(c.GetNumeros(), new[] { 3, 4, 4, 0, 7, 1 }));

        // The pot's share grows with the bet per card, up to all of it at bet 20.
        Assert.Equal(5, CHIVMath.PercentualDoPote(1));
        Assert.Equal(100, CHIVMath.PercentualDoPote(20));
        // 40000 over 10 gives 4000 credits, and 5% of that at bet 1 is 200; at bet 20, 100% of it
        // is 4000.
        Assert.Equal(200, CHIVMath.PoteEmCreditos(40000, 10, CHIVMath.PercentualDoPote(1)));
        Assert.Equal(4000, CHIVMath.PoteEmCreditos(40000, 10, CHIVMath.PercentualDoPote(20)));
    }
}
