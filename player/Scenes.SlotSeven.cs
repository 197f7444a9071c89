// Scene SlotSeven: the 5x3, 20-line slot "Sete da Sorte" (SlotSevenCtrl), with ServerGame on the same object and
// the machine's parts beside it (GlobalDatabase with its senders, WatchDog, LockCheck, LogJogada, PixManager, the
// readings panel). One canvas holds the reels (15 symbols, sprites ic0..ic9), the 20 pay lines and their chips
// (Lines/line.., Lines/Bet/b1..b20), the labels and displays the style names, the buttons, the help pages, the safe
// bonus (pipe, SafeBalls, the 15 balls) and the 15-number bingo card with its minis, multipliers and card lines.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildSlotSeven()
    {
        ClubServer();

        AddMachine();

        AddAdmScreen();

        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        Canvas canvas = Add<Canvas>("Canvas");
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        Transform tela = canvas.transform;

        GameObject jogo = new GameObject("SlotSeven");
        jogo.transform.SetParent(tela, false);
        ServerGame server = jogo.AddComponent<ServerGame>();
        GameObject cobrar = SevenUi(tela, "btnCobrar");
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        server.noPayButtonMode = new[] { cobrar };
        SlotSevenCtrl slot = jogo.AddComponent<SlotSevenCtrl>();
        slot.server = slot.GetComponent<ServerGame>();
        slot.audioSource = jogo.AddComponent<AudioSource>();

        // The symbols' art: ic0 (the seven) .. ic8, ic9 (the safe); blank placeholders named as the art.
        slot.spritesIcones = SevenSprites("ic", 0, 10, "");
        slot.spritesSelecaoCofre = new[] { new Sprite { name = "ic9a" }, new Sprite { name = "ic9b" } };
        slot.spritesNumeroBola = SevenSprites("bola", 1, 90, "00");
        slot.spriteMarca = new Sprite { name = "x" };
        slot.spriteFichaInativa = new Sprite { name = "circle_closed_0" };
        slot.spritesMiniA0 = SevenSprites("m0", 5, -5, "_a_0");
        slot.spritesMiniA1 = SevenSprites("m0", 5, -5, "_a_1");
        slot.spritesMiniB = SevenSprites("m0", 5, -5, "_b");
        slot.spritesLinhaCartela = SevenSprites("cl", 1, 9, "00");
        slot.spriteAcumulado = new Sprite { name = "anima_acm40" };

        // MainGame: the reels (Reels/ReelN/symbols, column by column, top to bottom), the pipe and the safe balls.
        GameObject main = SevenUi(tela, "MainGame");
        // The buttons (first, so a tap on GIRAR is the first pointer trigger); GIRAR says JOGAR, PARAR, JOGA AUTO or PEGA BOLAS.
        GameObject botoes = SevenUi(main.transform, "Buttons");
        slot.btGirar = Button(botoes.transform, "btGirar", () => { });
        Label(slot.btGirar.transform, "txtGirar", "JOGAR");
        slot.btGirar.gameObject.AddComponent<Image>();
        slot.btApostaMais = Button(botoes.transform, "btApostaMais", () => { });
        slot.btApostaMenos = Button(botoes.transform, "btApostaMenos", () => { });
        slot.btLinhasMais = Button(botoes.transform, "btLinhasMais", () => { });
        slot.btLinhasMenos = Button(botoes.transform, "btLinhasMenos", () => { });
        slot.btMax = Button(botoes.transform, "btMax", () => { });
        slot.btCard = Button(botoes.transform, "btCard", () => { });
        Label(slot.btCard.transform, "txtCard", "MUDA\nCARTELA");
        slot.btAjuda = Button(botoes.transform, "btAjuda", () => { });
        slot.btSair = Button(botoes.transform, "btSair", () => { });

        GameObject rolos = SevenUi(main.transform, "Reels");
        slot.icones = new Image[15];
        for (int c = 0; c < 5; c++)
        {
            GameObject rolo = SevenUi(rolos.transform, "Reel" + c);
            rolo.transform.localPosition = new Vector3(-400f + 200f * c, 0f, 0f);
            for (int l = 0; l < 3; l++)
            {
                Image img = SevenUi(rolo.transform, "Symbol" + c + l).AddComponent<Image>();
                img.transform.localPosition = new Vector3(0f, 200f - 200f * l, 0f);
                slot.icones[c * 3 + l] = img;
            }
        }
        GameObject mask = SevenUi(main.transform, "ImageMask");
        SevenUi(mask.transform, "Pipe");
        GameObject safeBalls = SevenUi(main.transform, "SafeBalls");
        for (int i = 0; i < 5; i++)
            SevenUi(safeBalls.transform, "SafeBall" + i).AddComponent<Image>().sprite = new Sprite { name = "win" + Mathf.Min(i + 2, 5) };
        GameObject bolas = SevenUi(main.transform, "Balls");
        slot.marcadoresBola = new GameObject[15];
        for (int i = 0; i < 15; i++)
        {
            slot.marcadoresBola[i] = SevenUi(bolas.transform, i == 0 ? "Ball" : "Ball (" + i + ")");
            slot.marcadoresBola[i].AddComponent<Image>();
        }

        // The 20 pay lines (lit when they win) and the line chips b1..b20 (coloured for the lines bet).
        GameObject linhas = SevenUi(main.transform, "Lines");
        slot.linhasPagamento = new GameObject[20];
        for (int i = 0; i < 20; i++)
        {
            slot.linhasPagamento[i] = SevenUi(linhas.transform, i == 0 ? "line" : "line (" + i + ")");
            slot.linhasPagamento[i].AddComponent<Image>().sprite = new Sprite { name = "linha" + (i + 1).ToString("00") };
            slot.linhasPagamento[i].SetActive(false);
        }
        GameObject fichas = SevenUi(linhas.transform, "Bet");
        for (int i = 1; i <= 20; i++)
            SevenUi(fichas.transform, "ficha" + i).AddComponent<Image>().sprite = new Sprite { name = "b" + i };

        // The captions and the displays, by the names the style looks for.
        GameObject labels = SevenUi(main.transform, "Labels");
        Label(labels.transform, "credits", "CRÉDITO");
        Label(labels.transform, "price", "APOSTA POR LINHA");
        Label(labels.transform, "bet", "APOSTA TOTAL");
        Label(labels.transform, "pay", "PRÊMIO");
        Label(labels.transform, "jackpot", "ACUMULADO");
        Label(labels.transform, "card", "CARTELA");
        Label(labels.transform, "cardPrize", "PRÊMIO DA CARTELA");
        GameObject display = SevenUi(main.transform, "Display");
        slot.txtCredito = Label(display.transform, "Credit", "");
        slot.txtAposta = Label(display.transform, "Price", "");
        slot.txtLinhas = Label(display.transform, "Bet", "");
        slot.txtPremio = Label(display.transform, "Paid", "");
        slot.txtMensagem = Label(display.transform, "Msg", "");
        slot.txtAcumulado = Label(display.transform, "jackpot", "");
        slot.txtPremioCartela = Label(display.transform, "cardPrize", "");

        // The help: four pages, their backgrounds, the pay table (Values) and the speed button on page 4.
        slot.painelAjuda = SevenUi(main.transform, "Help");
        slot.fundoAjuda = SevenUi(slot.painelAjuda.transform, "ImageHelp").AddComponent<Image>();
        slot.fundosPagina = SevenSprites("help0", 1, 4, "_0");
        slot.paginasAjuda = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject pagina = SevenUi(slot.painelAjuda.transform, "Page0" + (i + 1));
            Label(pagina.transform, "Top", "");
            Label(pagina.transform, "Top (1)", "");
            Label(pagina.transform, "Top (2)", "");
            slot.paginasAjuda[i] = pagina;
        }
        slot.valoresPaytable = SevenUi(slot.painelAjuda.transform, "Values");
        Label(slot.valoresPaytable.transform, "lblValues", "7 7 7 7 7 = " + SlotSevenConf.PremioDe(0, 5));
        GameObject speed = SevenUi(slot.painelAjuda.transform, "BtSpeed");
        speed.AddComponent<Image>();
        slot.spritesVelocidade = SevenSprites("change_speed_", 0, 10, "");
        slot.btAvancarAjuda = Button(slot.painelAjuda.transform, "btAvancarAjuda", () => { });
        slot.painelAjuda.SetActive(false);

        // The screens the original app shows by state, hidden on entry.
        GameObject carregando = SevenUi(tela, "Loading");
        Label(carregando.transform, "lblLoading", "CARREGANDO");
        GameObject spinAll = SevenUi(tela, "SpinAll");
        slot.overlaysEsconder = new[] { carregando, spinAll };

        // The bingo card: Card/Numbers/CardNumN (number, Image, mark), the minis, the multipliers, the card lines
        // and the back shown while fewer than 20 lines are bet.
        GameObject cartela = SevenUi(main.transform, "Card");
        GameObject numeros = SevenUi(cartela.transform, "Numbers");
        slot.numerosCartela = new Text[15];
        for (int i = 0; i < 15; i++)
        {
            GameObject casa = SevenUi(numeros.transform, "CardNum" + (i + 1));
            SevenUi(casa.transform, "Image").AddComponent<Image>();
            slot.numerosCartela[i] = Label(casa.transform, "Num" + (i + 1), "");
        }
        GameObject mini = SevenUi(cartela.transform, "Mini");
        for (int i = 0; i < 5; i++) SevenUi(mini.transform, "m0" + (5 - i)).AddComponent<Image>();
        GameObject mult = SevenUi(cartela.transform, "Display");
        for (int i = 0; i < 5; i++) Label(mult.transform, i == 0 ? "Text" : "Text (" + i + ")", "");
        GameObject cardLines = SevenUi(cartela.transform, "CardLines");
        SevenUi(cardLines.transform, "line01").AddComponent<Image>();
        SevenUi(cardLines.transform, "line02").AddComponent<Image>();
        SevenUi(cardLines.transform, "anime").AddComponent<Image>();
        GameObject cardBack = SevenUi(cartela.transform, "CardBack");
        Label(cardBack.transform, "lblCardBack", "APOSTE EM 20 LINHAS");
    }

    /// <summary>A UI object (RectTransform) under the parent.</summary>
    static GameObject SevenUi(Transform parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>Blank placeholder sprites named prefix+N+suffix for N from first, count of them (a negative count counts down).</summary>
    static Sprite[] SevenSprites(string prefix, int first, int count, string suffix)
    {
        int n = System.Math.Abs(count), step = count < 0 ? -1 : 1;
        Sprite[] s = new Sprite[n];
        for (int i = 0; i < n; i++)
        {
            int k = first + step * i;
            s[i] = new Sprite { name = suffix == "00" ? prefix + k.ToString("00") : prefix + k + suffix };
        }
        return s;
    }
}
