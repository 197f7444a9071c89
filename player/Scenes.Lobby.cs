// The lobby: scenes Kiosky, Main and GameMenu (the three names SceneUtils and GameList load), each the same game list
// (GameList) with the machine's parts beside it: GlobalDatabase with its senders, LockCheck, the readings panel, LogJogada, PixManager,
// the curtain, the ticket-code popup and the payout screen. One button a game of the club's list, in its order.
using Copa2002H;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The club's game list as the lobby's buttons hold it: name, scene, type, wallet, roulette server.
    static readonly (string nome, string cena, GameButtonCtl.GameType tipo, string carteira, bool roleta)[] JogosDoMenu =
    {
        ("Classico", "GameClassico", GameButtonCtl.GameType.Slot, "", false),
        ("Big Bingo", "BigBingo", GameButtonCtl.GameType.Bingo, "", false),
        ("Nine Balls", "NineBalls", GameButtonCtl.GameType.Bingo, "", false),
        ("Silver Ball", "SilverBall", GameButtonCtl.GameType.Bingo, "", false),
        ("Roleta Twister", "RoletaB", GameButtonCtl.GameType.Outros, "roulette", true),
        ("Sete da Sorte", "SlotSeven", GameButtonCtl.GameType.Slot, "", false),
        ("Champion IV", "ChampionIV", GameButtonCtl.GameType.Bingo, "", false),
        ("Halloween", "Halloween", GameButtonCtl.GameType.Slot, "", false),
        ("Copa 2002", "Copa2002H", GameButtonCtl.GameType.Slot, "", false),
        ("Fortune Tiger", "FortuneTiger", GameButtonCtl.GameType.Slot, "", false),
        ("Panico", "Panico", GameButtonCtl.GameType.Slot, "", false),
        ("Hot Bingo", "HotBingo", GameButtonCtl.GameType.Bingo, "", false),
        ("Brinde", "Brinde", GameButtonCtl.GameType.Slot, "", false),
        ("Show Ball", "ShowBall3", GameButtonCtl.GameType.Bingo, "", false),
        ("Bahiti", "Bahiti", GameButtonCtl.GameType.Bingo, "", false),
        ("Pharaos", "Pharaos", GameButtonCtl.GameType.Bingo, "", false),
        ("Plus 3", "Plus3", GameButtonCtl.GameType.Bingo, "", false),
        ("Turbo 90", "Turbo90", GameButtonCtl.GameType.Bingo, "", false),
        ("Champion 2", "Champion2", GameButtonCtl.GameType.Bingo, "", false),
    };

    static void BuildKiosky() { Lobby(); }

    static void BuildMain() { Lobby(); }

    static void BuildGameMenu() { Lobby(); }

    static void Lobby()
    {
        AddMachine();

        GameList menu = Add<GameList>("GameList");
        Transform tela = menu.transform;
        menu.versaoTxt = Label(tela, "versaoTxt", "");
        menu.txtDispositivo = Label(tela, "txtDispositivo", "");
        menu.txtIDNO = Label(tela, "txtIDNO", "");
        menu.txtGanho = Label(tela, "txtGanho", "");
        menu.creditPrice = Label(tela, "creditPrice", "");
        menu.noGame = Panel(tela, "noGame");
        Label(menu.noGame.transform, "lblNoGame", "NENHUM JOGO");
        menu.botaoKiosky = Panel(tela, "botaoKiosky");
        menu.kioskButton = menu.botaoKiosky;
        menu.pixButton = Panel(tela, "pixButton");
        GameObject cobrar = Panel(tela, "btnCobrar");
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        menu.noPayButtonMode = new[] { cobrar };
        menu.btLeft = Button(tela, "btLeft", menu.onLeft);
        menu.btRight = Button(tela, "btRight", menu.onRight);

        // The filter bar: four positions (Slot, Bingo, Outros, Todos) and the selection mark.
        menu.ButtonPos = new Transform[4];
        for (int i = 0; i < menu.ButtonPos.Length; i++) menu.ButtonPos[i] = new GameObject("filtro" + i).transform;
        menu.selecao = new GameObject("selecao").transform;

        // The list: a scroll view whose content holds the buttons.
        GameObject lista = new GameObject("scroller");
        lista.transform.SetParent(tela, false);
        menu.scroller = lista.AddComponent<ScrollRect>();
        menu.scroller.viewport = new GameObject("viewport").AddComponent<RectTransform>();
        menu.scroller.viewport.SetParent(lista.transform, false);
        menu.scroller.content = new GameObject("ListContent").AddComponent<RectTransform>();
        menu.scroller.content.SetParent(menu.scroller.viewport, false);
        menu.ListContent = menu.scroller.content;

        // The buttons' prefabs (kept inactive, as assets are); GameList instantiates one a enabled game.
        GameObject prefabs = Panel(null, "prefabs");
        menu.Jogos = new System.Collections.Generic.List<GameObject>();
        for (int i = 0; i < JogosDoMenu.Length; i++)
        {
            var j = JogosDoMenu[i];
            GameObject go = new GameObject("jogo" + i, typeof(RectTransform));
            go.transform.SetParent(prefabs.transform, false);
            GameButtonCtl ctl = go.AddComponent<GameButtonCtl>();
            ctl.GameName = j.nome;
            ctl.GameScene = j.cena;
            ctl.gameType = j.tipo;
            ctl.AlternateDB = j.carteira;
            ctl.UseRouletteServer = j.roleta;
            ctl.skinIndex = i;
            ctl.btn = go.AddComponent<Button>();
            ctl.uiImage = go.AddComponent<Image>();
            ctl.btn.targetGraphic = ctl.uiImage;
            Label(go.transform, "lblJogo", j.nome);
            menu.Jogos.Add(go);
        }

        AddAdmScreen();

        menu.cortina = Add<Cortina>("Cortina");

        CreditsCodePopup codigo = Add<CreditsCodePopup>("CreditsCodePopup");
        codigo.painel = Panel(codigo.transform, "painelCodigo");
        codigo.txtCodigo = Field(codigo.painel.transform, "txtCodigo");
        codigo.txtMsg = Label(codigo.painel.transform, "txtMsgCodigo", "");
        menu.credCode = codigo;

        // The payout screen: GameList finds its texts by name once it is shown.
        menu.pgtScreen = Panel(tela, "pgtScreen");
        Label(menu.pgtScreen.transform, "pgt_Credito", "");
        Label(menu.pgtScreen.transform, "pgt_Dinheiro", "");
        Label(menu.pgtScreen.transform, "pgt_Valida", "");
        menu.pgtDisp = Label(menu.pgtScreen.transform, "pgt_Disp", "");
        menu.pgPass = Field(menu.pgtScreen.transform, "pgPass");
        menu.pgPass.gameObject.SetActive(false);
    }
}
