// The 5x3, 20-line slot "Sete da Sorte" (SlotSevenCtrl) as the lobby launches it: rounds and their pay, the jackpot,
// auto play and the showcase, credits in and cash-out, the way back to the lobby and a round cut off.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StubServer;
using Xunit;

public class SlotSevenTests
{
    const string Dev = "dev-on";

    // The game's place in the lobby's list (the index a device's Games enables).
    static int Index()
    {
        int index = Kiosk.LobbyScenes().IndexOf("SlotSeven");
        if (index < 0) throw new InvalidOperationException("SlotSeven is not in the lobby's list");
        return index;
    }

    /// <summary>A registered kiosk whose club lists a bingo and this game: the lobby shows it and key B launches it.</summary>
    static Kiosk Game(Kiosk k)
    {
        int index = Index();
        k.Server.State.JogosDoClube = Math.Max(k.Server.State.JogosDoClube, index + 1);
        k.Server.State.Update(Dev, d => d.Games = new List<int> { 1, index });
        k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
        return Launch(k);
    }

    /// <summary>Starts the kiosk (again) and launches the game from the lobby with key B.</summary>
    static Kiosk Launch(Kiosk k)
    {
        k.Start(Dev);
        Assert.Contains("lblJogo: Sete da Sorte", k.WaitFor("lblJogo: Sete da Sorte"));
        k.Send("key B");
        Assert.Contains("scene SlotSeven", k.WaitFor("scene SlotSeven", 10));
        k.Send("wait 1");
        return k;
    }

    static double Jackpot(string screen)
    {
        Match m = Regex.Match(screen, @"^jackpot: ([\d.,]+)\r?$", RegexOptions.Multiline);
        Assert.True(m.Success, screen);
        return double.Parse(m.Groups[1].Value.Replace(",", ""), System.Globalization.CultureInfo.InvariantCulture);
    }

    static int Shown(string screen, string name)
    {
        Match m = Regex.Match(screen, "^" + Regex.Escape(name) + @": (-?\d+)\r?$", RegexOptions.Multiline);
        Assert.True(m.Success, name + " not on screen:\n" + screen);
        return int.Parse(m.Groups[1].Value);
    }

    static int Pref(Kiosk k, string key)
    {
        return k.ReadPrefs().TryGetProperty(key, out var v) ? v.GetInt32() : 0;
    }

    // A PlayerPrefs value the running program has saved (0 while the file is being written).
    static int SavedPref(Kiosk k, string key)
    {
        try { return Pref(k, key); }
        catch (Exception) { return 0; }
    }

    static PlayLog[] Plays(Kiosk k) { return k.Server.State.PlayLogs.Where(p => p.Jogo == "SlotSeven").ToArray(); }

    /// <summary>Waits in game time until the server has n rounds of this game.</summary>
    static PlayLog[] WaitPlays(Kiosk k, int n, float seconds = 40f)
    {
        for (float t = 0; t < seconds && Plays(k).Length < n; t += 1f)
        {
            // a bonus waits for a safe: B takes the selected one
            if (k.Show().Contains("ESCOLHA UM")) k.Send("key B");
            k.Send("wait 1");
        }
        return Plays(k);
    }

    /// <summary>Stops auto play (key B; a safe waiting to be opened is taken first) and waits for the round under way.</summary>
    static void StopAuto(Kiosk k)
    {
        for (int i = 0; i < 10; i++)
        {
            string screen = k.Show();
            if (screen.Contains("ESCOLHA UM")) { k.Send("key B"); k.Send("wait 1"); }
            else if (screen.Contains("JOGA\\nAUTO")) { k.Send("key B"); k.Send("wait 0.2"); }
            else break;
        }
        WaitPlays(k, Plays(k).Length + 1, 25);
    }

    // ---- the rules, as the help pages and the pay table tell them ----

    // The row (0 top, 1 middle, 2 bottom) of each of the 20 lines in each column.
    static readonly int[,] Lines =
    {
        { 1, 1, 1, 1, 1 }, { 0, 0, 0, 0, 0 }, { 2, 2, 2, 2, 2 }, { 0, 1, 2, 1, 0 }, { 2, 1, 0, 1, 2 },
        { 0, 0, 1, 2, 2 }, { 2, 2, 1, 0, 0 }, { 1, 0, 0, 0, 1 }, { 1, 2, 2, 2, 1 }, { 0, 1, 1, 1, 0 },
        { 2, 1, 1, 1, 2 }, { 1, 0, 1, 0, 1 }, { 1, 2, 1, 2, 1 }, { 0, 1, 0, 1, 0 }, { 2, 1, 2, 1, 2 },
        { 1, 1, 0, 1, 1 }, { 1, 1, 2, 1, 1 }, { 0, 0, 2, 0, 0 }, { 2, 2, 0, 2, 2 }, { 0, 2, 2, 2, 0 },
    };
    // Lines paid left to right (help page 2); the others right to left (page 3).
    static readonly int[] LeftToRight = { 4, 10, 18, 16, 1, 9, 17, 19, 11, 5 };
    // Credits a credit bet on the line pays for 3, 4 and 5 of a symbol in a row (0 = the seven; 9, the safe, pays none).
    static readonly int[,] Table =
    {
        { 200, 800, 4000 }, { 100, 400, 2000 }, { 80, 250, 1000 }, { 60, 150, 600 }, { 40, 100, 400 },
        { 30, 80, 300 }, { 20, 60, 200 }, { 15, 40, 150 }, { 10, 30, 100 }, { 0, 0, 0 },
    };

