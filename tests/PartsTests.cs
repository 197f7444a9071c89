// The small parts as a user reaches them: the language bar, the on-screen and physical keyboards, the pop-ups and
// the long press.
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Each test starts a Kiosk, drives it with text commands through Send and checks the screen, which
/// Show returns as "name: value" lines, so every assertion is a substring or absence check on that
/// text.
/// </summary>
public class PartsTests
{
    [Fact]
    public void ChoosingALanguageChangesTheTextsAndTheImageAndIsKeptForTheNextStart()
    {
        using (var k = new Kiosk())
        {
            // Prefs are written before Start so that the app starts with lang 0, which the
            // following assertions show as the Portuguese texts and logo.
            k.Prefs(new Dictionary<string, object> { { "lang", 0 } });
            k.Start();
            k.Send("scene Idioma");
            string screen = k.Show();
            Assert.Contains("txtJogar: JOGAR", screen);
            Assert.Contains("logoIdioma: [logo_PT]", screen);

            // Choosing entry 2 switches the texts, the logo and the outlined flag label to
            // Spanish, and the Portuguese outline label must disappear rather than stay alongside.
            k.Send("call SeletorIdioma.Selecionar 2");
            screen = k.Show();
            Assert.Contains("txtJogar: JUGAR", screen);
            Assert.Contains("logoIdioma: [logo_ES]", screen);
            Assert.Contains("lblContornoES: [ES]", screen);
            Assert.DoesNotContain("lblContornoPT", screen);
            // The stored preference is read only after Quit; a second Kiosk on the same DataDir
            // then shows that the choice survives a restart without any Prefs call.
            k.Quit();
            Assert.Equal(2, k.ReadPrefs().GetProperty("lang").GetInt32());

            using (var again = new Kiosk(null, k.DataDir).Start())
            {
                again.Send("scene Idioma");
                string kept = again.Show();
                Assert.Contains("txtJogar: JUGAR", kept);
                Assert.Contains("logoIdioma: [logo_ES]", kept);
            }
        }
    }

    [Fact]
    public void TheFlagBarHidesWhileAScreenItNamesIsOpen()
    {
        using (var k = new Kiosk().Start())
        {
            k.Send("scene Idioma");
            // Opening screen 1 shows the menu label and must remove the current-language label;
            // closing the same screen number brings it back with PT.
            k.Send("call Abrir.Mostrar 1");
            string screen = k.Show();
            Assert.Contains("lblMenu: MENU", screen);
            Assert.DoesNotContain("lblIdiomaAtual", screen);
            k.Send("call Abrir.Fechar 1");
            Assert.Contains("lblIdiomaAtual: PT", k.Show());
        }
    }

    [Fact]
    public void TheOnScreenKeyboardTypesIntoTheFieldAndClosesOnSubmitOrATapAboveIt()
    {
        using (var k = new Kiosk().Start())
        {
            k.Send("scene Teclado");
            // The keyboard is hidden until the field's shower is clicked.
            Assert.DoesNotContain("lblTeclado", k.Show());
            k.Send("call OnScreenKeyboardShower.OnPointerClick");
            // Typing a, n, x and then one Apagar leaves "an", and the last "a" makes "ana".
            foreach (string key in new[] { "a", "n", "x" }) k.Send("call OnScreenKeyboard.Digitar " + key);
            k.Send("call OnScreenKeyboard.Apagar");
            k.Send("call OnScreenKeyboard.Digitar a");
            // A tap at (500, 100) leaves the keyboard open and the text intact, while the tap at
            // (500, 800) further on closes it without a submit.
            k.Send("tap 500 100");
            string screen = k.Show();
            Assert.Contains("txtNomeText: ana", screen);
            Assert.Contains("lblTeclado", screen);

            // Confirmar hands the typed text to the field's receiver, shown as "Enviado: ana", and
            // closes the keyboard.
            k.Send("call OnScreenKeyboard.Confirmar");
            screen = k.Show();
            Assert.Contains("txtEnviado: Enviado: ana", screen);
            Assert.DoesNotContain("lblTeclado", screen);

            k.Send("call OnScreenKeyboardShower.OnPointerClick");
            k.Send("tap 500 800");
            Assert.DoesNotContain("lblTeclado", k.Show());
        }
    }

    [Fact]
    public void ThePhysicalKeyboardHandsOverItsTextWithTheBackspaceApplied()
    {
        using (var k = new Kiosk().Start())
        {
            k.Send("scene TecladoFisico");
            k.Send("call Button.OnSubmit");
            // Traced: "4", "42", "4" after Backspace, "47", "4", then "" and a Backspace on the
            // empty text that must change nothing, and finally "1", which is what StopInput hands
            // over.
            foreach (string key in new[] { "Alpha4", "Alpha2", "Backspace", "Alpha7", "Backspace", "Backspace", "Backspace", "Alpha1" })
                k.Send("key " + key);
            k.Send("call RealKeyboard.StopInput");
            Assert.Contains("txtCodigoText: 1", k.Show());
        }
    }

