// The Copa wheel slot (scene Copa2002H) as the lobby launches it: a round and its pay table, the free rounds, the
// penalty restored after a crash, the client login and the cash-out.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test drives a Kiosk through text commands (keys, scene changes, waits, script calls). It
/// reads the screen dump as "name: value" lines and checks the stub server's state and the saved
/// prefs.
/// </summary>
public class CopaTests
{
    /// <summary>
    /// One device id is used for the prefs' "dispositivo", for Start and for every server-state
    /// lookup, so all three match.
    /// </summary>
    const string Dev = "dev-on";

    // The wheel of the scene: (bonus, Mult, betId) of each stop.
    static readonly (bool bonus, int mult, int bet)[] Roleta =
    {
        (true, 0, 0), (false, 2, 7), (false, 30, 2), (false, 20, 3), (false, 2, 6), (false, 2, 5), (false, 2, 4), (false, 2, 3),
        (true, 3, 0), (false, 100, 0), (false, 2, 1), (false, 2, 2), (false, 20, 4), (false, 15, 5), (false, 10, 6), (false, 2, 0),
        (true, 1, 0), (false, 2, 7), (false, 40, 1), (false, 2, 6), (false, 2, 5), (false, 2, 4), (false, 2, 3), (false, 2, 2),
        (true, 2, 0), (false, 5, 7), (false, 2, 1), (false, 2, 0), (false, 2, 7), (false, 2, 6), (false, 2, 5), (false, 2, 4),
    };