    static int[,] Reels(PlayLog p)
    {
        string s = p.Dados.Split(';').First(x => x.StartsWith("simbolos=")).Substring(9);
        string[] cols = s.Split('|');
        int[,] r = new int[5, 3];
        for (int c = 0; c < 5; c++)
        {
            string[] rows = cols[c].Split(',');
            for (int l = 0; l < 3; l++) r[c, l] = int.Parse(rows[l]);
        }
        return r;
    }

    static int LinesPay(int[,] reels, int bet, int lines)
    {
        int total = 0;
        for (int line = 0; line < lines; line++)
        {
            bool ltr = LeftToRight.Contains(line + 1);
            int first = ltr ? 0 : 4, step = ltr ? 1 : -1;
            int symbol = reels[first, Lines[line, first]], run = 1;
            while (run < 5 && reels[first + step * run, Lines[line, first + step * run]] == symbol) run++;
            if (run >= 3) total += Table[symbol, run - 3] * bet;
        }
        return total;
    }

    static int Safes(int[,] reels) { int n = 0; foreach (int s in reels) if (s == 9) n++; return n; }

    [Fact]
    public void ARoundFromTheLobbyPaysItsLinesAndTheServersReleasePaysTheJackpot()
    {
        using (var k = new Kiosk())
        {
            Game(k);
            string screen = k.Show();
            Assert.Contains("Msg: APOSTE DE 1 A\\n200 CREDITOS", screen);
            Assert.Equal(20, Shown(screen, "Bet"));
            for (int i = 0; i < 3; i++) k.Send("key P");
            Assert.Equal(30, Shown(k.Show(), "Credit"));

            k.Send("key B");
            PlayLog p = WaitPlays(k, 1).Single();
            k.Send("wait 2");
            Assert.Equal(1, p.Aposta);
            Assert.Equal(20, p.Linhas);
            Assert.Equal(10, p.CreditoInicial);
            Assert.Equal(p.CreditoInicial + p.Premio, p.Credito);
            int[,] reels = Reels(p);
            if (Safes(reels) < 4) Assert.Equal(LinesPay(reels, 1, 20), p.Premio);
            Assert.Equal(p.Credito, Shown(k.Show(), "Credit"));
            k.Send("click btSair");
            k.Send("click bt_REGISTRO_DE_JOGADA");
            Assert.Matches(@"ap: 20  pr:\s*" + p.Premio + @"  cred:\s*" + p.Credito, k.Show());
            k.Quit();
            Assert.Equal(200, Pref(k, "hallo-apostado"));
            Assert.Equal(p.Credito * 10, Pref(k, "Credits"));

            // The site releases the jackpot: the next round with 20 lines has five sevens on a line (the middle one, unless the
            // draw made them on another) and pays the jackpot beside the lines; the game locks it again on the server and it starts over.
            // (The payout limit is raised above what such a round can pay: past it the machine turns to its forced payout.)
            k.Server.State.Update(Dev, d => { d.Destrava = 1; d.MaxCredit = 1000000; });
            Launch(k);
            for (int i = 0; i < 20 && SavedPref(k, "hallo-destrava") != 1; i++) k.Send("wait 1");
            double jackpot = Jackpot(k.Show());
            Assert.True(jackpot > 0);
            for (int i = 0; i < 3; i++) k.Send("key P");
            int before = Shown(k.Show(), "Credit");
            k.Send("key B");
            p = WaitPlays(k, 2).Last();
            reels = Reels(p);
            Assert.Contains(Enumerable.Range(0, 20), line => Enumerable.Range(0, 5).All(c => reels[c, Lines[line, c]] == 0));
            int jackpotCredits = (int)Math.Round(jackpot * 100) / 10;
            Assert.Equal(LinesPay(reels, 1, 20) + jackpotCredits, p.Premio);
            Assert.Equal(before - 20 + p.Premio, p.Credito);
            k.Send("wait 3");
            k.WaitUntil(() => k.Server.State.Travas.Contains(Dev));
            Assert.Contains(Dev, k.Server.State.Travas);
            Assert.Equal(0, k.Server.State.GetDevice(Dev).Destrava);
            Assert.True(Jackpot(k.Show()) < jackpot);
        }
    }

