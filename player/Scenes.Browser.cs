// Scene Navegador: the club's site in the kiosk's browser (BrowserWebView over the browser stand-in) with its
// navigation bar (BrowserUI), the search box (SearchUI) whose hidden words open the configuration screen
// (ConfigUI), the game menu or the readings panel, and the session both close with. Localization holds the three
// language tables of Resources/Texts, each with its countries; the loading text is a LocalizedText.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildNavegador()
    {
        ClubServer();
        AddGlobalDatabase();
        AddCamera();
        Add<SessionManager>("SessionManager");
        Set(Add<Localization>("Localization"), "languages", new List<Localization.Language>
        {
            Lingua("Portuguese", SystemConfig.CountryName.Brazil, SystemConfig.CountryName.Portugal),
            Lingua("English", SystemConfig.CountryName.England),
            Lingua("Spanish", SystemConfig.CountryName.Spain),
        });

        BrowserWebView view = Add<BrowserWebView>("WebView");
        GameObject pagina = new GameObject("Browser");
        pagina.transform.SetParent(view.transform, false);
        Set(view, "browser", pagina.AddComponent<ZenFulcrum.EmbeddedBrowser.Browser>());
        Text carregando = Label(view.transform, "loadingText", "");
        Set(view, "loadingText", carregando);
        Set(carregando.gameObject.AddComponent<LocalizedText>(), "key", "Loading");

        BrowserUI ui = Add<BrowserUI>("BrowserUI");
        GameObject barra = Panel(ui.transform, "content");
        Set(ui, "content", barra);
        Set(ui, "addressInputField", Field(barra.transform, "addressInputField"));
        Set(ui, "backButton", NavigationButton(barra.transform, "btnVoltar", ui.OnBackButtonClick));
        Set(ui, "forwardButton", NavigationButton(barra.transform, "btnAvancar", ui.OnForwardButtonClick));
        Set(ui, "webViewMarker", new GameObject("webViewMarker").AddComponent<RectTransform>());

        ConfigUI config = Add<ConfigUI>("ConfigUI");
        GameObject tela = Panel(config.transform, "content");
        Label(tela.transform, "lblConfig", "CONFIGURACAO");
        Set(config, "content", tela);

        SearchUI search = Add<SearchUI>("SearchUI");
        Set(search, "searchInputField", Field(search.transform, "searchInputField"));
        Set(search, "configUI", config);

        AddAdmScreen();
    }

    static Localization.Language Lingua(string tabela, params SystemConfig.CountryName[] paises)
    {
        return new Localization.Language { textAsset = Resources.Load<TextAsset>("Texts/" + tabela), countries = new List<SystemConfig.CountryName>(paises) };
    }

    static BrowserUI.NavigationButton NavigationButton(Transform parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        Button b = Button(parent, name, onClick);
        b.gameObject.AddComponent<Image>();
        return new BrowserUI.NavigationButton { button = b, enabledSprite = new Sprite { name = name + "On" }, disabledSprite = new Sprite { name = name + "Off" } };
    }
}