    /// <summary>
    /// Writes the prefs before starting the device, waits for the lobby's label, then switches
    /// straight to the Copa scene and lets it settle for 3 seconds.
    /// </summary>
    static Kiosk Copa(Kiosk k, Dictionary<string, object> extra = null)
    {
        var prefs = new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } };
        // Extra entries override the defaults key by key, so a test can add a key such as
        // CopalastBonus or replace a bet index.
        if (extra != null) foreach (var kv in extra) prefs[kv.Key] = kv.Value;
        k.Prefs(prefs);
        k.Start(Dev);
        k.WaitFor("lblJogo:");
        k.Send("scene Copa2002H");
        k.Send("wait 3");
        return k;
    }

    static int Num(string screen, string name)
    {
        // The match is anchored at a line start in multiline mode and allows a minus sign, so
        // "txtCreditos: 40" gives 40. A missing name leaves an empty group, and int.Parse then
        // throws.
        return int.Parse(Regex.Match(screen, "(?m)^" + name + ": (-?\\d+)").Groups[1].Value);
    }

    static int[] Paradas(Kiosk k)
    {
        // Every logged stop in log order; callers take the last one and index Roleta with it,
        // which holds 32 stops.
        return Regex.Matches(File.ReadAllText(Path.Combine(k.DataDir, "player.log")), "Parar em: (\\d+)")
            .Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void TheLobbyLaunchesCopaWhoseRoundPaysTheStopsBetTimesItsMultAndTheCashOutPays()
    {
        using (var k = new Kiosk())
        {
            // Raises the club's game count to at least 9 and leaves a larger value unchanged.
            k.Server.State.JogosDoClube = System.Math.Max(k.Server.State.JogosDoClube, 9);
            k.Server.State.Update(Dev, d => d.Games = new List<int> { 8 });
            k.Prefs(new Dictionary<string, object> { { "ClubeSalvo", "demo" }, { "username", "demo" }, { "dispositivo", Dev }, { "lang", 0 } });
            k.Start(Dev);
            // the only game the device has enabled: the lobby launches it
            string screen = k.WaitFor("txtBet7:", 30);
            Assert.Contains("scene Copa2002H", screen);
            k.Send("wait 2");
            // Four presses are asserted to give 40 credits, 10 a press.
            for (int i = 0; i < 4; i++) k.Send("key P");
            Assert.Equal(40, Num(k.Show(), "txtCreditos"));

            // bets 2,1,1,1,1,1,1,1 at 0,10: 9 credits a round; the box keeps what a round's prize falls short of them
            int caixa = 0;
            for (int round = 0; round < 3; round++)
            {
                int before = Num(k.Show(), "txtCreditos");
                k.Send("key B");
                k.Send("wait 1");
                int stop = Paradas(k).Last();
                var s = Roleta[stop];
                // A stop pays its Mult times the bet on its betId, which is 2 on betId 0 and 1
                // elsewhere. Stop 9 (100, bet 0) pays 200, stop 2 (30, bet 2) pays 30, and a bonus
                // stop pays 0.
                int prize = s.bonus ? 0 : s.mult * (s.bet == 0 ? 2 : 1);
                if (s.bonus)
                {
                    // a bonus stop fills its bottle and pays nothing
                    k.Send("wait 15");
                    Assert.Equal(before - 9, Num(k.Show(), "txtCreditos"));
                    // Ends all rounds, so the box only counts the rounds before the bonus.
                    break;
                }
                // the prize counts up credit by credit; a big win (30 or more) first shows its screen, with the fast-pay button
                bool bigWin = false;
                // Polls for at most 60 seconds, 120 times at half a second. A zero prize breaks on
                // the first look, since the credits already equal before - 9.
                for (int t = 0; t < 120; t++)
                {
                    screen = k.Show();
                    if (screen.Contains("txtBigWin: " + prize)) { bigWin = true; k.Send("call Copa.pagaRapido"); }
                    else if (Num(screen, "txtCreditos") == before - 9 + prize) break;
                    k.Send("wait 0.5");
                }
                Assert.Equal(before - 9 + prize, Num(screen, "txtCreditos"));
                // The big-win screen is expected exactly when the prize exceeds 29: stop 2's 30
                // shows it, stop 3's 20 does not.
                Assert.Equal(prize > 29, bigWin);
                // A prize of 2 adds 7 to the box; a prize of 9 or more adds nothing.
                caixa += System.Math.Max(0, 9 - prize);
                k.Send("wait 2");
            }
            k.WaitUntil(k.LastPlayLogReceived);
            Assert.Contains(k.Server.State.PlayLogs, p => p.Tipo == "luz" && p.Jogo == "Copa" && p.DeviceId == Dev);

            // A missing CopaCaixaCopa pref counts as an empty box.
            Assert.Equal(caixa, k.ReadPrefs().TryGetProperty("CopaCaixaCopa", out var box) ? box.GetInt32() : 0);

            // R with the help open does not open the payout
            int credits = Num(k.Show(), "txtCreditos");
            // T opens the help screen, which has to be closed by deInit before R opens the payout.
            k.Send("key T");
            k.Send("key R");
            Assert.DoesNotContain("pgtCredito: Créditos", k.Show());
            k.Send("call HelpScr.deInit");
            k.Send("key R");
            // The payout shows the credits times 10, so 31 credits show 310.
            Assert.Contains("pgtCredito: Créditos: " + credits * 10, k.Show());
            // A second R confirms the payout, and the credits drop to 0.
            k.Send("key R");
            k.Send("wait 2");
            Assert.Equal(0, Num(k.Show(), "txtCreditos"));
            k.WaitUntil(() => k.Server.State.Cobrancas.Any(c => c.DeviceId == Dev && c.Tipo == 1));
            Assert.Contains(k.Server.State.Cobrancas, c => c.DeviceId == Dev && c.Tipo == 1);
            // lastPay holds the same amount the payout screen showed.
            Assert.Equal(credits * 10, k.ReadPrefs().GetProperty("lastPay").GetInt32());
        }
    }

    [Fact]
    public void APenaltyCutOffByACrashIsReplayedAndPaysItsGoals()
    {
        using (var k = new Kiosk())
        {
            // A saved CopalastBonus of 2 makes the scene restore the penalty bonus on entering.
            Copa(k, new Dictionary<string, object> { { "CopalastBonus", 2 } });
            k.Send("key P");
            string screen = k.WaitFor("txtChutes: 0/5", 20);
            Assert.Contains("lblPenalti: PENALTI", screen);
            // Five kicks with the arguments 0, 1, 2, 0, 1.
            for (int i = 0; i < 5; i++) k.Send("call BonusGol.Chutar " + (i % 3));
            int total = Num(k.Show(), "txtTotalPenalti");
            k.Send("wait 10");
            screen = k.Show();
            Assert.DoesNotContain("lblPenalti", screen);
            // The single P's 10 credits plus the penalty total, read before the 10-second wait.
            Assert.Equal(10 + total, Num(screen, "txtCreditos"));
            var prefs = k.ReadPrefs();
            Assert.Equal(-1, prefs.GetProperty("CopalastBonus").GetInt32());
            Assert.Equal(0, prefs.GetProperty("Copachutes").GetInt32());
        }
    }

    [Fact]
    public void TheServersForcedFreeRoundsPlayTheirTurnsAndReturnTheWinnings()
    {
        using (var k = new Kiosk())
        {
            // Destrava2 is set before the start so the device receives it.
            k.Server.State.Update(Dev, d => d.Destrava2 = 4);
            // only the first bet is played, so most stops pay nothing and the forced bonus comes on the first of them
            var bets = new Dictionary<string, object> { { "CopabetIndex0", 1 } };
            // Bet indexes 1 to 7 at 0, so only betId 0 stops pay.
            for (int i = 1; i < 8; i++) bets["CopabetIndex" + i] = 0;
            Copa(k, bets);
            k.Send("key P");
            string screen = k.Show();
            // At most 6 spins, 9 seconds each, until the free rounds' label appears.
            for (int i = 0; i < 6 && !screen.Contains("lblGratis"); i++)
            {
                k.Send("key B");
                k.Send("wait 9");
                screen = k.Show();
            }
            Assert.Contains("lblGratis: RODADA GRATIS", screen);
            screen = k.WaitFor("txtTurns1X", 10);
            // each turn of the slot is one spin of the free rounds' wheel (key B)
            for (int i = 0; i < 40 && screen.Contains("lblGratis"); i++)
            {
                k.Send("key B");
                k.Send("wait 4");
                screen = k.Show();
            }
            Assert.DoesNotContain("lblGratis", screen);
            Assert.Equal(-1, k.ReadPrefs().GetProperty("CopalastBonus").GetInt32());
            Assert.True(Num(screen, "txtCreditos") >= 0);
            k.WaitUntil(k.LastPlayLogReceived);
            Assert.Contains(k.Server.State.PlayLogs, p => p.Tipo == "luz" && p.Dados.Contains("bonus=-1,-1,-1,"));
        }
    }

    [Fact]
    public void TheClientLoginAsksTheClubAndShowsItsRefusal()
    {
        using (var k = new Kiosk())
        {
            Copa(k);
            k.Send("call Copa.sendLogin demo 1234 x demo");
            k.Send("wait 2");
            Assert.DoesNotContain("txtMsg:", k.Show());
            // WaitUntil's result is asserted, so a request that never arrives fails the test.
            Assert.True(k.WaitUntil(() => k.Server.State.Requests.Any(r => r.Contains("rotinas_987/identificaCliente.php?id=demo&si=7110eda4d09e062aa5e4a390b0a572ac0d2c0220"))));
            k.Send("call Copa.sendLogin demo 999 x demo");
            k.Send("wait 2");
            // After the second login, with a different number than the first, the screen shows the
            // club's refusal message.
            Assert.Contains("txtMsg: NOSH", k.Show());
        }
    }
}