    [Fact]
    public void AutoPlaySpinsUntilStoppedAndTheShowcaseFillsTheScreen()
    {
        using (var k = new Kiosk())
        {
            Game(k);
            for (int i = 0; i < 6; i++) k.Send("key P");
            k.Send("key V");
            Assert.Contains("txtGirar: JOGA\\nAUTO", k.Show());
            PlayLog[] plays = WaitPlays(k, 2);
            Assert.True(plays.Length >= 2);
            Assert.All(plays, p => Assert.True(p.Auto));
            StopAuto(k);
            k.WaitUntil(k.LastPlayLogReceived);
            int stopped = Plays(k).Length;
            k.Send("wait 8");
            Assert.Equal(stopped, Plays(k).Length);
            string screen = k.Show();
            Assert.Contains("txtGirar: JOGAR", screen);
            Assert.Equal(Plays(k).Last().Credito, Shown(screen, "Credit"));

            k.Send("call SlotSevenCtrl.PrepararVitrine");
            screen = k.Show();
            Assert.Equal(5000, Shown(screen, "Credit"));
            Assert.Equal(1, Shown(screen, "Price"));
            Assert.Equal(20, Shown(screen, "Bet"));
            Assert.Equal(0, Shown(screen, "Paid"));
            Assert.Equal(15, Regex.Matches(screen, @"^Symbol\d\d: \[ic\d\]", RegexOptions.Multiline).Count);
            Assert.Equal(15, Regex.Matches(screen, @"^Num\d+: \d\d", RegexOptions.Multiline).Count);
        }
    }

    [Fact]
    public void CreditsComeByKeySiteAndPixAndLeaveByKeyAndSite()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.SetParam(Dev, "pix_habilitado", "1");
            Game(k);
            k.Send("key P");
            Assert.Equal(10, Shown(k.Show(), "Credit"));
            k.Server.State.AddSiteCredit(Dev, 2);
            Assert.Equal(30, Shown(k.WaitFor("Credit: 30", 10), "Credit"));
            k.Send("click btSair");
            k.Send("click bt_PIX");
            k.Send("call PixManager.PixRecebido 500");
            Assert.Equal(80, Shown(k.Show(), "Credit"));

            // Key R opens the cash-out screen with the whole credit, a second R pays it.
            k.Send("key R");
            string screen = k.Show();
            Assert.Contains("txtCred: Créditos: 80", screen);
            Assert.Contains("txtValor: R$ 8.00", screen);
            Assert.Contains("txtDisp: Dispositivo: " + Dev, screen);
            k.Send("wait 1");
            k.Send("key R");
            k.Send("wait 2");
            screen = k.Show();
            Assert.False(screen.Contains("txtCred:"), screen);
            Assert.Equal(0, Shown(screen, "Credit"));
            k.WaitUntil(() => k.Server.State.Cobrancas.Count >= 2 && k.Server.State.CreditNotes.Count >= 5);
            Assert.Equal(new[] { 0, 1 }, k.Server.State.Cobrancas.Select(c => c.Tipo).ToArray());
            Assert.Equal(new[] { "100/1", "200/2", "500/3" },
                k.Server.State.CreditNotes.Where(n => n.DeviceId == Dev && n.Tipo != 9).Select(n => n.Valor + "/" + n.Tipo).ToArray());
            Assert.Contains(k.Server.State.CreditNotes, n => n.Tipo == 9 && n.Valor == 800);

