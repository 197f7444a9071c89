// The program's start as a kiosk runs it: scene Start (Launcher), Login and Bloqueado.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Builds the prefs of a kiosk that has already been registered: a saved club (default "demo"),
    /// user "demo", device "dev-off" and language 0. Tests pass them to Prefs before Start, and
    /// then no language screen is shown.
    /// </summary>
    static Dictionary<string, object> Registered(string club = "demo")
    {
        return new Dictionary<string, object> { { "ClubeSalvo", club }, { "username", "demo" }, { "dispositivo", "dev-off" }, { "lang", 0 } };
    }

    [Fact]
    public void FirstStartShowsTheLanguageScreenThenTheClubScreen()
    {
        // With no prefs and no device id, the kiosk starts at the language screen. The screen is
        // in Portuguese until a language is chosen.
        using (var k = new Kiosk().Start())
        {
            string screen = k.WaitFor("Escolha o idioma");
            Assert.Contains("txtTit: Bem-vindo", screen);
            Assert.DoesNotContain("lblClube", screen);
            // Choosing language 1 redraws the club screen in English. The choice is read back from
            // the prefs only after Quit.
            k.Send("call TelaIdiomaInicial.Escolher 1");
            screen = k.Show();
            Assert.Contains("lblClube: CLUBE", screen);
            Assert.DoesNotContain("Choose the language", screen);
            k.Quit();
            Assert.Equal(1, k.ReadPrefs().GetProperty("lang").GetInt32());
        }
    }

    [Fact]
    public void AnEmptyClubFieldAsksForTheClub()
    {
        using (var k = new Kiosk().Start())
        {
            k.WaitFor("Escolha o idioma");
            k.Send("call TelaIdiomaInicial.Escolher 1");
            // The empty club field is rejected before any network call. The last assert checks
            // that no getClub8 request reached the server.
            k.Send("call Launcher.FindClube");
            Assert.Contains("ErrMsg: Type the club to continue", k.Show());
            Assert.DoesNotContain(k.Server.State.Requests, r => r.Contains("getClub8"));
        }
    }

    [Fact]
    public void AnUnknownClubShowsThePortalsError()
    {
        using (var k = new Kiosk().Start())
        {
            k.WaitFor("Escolha o idioma");
            k.Send("call TelaIdiomaInicial.Escolher 0");
            // "type" fills the input field. With language 0, the portal's Portuguese error is
            // shown and the club screen stays up.
            k.Send("type Launcher.txtClube nenhum");
            k.Send("call Launcher.FindClube");
            string screen = k.WaitFor("ErrMsg:");
            Assert.Contains("ErrMsg: Clube nao encontrado", screen);
            Assert.Contains("lblClube: CLUBE", screen);
        }
    }

    [Fact]
    public void AKnownClubAndANewDeviceGoThroughLoginToTheMainScene()
    {
        using (var k = new Kiosk())
        {
            // The last argument, 50000, is the value later found in the maxCredMax pref.
            k.Server.State.AddDevice("dev-new", "Joao", "ON", "4321", 300000, 50000);
            k.Start("dev-new");
            k.WaitFor("Escolha o idioma");
            k.Send("call TelaIdiomaInicial.Escolher 0");
            k.Send("type Launcher.txtClube demo");
            k.Send("call Launcher.FindClube");
            Assert.Contains("scene Login", k.WaitFor("scene Login"));

            // Submitting an empty owner name keeps the Login scene and shows a prompt. It does not
            // move on.
            k.Send("submit LoginScript.txtDono");
            string screen = k.Show();
            Assert.Contains("scene Login", screen);
            Assert.Contains("txtMsg: Digite o nome do dono para continuar", screen);

            k.Send("type LoginScript.txtDono Joao");
            k.Send("submit LoginScript.txtDono");
            screen = k.WaitFor("lblJogo:");
            // The dump must have versaoTxt on the line right after "scene Kiosky". So the main
            // scene is the one loaded, not just any scene showing lblJogo.
            Assert.Contains("scene Kiosky" + System.Environment.NewLine + "versaoTxt:", screen);
            // The status request may reach the server after the main screen is up, so the test
            // waits for it before asserting.
            k.WaitUntil(() => k.Server.State.Requests.Any(r => r.StartsWith("/verificar_status.php") && r.Contains("dono=Joao")));
            Assert.Contains(k.Server.State.Requests, r => r.StartsWith("/verificar_status.php") && r.Contains("idprod=dev-new") && r.Contains("dono=Joao"));
            k.Quit();
            var prefs = k.ReadPrefs();
            Assert.Equal("demo", prefs.GetProperty("ClubeSalvo").GetString());
            Assert.Equal("dev-new", prefs.GetProperty("dispositivo").GetString());
            Assert.Equal(50000, prefs.GetProperty("maxCredMax").GetInt32());
        }
    }

    [Fact]
    public void ADeviceListedOffIsBlockedUntilTheServerTurnsItOn()
    {
        using (var k = new Kiosk())
        {
            k.Prefs(Registered());
            k.Start("dev-off");
            // The kiosk is registered, so it goes straight to Bloqueado and skips the language
            // screen.
            string screen = k.WaitFor("EQUIPAMENTO BLOQUEADO");
            Assert.Contains("scene Bloqueado", screen);
            Assert.Contains("EQUIPAMENTO BLOQUEADO", screen);
            Assert.DoesNotContain("Escolha o idioma", screen);
            // Every s=7 request must carry the saved club's name=demo.
            Assert.DoesNotContain(k.Server.State.Requests, r => r.Contains("s=7") && !r.Contains("name=demo"));

            // Turning the device ON in the server state is enough: within 30 s the blocked kiosk
            // moves on to the main scene, with no restart.
            k.Server.State.SetStatus("dev-off", "ON");
            screen = k.WaitFor("lblJogo:", 30);
            Assert.Contains("scene Kiosky" + System.Environment.NewLine + "versaoTxt:", screen);
        }
    }

    [Fact]
    public void TheWipeRefusesAWrongPasswordAndTakesTheRightOne()
    {
        using (var k = new Kiosk())
        {
            var prefs = Registered();
            // The password comes from the ConfigurationPassword pref. Entrada and Credits are
            // non-zero so the wipe's effect can be seen.
            prefs["ConfigurationPassword"] = "s3nha";
            prefs["Entrada"] = 5000;
            prefs["Credits"] = 700;
            prefs["NewKiosky"] = 0;
            k.Prefs(prefs);
            k.Start("dev-off");
            k.WaitFor("EQUIPAMENTO BLOQUEADO");
            // The first submit, with an empty field, asks for the password.
            k.Send("call Button.OnSubmit");
            Assert.Contains("Digite a senha", k.Show());

            k.Send("type BloqueadoScript.campoSenha aaa");
            k.Send("call Button.OnSubmit");
            Assert.Contains("aviso: Senha incorreta.", k.Show());

            k.Send("type BloqueadoScript.campoSenha s3nha");
            k.Send("call Button.OnSubmit");
            // After the right password the kiosk quits by itself, and WaitForExit confirms it.
            k.Send("wait 3");
            Assert.True(k.WaitForExit());
            var after = k.ReadPrefs();
            // Passes if Credits was either removed or set to 0.
            Assert.False(after.TryGetProperty("Credits", out var c) && c.GetInt32() != 0);
            Assert.False(after.TryGetProperty("ClubeSalvo", out _));
            Assert.Equal(1, after.GetProperty("SendZeros").GetInt32());
            Assert.Equal(0, after.GetProperty("NewKiosky").GetInt32());
            // The server gets a reading of 0 in and 0 out, although the prefs held Entrada 5000.
            Assert.Contains(k.Server.State.Readings, r => r.DeviceId == "dev-off" && r.Entrada == 0 && r.Saida == 0);
        }
    }

    [Fact]
    public void APendingPrizeIsReturnedToTheCreditsOnce()
    {
        using (var k = new Kiosk())
        {
            var prefs = Registered();
            // A pending prize of 40 with 100 credits: at start it is added (100 + 40 = 140),
            // premio goes to 0 and hallo-premiado records 40.
            prefs["premio"] = 40;
            prefs["Credits"] = 100;
            k.Prefs(prefs);
            k.Start("dev-off");
            k.WaitFor("EQUIPAMENTO BLOQUEADO");
            k.Quit();
            Assert.Equal(140, k.ReadPrefs().GetProperty("Credits").GetInt32());
            Assert.Equal(0, k.ReadPrefs().GetProperty("premio").GetInt32());
            Assert.Equal(40, k.ReadPrefs().GetProperty("hallo-premiado").GetInt32());

            // A second kiosk on the same data dir must leave the credits at 140. Because premio
            // was reset, the prize is not added twice.
            using (var again = new Kiosk(null, k.DataDir).Start("dev-off"))
            {
                again.WaitFor("EQUIPAMENTO BLOQUEADO");
                again.Quit();
                Assert.Equal(140, again.ReadPrefs().GetProperty("Credits").GetInt32());
            }
        }
    }

    [Fact]
    public void AClubServerWithAnOldProtocolIsRefused()
    {
        using (var k = new Kiosk())
        {
            // With protocol 2 the kiosk stops at scene Start with an error. It never sends a
            // verificar_status.php request.
            k.Server.State.Protocolo = 2;
            k.Prefs(Registered());
            k.Start("dev-off");
            string screen = k.WaitFor("ErrMsg:");
            Assert.Contains("CLUBE NAO ESTA PREPARADO PARA ESTA VERSAO", screen);
            Assert.Contains("scene Start", screen);
            Assert.DoesNotContain(k.Server.State.Requests, r => r.StartsWith("/verificar_status.php"));
        }
    }

    [Fact]
    public void APortalThatDoesNotAnswerKeepsTheKioskWaiting()
    {
        using (var k = new Kiosk())
        {
            // With the portal offline the kiosk stays on its waiting title, still there after 3 s.
            k.Server.State.PortalOnline = false;
            k.Start();
            string screen = k.WaitFor("Aguardando");
            k.Send("wait 3");
            screen = k.Show();
            Assert.Contains("txtTit: Aguardando conexão...", screen);
            Assert.DoesNotContain("Escolha o idioma", screen);

            // Once the portal comes back online, the same running kiosk reaches the language
            // screen.
            k.Server.State.PortalOnline = true;
            Assert.Contains("Escolha o idioma", k.WaitFor("Escolha o idioma"));
        }
    }
}