    [Fact]
    public void ALevelUpShowsItsPopupWhenTheGameEndsAndCollectingAddsTheRewards()
    {
        using (var k = new Kiosk())
        {
            // Credits start at 50 so that collecting the 600 reward can be checked as 650.
            k.Prefs(new Dictionary<string, object> { { "credito", 50 } });
            k.Start();
            k.Send("scene Popups");
            // 1000 points alone must not raise the popup; the second 1000 followed by GameFinished
            // shows level 3 with a 600 reward.
            k.Send("call ScoreManager.AddScore 1000");
            Assert.DoesNotContain("NOVO NIVEL", k.Show());
            k.Send("call ScoreManager.AddScore 1000");
            k.Send("call PopupManager.GameFinished");
            string screen = k.Show();
            Assert.Contains("levelText: 3", screen);
            Assert.Contains("prizeText: 600", screen);

            // Collecting closes the popup and adds the reward to the credits: 50 + 600 = 650.
            k.Send("call LevelUpPopup.CollectButton");
            screen = k.Show();
            Assert.DoesNotContain("NOVO NIVEL", screen);
            Assert.Contains("txtCreditos: Creditos: 650", screen);

            // A level-up in a later game starts its reward again.
            k.Send("call ScoreManager.AddScore 1000");
            k.Send("call PopupManager.GameFinished");
            // The new popup's reward is 300 and not 900, and because it is never collected the
            // saved credit is still 650 after Quit.
            Assert.Contains("prizeText: 300", k.Show());
            k.Quit();
            Assert.Equal(650, k.ReadPrefs().GetProperty("credito").GetInt32());
        }
    }

    [Fact]
    public void ALongPressOpensTheSettingsAndAnEarlyReleaseDoesNot()
    {
        using (var k = new Kiosk().Start())
        {
            k.Send("scene Componentes");
            k.Send("call ButtonLongPress.OnPointerDown");
            // A release after 0.5 s, even followed by another second of waiting, must not open the
            // settings, while a hold of 1.1 s does, so the threshold lies between those two times.
            k.Send("wait 0.5");
            k.Send("call ButtonLongPress.OnPointerUp");
            k.Send("wait 1");
            Assert.DoesNotContain("CONFIGURACOES", k.Show());

            k.Send("call ButtonLongPress.OnPointerDown");
            k.Send("wait 1.1");
            Assert.Contains("lblConfigs: CONFIGURACOES", k.Show());
            // Button.OnSubmit closes the settings screen again.
            k.Send("call Button.OnSubmit");
            Assert.DoesNotContain("CONFIGURACOES", k.Show());
        }
    }

    [Fact]
    public void TheBrowserLoadsTheClubsSiteGoesBackAndForwardAndAHiddenWordOpensItsScreen()
    {
        using (var k = new Kiosk().Start())
        {
            // Both pages come from the stub server's club URL with clube=demo, so the address
            // field can be compared with the exact strings.
            string home = k.Server.ClubUrl + "site/index.html?clube=demo", jogos = k.Server.ClubUrl + "site/jogos.html?clube=demo";
            k.Send("scene Navegador");
            k.Send("call SessionManager.StartSession");
            k.Send("call BrowserUI.Show " + home);
            k.Send("wait 1");
            k.Send("type BrowserUI.addressInputField " + jogos);
            k.Send("submit BrowserUI.addressInputField");
            k.Send("wait 1");
            // Back must restore the home address and Forward the jogos address, each after a
            // second for the page to load.
            k.Send("call BrowserUI.OnBackButtonClick");
            k.Send("wait 1");
            Assert.Contains("addressInputFieldText: " + home, k.Show());
            k.Send("call BrowserUI.OnForwardButtonClick");
            k.Send("wait 1");
            Assert.Contains("addressInputFieldText: " + jogos, k.Show());
            // The server's request log is polled before asserting, so the test proves that the
            // jogos page was really fetched and did not only appear in the address field.
            k.WaitUntil(() => k.Server.State.Requests.Any(r => r.StartsWith("/site/jogos.html")));
            Assert.Contains(k.Server.State.Requests, r => r.StartsWith("/site/jogos.html"));

            // Words typed in the search field open screens: "aaa" the configuration, "leitura" the
            // reading screen, and "jogos" the GameMenu scene, which is awaited for up to 5
            // seconds.
            k.Send("type SearchUI.searchInputField aaa");
            k.Send("submit SearchUI.searchInputField");
            Assert.Contains("lblConfig: CONFIGURACAO", k.Show());
            k.Send("type SearchUI.searchInputField leitura");
            k.Send("submit SearchUI.searchInputField");
            Assert.Contains("lblLeitura: LEITURA", k.Show());
            // the games password, "jogos" where none is stored
            k.Send("type SearchUI.searchInputField jogos");
            k.Send("submit SearchUI.searchInputField");
            Assert.Contains("scene GameMenu", k.WaitFor("scene GameMenu", 5));
        }
    }
}