            // The site's -7 opens the cash-out screen; a second -7 pays.
            k.Send("key P");
            k.Send("key P");
            k.Server.State.AddSiteCredit(Dev, -7);
            Assert.Contains("txtCred: Créditos: 20", k.WaitFor("txtCred", 10));
            k.Server.State.AddSiteCredit(Dev, -7);
            screen = k.WaitFor("Credit: 0", 10);
            Assert.False(screen.Contains("txtCred:"), screen);
            k.Send("wait 2");
            k.WaitUntil(() => k.Server.State.CreditNotes.Any(n => n.Tipo == 9 && n.Valor == 200));
            Assert.Contains(k.Server.State.CreditNotes, n => n.Tipo == 9 && n.Valor == 200 && n.Origem == "site");
            k.Quit();
            Assert.Equal(0, Pref(k, "Credits"));
        }
    }

    [Fact]
    public void ARoundCutOffKeepsItsPrizeTheGameLeadsBackToTheLobbyAndCreditAboveMaxIsPaidThere()
    {
        using (var k = new Kiosk())
        {
            Game(k);
            for (int i = 0; i < 3; i++) k.Send("key P");
            k.Send("key B");
            k.Quit();
            int premiado = Pref(k, "hallo-premiado");
            Assert.Equal(200, Pref(k, "hallo-apostado"));
            Assert.Equal(300 - 200 + premiado, Pref(k, "Credits"));
            Assert.Empty(Plays(k));

            Launch(k);
            Assert.Equal((300 - 200 + premiado) / 10, Shown(k.Show(), "Credit"));
            k.Send("call SlotSevenCtrl.Sair");
            Assert.Contains("scene GameMenu", k.WaitFor("scene GameMenu", 10));
            Assert.Contains("lblJogo: Sete da Sorte", k.WaitFor("lblJogo: Sete da Sorte"));

            // Over the device's credit limit, the game's LockCheck leaves for the lobby, which pays on its next check.
            int limite = Pref(k, "Credits") + 100;
            k.Server.State.Update(Dev, d => d.MaxCredit = limite);
            k.Send("key B");
            Assert.Contains("scene SlotSeven", k.WaitFor("scene SlotSeven", 10));
            k.Send("wait 4");
            for (int i = 0; i < 3; i++) k.Send("key P");
            Assert.Contains("scene GameMenu", k.WaitFor("scene GameMenu", 10));
            Assert.Contains("lblJogo: Sete da Sorte", k.WaitFor("lblJogo: Sete da Sorte"));
            int credits = Pref(k, "Credits");
            Assert.True(credits > limite);
            k.Send("wait 2");
            k.Send("key Alpha1");
            string screen = k.WaitFor("txtCreditos", 10);
            Assert.Contains("txtCreditos: Créditos: " + (credits + 100), screen);
        }
    }

    // The card's patterns as the help tells them (a pattern whose cells a bigger one already paid pays no more):
    // full card 1000, outline 500, H 300, two rows 200, a row 50, per credit bet on a line.
    static readonly (int mask, int pays)[] Card =
    {
        (0x7FFF, 1000), (0x7C1F | 0x0220, 500), (0x03E0 | 0x0421 | 0x4210, 300),
        (0x001F | 0x03E0, 200), (0x001F | 0x7C00, 200), (0x03E0 | 0x7C00, 200), (0x001F, 50), (0x03E0, 50), (0x7C00, 50),
    };

    // What a card can pay once the safes gave 12 to 15 of its 15 numbers.
    static HashSet<int> CardPrizes()
    {
        var prizes = new HashSet<int>();
        for (int marked = 0; marked < 1 << 15; marked++)
        {
            if (System.Numerics.BitOperations.PopCount((uint)marked) < 12) continue;
            int paid = 0, total = 0;
            foreach (var (mask, pays) in Card)
                if ((marked & mask) == mask && (mask & ~paid) != 0) { paid |= mask; total += pays; }
            prizes.Add(total);
        }
        return prizes;
    }

    [Fact]
    public void EveryRoundPaysItsLinesByTheTableForTheBetAndLinesPlayedAndABonusAddsWhatTheCardCanPay()
    {
        using (var k = new Kiosk())
        {
            k.Server.State.AddSiteCredit(Dev, 20);
            Game(k);
            Assert.Equal(200, Shown(k.WaitFor("Credit: 200", 10), "Credit"));
            HashSet<int> card = CardPrizes();
            int seen = 0;
            foreach (var (bet, linesKey, lines, rounds) in new[] { (3, "H", 9, 3), (2, "N", 20, 3) })
            {
                for (int i = 0; i < 10 && Shown(k.Show(), "Price") != bet; i++) k.Send("key G");
                k.Send("key " + linesKey);
                Assert.Equal(bet * lines, Shown(k.Show(), "Bet"));
                k.Send("key V");
                WaitPlays(k, seen + rounds, 60);
                StopAuto(k);
                k.WaitUntil(k.LastPlayLogReceived);
                PlayLog[] plays = Plays(k);
                foreach (PlayLog p in plays.Skip(seen))
                {
                    Assert.Equal(bet, p.Aposta);
                    Assert.Equal(lines, p.Linhas);
                    Assert.Equal(p.CreditoInicial + p.Premio, p.Credito);
                    int[,] reels = Reels(p);
                    int linesPay = LinesPay(reels, bet, lines);
                    if (lines == 20 && Safes(reels) >= 4)
                    {
                        Assert.True((p.Premio - linesPay) % bet == 0, p.Dados);
                        Assert.Contains((p.Premio - linesPay) / bet, card);
                    }
                    else Assert.Equal(linesPay, p.Premio);
                }
                seen = plays.Length;
            }
            Assert.Equal(Plays(k).Last().Credito, Shown(k.Show(), "Credit"));
        }
    }
}
