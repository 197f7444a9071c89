/*
 * Runs one bingo machine screen: four 15-number cards drawn from 1 to 90, a 33-ball main draw,
 * paid extra balls offered while fewer than nine have been bought, prize payout into credits,
 * credit input and cash-out. A round flows joga → sorteio, which takes the bet, gets the ball
 * order from raffleManager and animates each ball through drawBall. It then goes to checkExtra,
 * where buyExtra → drawExtra loops back to checkExtra, and on to finishRound, which logs, pays
 * into dbase and counts credits up; the next Play press calls reset. Update starts onServer and
 * readKeys every frame; server polling can add credits or start a cash-out through
 * RetirarPagamento, which reports to a remote endpoint with sendCobranca. The flags pagando,
 * limpar, naometoque, TemExtra and sPgt decide what Play and the keys do, and every prize change
 * is written to PlayerPrefs by savePremio.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using BestHTTP;
using Leguar.TotalJSON;

public class HotBingo : MonoBehaviour
{
    /// <summary>
    /// Optional sequence counter; sorteio advances it once per round, and only when it is assigned.
    /// </summary>
    public LottoSeq Lotto;
    /// <summary>
    /// Shown in Start only when SystemConfig has Pix enabled.
    /// </summary>
    public GameObject pixButton;
    public Toggle tMenu;
    /// <summary>
    /// Visible exactly while modoAuto is on; dAuto, onAutoSet and waitPayment keep the two in step.
    /// </summary>
    public GameObject pnAuto;
    /// <summary>
    /// Visible exactly while TemExtra is true, meaning an extra-ball offer is open.
    /// </summary>
    public GameObject pnExtra;
    /// <summary>
    /// Auto-play setup dialog; while it is active, the V, G and B keys go to its AutoSet buttons
    /// and the card and turbo keys are ignored.
    /// </summary>
    public GameObject autoSet;
    /// <summary>
    /// Help overlay toggled with T; while it is shown, readKeys returns before handling any play
    /// key.
    /// </summary>
    public GameObject helpScr;
    public Text txtID;
    public Text pgtDisp;
    /// <summary>
    /// Password field for the manual payment; hidden until showPass reveals it.
    /// </summary>
    public SubmitInputField pgPass;
    /// <summary>
    /// Counts showPass calls; the third call reveals the field and sets it back to zero.
    /// </summary>
    private int showPassCount = 0;

    /// <summary>
    /// Sets enabled on every button in btnsMenus; disableButtons and enableButtons call it so the
    /// menu buttons lock and unlock with the round.
    /// </summary>
    private void setMenuButtons(bool a)
    {
        foreach (Button button in this.btnsMenus)
        {
            button.enabled = a;
        }
    }

    /// <summary>
    /// Every third call clears and shows the password field. Calls one and two only count, so a
    /// single stray tap never reveals it.
    /// </summary>
    public void showPass()
    {
        showPassCount++;
        if (showPassCount > 2)
        {
            pgPass.text = string.Empty;
            pgPass.gameObject.SetActive(true);
            showPassCount = 0;
        }
    }

    /// <summary>
    /// Reports a charge to the server's cobrar.php with the device id and tipo = a. With a = 0,
    /// sent when the payment screen opens, cobrancaOk becomes true only if the reply has success 1
    /// and msg "Descreditado". With a = 1, sent after CashOut, a reply with success 1 and msg
    /// "Cobrado" ends it; any other parsed reply starts the same report again. cobrando is true
    /// while it runs, which blocks the R key path and pagamentoClick.
    /// </summary>
    IEnumerator sendCobranca(int a)
    {
        Debug.Log("sendcobrar " +a);
        cobrando = true;
        if(a == 0){
            cobrancaOk = false;
        }
        string text = Configs.Instance.Server.Address + "cobrar.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&tipo=" + a;
        HTTPRequest request = new HTTPRequest(new Uri(text));

        // Suspends the coroutine until BestHTTP finishes the request; Response is read only after
        // that.
        yield return request.Send();

        HTTPResponse response = request.Response;
        // A missing response ends the report with cobrancaOk false and no retry, even for a = 1;
        // only a parsed reply can trigger the retry below.
        if(response != null){
            // A body that is not valid JSON makes ParseString throw; such a body is treated like
            // a missing response.
            JSON json = null;
            try { json = JSON.ParseString(response.DataAsText.Trim()); } catch (Exception) { }
            if(json == null){ cobrancaOk = false; cobrando = false; yield break; }
            // The a = 0 branch only sets cobrancaOk; it never retries.
            if(a == 0){
            if (json.ContainsKey("success"))
            { if(json.GetInt("success") == 1 && json.GetString("msg") == "Descreditado"){
                cobrancaOk = true; 
            }else{
                cobrancaOk = false; 
            }
           
            }
            else{cobrancaOk= false;}
            }else{
              if (json.ContainsKey("success"))
            { if(json.GetInt("success") == 1 && json.GetString("msg") == "Cobrado"){
                cobrancaOk = false; 
            }else{
                 // Retries start at once as new coroutines with no delay between attempts, and
                 // they keep going until the server answers "Cobrado" or stops answering.
                 StartCoroutine(sendCobranca(a));
            }
            }
            else{  StartCoroutine(sendCobranca(a));}
            }
            
        }else{ cobrancaOk= false; }
        // Clears the in-flight flag on every path that reaches the end; the invalid-JSON path
        // clears it itself before yield break.
        cobrando = false;
    }

    /// <summary>
    /// Acts only while the payment screen is open. The typed text must match the "pgtPass"
    /// PlayerPrefs entry, which falls back to a built-in default when nothing was stored. On a
    /// match the exit origin is marked "senha", the field is hidden and RetirarPagamento runs;
    /// because sPgt is true, that call performs the cash-out rather than opening the screen.
    /// </summary>
    public void pagamentoManual()
    {
        if (sPgt)
        {
            string savedPass = PlayerPrefs.GetString("pgtPass", "1234");
            if (pgPass.text == savedPass)
            {
                GlobalDatabase.MarcaOrigemSaida("senha");
                pgPass.text = string.Empty;
                pgPass.gameObject.SetActive(false);
                showPassCount = 0;

                // aqui executa o mesmo método do botão btnPagamento
                RetirarPagamento();
            }
        }
    }
    /// <summary>
    /// Runs when the player cancels the extra offer and reveals the extra balls that were not
    /// bought. For each unbought slot k (1 to 9) it spawns that slot's prefab at its final extraFim
    /// position, colours it with the ball at 32 + k in raffleManager's full draw, and shows its X
    /// marker. For example, if extras 1 and 2 were bought, slots 3 to 9 show entries 35 to 41.
    /// </summary>
    void numerosUm()
    {
        bolas = raffleManager.GetAllRaffledNumbers().ToArray();
        int sorteadas = 32; // na ordem do sorteio, a compra k (1 a 9) sai na posicao 32 + k, com ou sem compras antes

        extra.SetActive(true);
        if (!compro1)
        {
            int cor = bolas[sorteadas + 1];
            // Every revealed ball is tagged "clone" so that reset destroys it with the other
            // balls.
            clone = Instantiate(this.Extras[0], extraFim1.position, extraFim1.rotation);
            setGame(clone);
            myPathHot script = clone.GetComponent<myPathHot>();
            script.cor = cor;
            clone.tag = "clone";
            this.extraX1.SetActive(true);
        }

        if (!compro2)
        {
            int cor = bolas[sorteadas + 2];
            clone = Instantiate(this.Extras[1], extraFim2.position, extraFim2.rotation);
            setGame(clone);

            myPathHot script = clone.GetComponent<myPathHot>();
            script.cor = cor;
            clone.tag = "clone";
            this.extraX2.SetActive(true);
        }
        if (!compro3)
        {
            int cor = bolas[sorteadas + 3];
            clone = Instantiate(this.Extras[2], extraFim3.position, extraFim3.rotation);
            setGame(clone);
            myPathHot script = clone.GetComponent<myPathHot>();
            script.cor = cor;
            clone.tag = "clone";
            this.extraX3.SetActive(true);

        }
        if (!compro4)
        {
            int cor = bolas[sorteadas + 4];
            clone = Instantiate(this.Extras[3], extraFim4.position, extraFim4.rotation);
            setGame(clone);
            myPathHot script = clone.GetComponent<myPathHot>();
            script.cor = cor;
            clone.tag = "clone";
            this.extraX4.SetActive(true);

        }
        if (!compro5)
        {
            int cor = bolas[sorteadas + 5];
            clone = Instantiate(this.Extras[4], extraFim5.position, extraFim5.rotation);
            setGame(clone);
            myPathHot script = clone.GetComponent<myPathHot>();
            script.cor = cor;
            clone.tag = "clone";
            this.extraX5.SetActive(true);

        }
        if (!compro6)
        {
            int cor = bolas[sorteadas + 6];
            clone = Instantiate(this.Extras[5], extraFim6.position, extraFim6.rotation);
            setGame(clone);
            myPathHot script = clone.GetComponent<myPathHot>();
            script.cor = cor;
            clone.tag = "clone";
            this.extraX6.SetActive(true);

        }
        if (!compro7)
        {
            int cor = bolas[sorteadas + 7];
            clone = Instantiate(this.Extras[6], extraFim7.position, extraFim7.rotation);
            setGame(clone);
            myPathHot script = clone.GetComponent<myPathHot>();
            script.cor = cor;
            clone.tag = "clone";
            this.extraX7.SetActive(true);

        }
        if (!compro8)
        {
            int cor = bolas[sorteadas + 8];
            clone = Instantiate(this.Extras[7], extraFim8.position, extraFim8.rotation);
            setGame(clone);
            myPathHot script = clone.GetComponent<myPathHot>();
            script.cor = cor;
            clone.tag = "clone";
            this.extraX8.SetActive(true);

        }
        if (!compro9)
        {
            int cor = bolas[sorteadas + 9];
            clone = Instantiate(this.Extras[8], extraFim9.position, extraFim9.rotation);
            setGame(clone);
            myPathHot script = clone.GetComponent<myPathHot>();
            script.cor = cor;
            clone.tag = "clone";
            this.extraX9.SetActive(true);

        }


        // The offer is over, so the price frame and its text are cleared.
        this.frameExtra.SetActive(false);
        this.txte_price.text = string.Empty;
    }
    /// <summary>
    /// SetParent keeps the world position by default; the local scale is then overwritten with the
    /// same fixed factor for every spawned ball and extra, so all of them render at one size.
    /// </summary>
    void setGame(GameObject x)
    {
        x.transform.SetParent(game);
        x.transform.localScale = Vector3.one * 0.006483411f;
    }
    private void setExtraMode(bool a)
    {
    }
    /// <summary>
    /// Play and Turbo are locked only once a round has been drawn (limpar). Auto stays usable in
    /// auto mode so auto play can still be stopped. Bet, card swap and the menu buttons are always
    /// locked.
    /// </summary>
    void disableButtons()
    {
        if (limpar)
        {
            btnJoga.GetComponent<Button>().interactable = false;
            btnTurbo.GetComponent<Button>().interactable = false;
        }

        if (!modoAuto)
        {
            btnAuto.GetComponent<Button>().interactable = false;
        }

        btnAposta.GetComponent<Button>().interactable = false;
        btnTroca.GetComponent<Button>().interactable = false;
        setMenuButtons(false);
    }
    /// <summary>
    /// Auto is always re-enabled. In auto mode it returns early, so bet, swap and menus stay locked
    /// while auto runs. Play and Turbo are not touched here.
    /// </summary>
    void enableButtons()
    {
        btnAuto.GetComponent<Button>().interactable = true;
        if (modoAuto)
        {
            return;
        }
        btnAposta.GetComponent<Button>().interactable = true;
        btnTroca.GetComponent<Button>().interactable = true;
        setMenuButtons(true);
    }
    /// <summary>
    /// Clears a finished round before the next one. If finishRound and fastPay have not sent the
    /// round's log, it is sent here, so a round left unsettled is still logged once. All objects
    /// tagged "clone" are destroyed. The fim markers return to the X positions captured in Start.
    /// Cards, extra slots, purchase flags and the shared spinner state are cleared, and
    /// apostaTravada is released so cards can be toggled again.
    /// </summary>
    void reset()
    {
        extrasComprados = 0;
        // primeiraRodada skips the log on the first reset, which has no round behind it;
        // logPending is set only by sorteio.
        if ((!logSent)&&(!primeiraRodada))
        {
            // Divides acumMin by 100 for the log, as valorFormatado does in its default branch;
            // for example, 12345 is logged as 123.45.
            double num = this.acumMin / 100.0;
            if (logPending){
            // The delegate reads the card wins, premio and credito when it runs, not when it is
            // created.
            FechamentoRodada.Protegido("sendBingoLog", delegate(){LogJogada.instance.sendBingoLog(this.Cartela1.Ganho(this.aposta), this.Cartela2.Ganho(this.aposta), this.Cartela3.Ganho(this.aposta), this.Cartela4.Ganho(this.aposta), this.premio, num, this.credito + this.premio);});
            this.logSent = true; this.logPending = false;
            }
        }
        this.primeiraRodada = false;
        GameObject[] array = GameObject.FindGameObjectsWithTag("clone");
        for (int i = 0; i < array.Length; i++)
        {
            UnityEngine.Object.Destroy(array[i]);
        }
        this.frameExtra.SetActive(false);
        this.txte_price.text = string.Empty;
        this.turbo = false;
        this.extracnt = 0;
        this.naometoque = false;
        this.novarodada = true;
        this.limpar = false;
        this.sorteadas = 0;
        // Each fim marker gets back the X it had in Start; only X is restored, and Y and Z keep
        // their current values.
        Vector3 position = this.fim.position;
        position.x = this.posF;
        this.fim.position = position;
        position = this.fim2.position;
        position.x = this.posF2;
        this.fim2.position = position;
        position = this.fim3.position;
        position.x = this.posF3;
        this.fim3.position = position;
        position = this.fim4.position;
        position.x = this.posF4;
        this.fim4.position = position;
        this.vez = 0;
        this.Cartela1.reset();
        this.Cartela2.reset();
        this.Cartela3.reset();
        this.Cartela4.reset();
        this.TemExtra = false;
        this.pnExtra.SetActive(this.TemExtra);
        this.invocou = false;
        // The Play and Turbo buttons return to their normal labels after extras changed them to
        // Cancel and Extra.
        this.txtJoga.text = Idioma.Get("Play");
        this.txtTurbo.text = Idioma.Get("Turbo");

        this.extraX1.SetActive(false);
        this.extraX2.SetActive(false);
        this.extraX3.SetActive(false);
        this.extraX4.SetActive(false);
        this.extraX5.SetActive(false);
        this.extraX6.SetActive(false);
        this.extraX7.SetActive(false);
        this.extraX8.SetActive(false);
        this.extraX9.SetActive(false);
        // Clears the shared pause and multiplier state that joga reads, so the next round does not
        // start in the spinner-stop branch.
        varcolorHot.pausa = false;
        varcolorHot.parou = false;
        varcolorHot.mult = 0;
        premioPiao = 0;
        this.compro1 = false;
        this.compro2 = false;
        this.compro3 = false;
        this.compro4 = false;
        this.compro5 = false;
        this.compro6 = false;
        this.compro7 = false;
        this.compro8 = false;
        this.compro9 = false;
        extra.SetActive(false);
        // Releases the lock that joga set when the bet was taken; abre_fecha works again from
        // here.
        apostaTravada = false;
    }
    /// <summary>
    /// Swaps the cards (N key or swap button). It is ignored until the first card set exists and
    /// while a round is being paid. resetActivity is called first, so even an ignored press counts
    /// as activity.
    /// </summary>
    void numera()
    {
        server.resetActivity();
        if (!this.cartelasProntas)
        {
            return;
        }
        if (!pagando){
        StartCoroutine(sortearCartelas());
        }
    }
    
    /// <summary>
    /// Shuffles the 1 to 90 pool and splits its first 60 entries into four cards of 15: entries
    /// 0–14, 15–29, 30–44 and 45–59. Because the pool holds each number once, no number appears on
    /// two cards. Each card is sorted ascending for display, marks are cleared, and the four lists
    /// go to raffleManager. cartelasProntas is set only at the end, so play, bet and swap input is
    /// ignored until the first set is ready.
    /// </summary>
    IEnumerator sortearCartelas()
    {
        
        int[] array = new int[90];
        nums1 = new int[15];
        nums2 = new int[15];
        nums3 = new int[15];
        nums4 = new int[15];
        shuffle(numeros);
        
        yield return new WaitForSeconds(0.05f);
        for (int n = 0; n < 90; n++)
        {
            array[n] = numeros[n];
        }
        for (int j = 0; j < 15; j++)
        {
            this.nums1[j] = array[j];
            nums2[j] = array[j + 15];
            nums3[j] = array[j + 30];
            nums4[j] = array[j + 45];   
            // Fills bolas with the same 60 numbers, then shuffles them; sorteio replaces bolas
            // with raffleManager's draw before any ball is shown.
            bolas[j] = array[j];
            bolas[j + 15] = array[j + 15];
            bolas[j + 30] = array[j + 30];
            bolas[j + 45] = array[j + 45];
        }
        shuffle(bolas);
        // Sorting happens after the copy into bolas; for example, a card dealt as 42, 7, 19… is
        // shown as 7, 19, 42….
        this.nums1 = (from a in this.nums1 orderby (a) select a).ToArray<int>();
        nums2 = (from a in nums2 orderby a select a).ToArray<int>();
        nums3 = (from a in nums3 orderby a select a).ToArray<int>();
        nums4 = (from a in nums4 orderby a select a).ToArray<int>();
        for (int i = 0; i < 15; i++)
        {
            // Card slot i gets the i-th smallest number of that card.
            this.Cartela1.setNum(i, this.nums1[i]);
            this.Cartela2.setNum(i, this.nums2[i]);
            this.Cartela3.setNum(i, this.nums3[i]);
            this.Cartela4.setNum(i, this.nums4[i]);
        }
        Cartela1.reset();
        Cartela2.reset();
        Cartela3.reset();
        Cartela4.reset();
        cards.Clear();
        cards.Add(toList(this.nums1));
        cards.Add(toList(this.nums2));
        cards.Add(toList(this.nums3));
        cards.Add(toList(this.nums4));
        // The raffle manager receives the four lists in card order 1 to 4; StartRaffle later draws
        // against these cards.
        raffleManager.SetCards(cards);
        cartelasProntas = true;
    }

    /// <summary>
    /// Copies the array element by element into a new list, keeping the order.
    /// </summary>
    private List<int> toList(int[] cards)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < cards.Length; i++)
        {
            list.Add(cards[i]);
        }
        return list;
    }

    /// <summary>
    /// Plays the main draw of a round started by joga. It gets the ball order from
    /// raffleManager.StartRaffle, starts the log, draws 30 balls that can win the accumulated
    /// prize, then 3 more that cannot, and hands over to checkExtra. The prize is then set from the
    /// card wins and Play and Turbo are unlocked. rodando is cleared at the end, and waitPayment
    /// waits for that.
    /// </summary>
    IEnumerator sorteio()
    {
        // One entry per card, 1 if the card is active, passed to the log.
        int[] array = new int[4];
        if (this.cart1a)
        {
            array[0] = 1;
        }
        if (this.cart2a)
        {
            array[1] = 1;
        }
        if (this.cart3a)
        {
            array[2] = 1;
        }
        if (this.cart4a)
        {
            array[3] = 1;
        }
        UnityEngine.Debug.Log("[destrava] bingo: sorteio iniciado, destrava lido = " + (dbase != null ? dbase.GetDestrava().ToString() : "dbase NULO"));
        // An administrator request (destrava 6) is handled only if no bingo is already forced. It
        // forces one only when the current bet qualifies for the accumulated prize; otherwise it
        // is left pending for a later round.
        if (dbase != null && dbase.GetDestrava() == 6 && !raffleManager.BingoForcado)
        {
            // soluçăo de hoje: aposta de hoje dá acesso ao acumulado
            bool temAcesso = raffleManager.AccumulatedActive;

            if (temAcesso)
            {
                UnityEngine.Debug.Log("[destrava] acumulado 6 (bingo) solto pelo administrador — proxima cartela sai premiada");
                raffleManager.ForcarBingo();
            }
            else
            {
                UnityEngine.Debug.Log("[destrava] acumulado 6 pedido, mas a aposta atual nao da direito ao acumulado — pedido CONTINUA armado");
            }
        }

        // The draw comes from raffleManager with the total bet and the active card count; this
        // array replaces the preview filled in sortearCartelas.
        bolas = raffleManager.StartRaffle(valorAposta, cartelas).ToArray();
        // From here until finishRound, fastPay or reset sends the log, logPending marks exactly
        // one log as owed.
        logSent = false;
        LogJogada.instance.initBingo(credito, valorAposta, array, bolas, nums1, nums2, nums3, nums4, modoAuto, "HotBingo");
        logPending = true;
        // The accumulated prize can only be won with all four cards active and a per-card bet of
        // at least 3. For example, 4 cards at bet 3 gives true; 3 cards at bet 20 gives false.
        bool acu = cartelas == 4 && aposta > 2;
        Cartela1.isAcumulado = acu;
        Cartela2.isAcumulado = acu;
        Cartela3.isAcumulado = acu;
        Cartela4.isAcumulado = acu;
        // limpar marks the round as drawn, so a later Play press clears the table instead of
        // betting.
        limpar = true;
        boca.SetActive(true);
        globo.SetActive(false);
        bolao.SetActive(true);
        // pagando stays true until the round is settled; setAposta, updateAposta, numera,
        // abre_fecha and showMenu refuse to act meanwhile.
        this.pagando = true;
        // naometoque makes Play ignore presses during the draw, except to cancel an extra offer.
        naometoque = true;
        novarodada = false;
        txtInfo.text = "0";
        disableButtons();
        if (Lotto != null)
        {
            this.Lotto.IncSeq();
        }
        // drawBall increments sorteadas before its first yield, and StartCoroutine runs it up to
        // that yield, so the loop condition sees the new count right away.
        while (this.sorteadas < 30)
        {
            
            // Shows the 1-based number of the ball about to be drawn.
            this.txtBola.text = (1 + this.sorteadas).ToString();
            // Holds the draw for as long as the spinner pause is set, checking twice a second.
            if (varcolorHot.pausa)
            {
                do
                {
                    yield return new WaitForSeconds(0.5f);
                } while (varcolorHot.pausa);
                
            }
            
            StartCoroutine(this.drawBall());
            // Pacing per ball: 0.15 s normally; in turbo, 0.09 s on mobile and 0.04 s elsewhere.
            if (!this.turbo)
            {
                yield return new WaitForSeconds(0.15f);
            }
            else if (Application.isMobilePlatform)
            {
                yield return new WaitForSeconds(0.09f);
            }
            else
            {
                yield return new WaitForSeconds(0.04f);
            }
        }
        // After ball 30 the cards stop counting toward the accumulated prize.
        this.Cartela1.isAcumulado = false;
        this.Cartela2.isAcumulado = false;
        this.Cartela3.isAcumulado = false;
        this.Cartela4.isAcumulado = false;
        // Draws balls 31 to 33 at a fixed pace, with no pause check. The label shows the count
        // after the draw; for example, index 30 shows "31".
        while (this.sorteadas < 33)
        {
            StartCoroutine(this.drawBall());
            this.txtBola.text = this.sorteadas.ToString();
            if (!this.turbo)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                yield return new WaitForSeconds(0.04f);
            }
        }
        yield return new WaitForSeconds(1f);
        boca.SetActive(false);

        this.txtBola.text = string.Empty;
        globo.SetActive(true);
        bolao.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        // Offers extras or, if no card qualifies, starts finishRound from inside checkExtra.
        StartCoroutine(this.checkExtra());
        yield return new WaitForSeconds(1f);
        this.naometoque = false;
        this.novarodada = true;
        // The prize is the sum of each card's win at the current per-card bet, and SetPremio
        // writes it to PlayerPrefs at once.
        this.SetPremio(Cartela1.Ganho(this.aposta) + Cartela2.Ganho(this.aposta) + Cartela3.Ganho(this.aposta) + Cartela4.Ganho(this.aposta));
        this.txtInfo.text = this.premio.ToString();
        btnJoga.GetComponent<Button>().interactable = true;
        btnTurbo.GetComponent<Button>().interactable = true;
        this.rodando = false;
        yield break;
    }
    /// <summary>
    /// Decides whether to offer another extra ball: an offer opens when any card reports temExtra
    /// and fewer than nine extras were bought. An open offer switches Turbo and Play to Extra and
    /// Cancel, unlocks them and shows the price half a second later. With no offer, the labels and
    /// frame return to normal, and finishRound starts once the 33 main balls are out. This is the
    /// only place where a round without pending extras settles itself.
    /// </summary>
    IEnumerator checkExtra()
    {
        this.TemExtra = false;
        if ((this.Cartela1.temExtra() && this.extracnt < 9) || (this.Cartela2.temExtra() && this.extracnt < 9) || (this.Cartela3.temExtra() && this.extracnt < 9) || (this.Cartela4.temExtra() && this.extracnt < 9))
        {
            if (this.extracnt <= 9)
            {
                if (!this.invocou)
                {
                    // invocou limits the beep and the repeating invoke to once per offer sequence;
                    // the no-offer path and reset clear it.
                    this.invocou = true;
                    InvokeRepeating("extraInf", 1f, 1f);
                    this.beep.Play();
                }
                this.TemExtra = true;
                this.pnExtra.SetActive(this.TemExtra);
                disableButtons();
                txtTurbo.text = Idioma.Get("Extra");
                txtJoga.text = Idioma.Get("Cancel");
                btnJoga.GetComponent<Button>().interactable = true;
                btnTurbo.GetComponent<Button>().interactable = true;
                // The price is computed after this wait from the cards' current state, so it
                // reflects the ball just drawn.
                yield return new WaitForSeconds(0.5f);
                this.txte_price.text = this.extraPrice().ToString();
                this.frameExtra.SetActive(true);
            }
            else
            {
                this.TemExtra = false;
                this.pnExtra.SetActive(this.TemExtra);
                CancelInvoke("extraInf");
                this.invocou = false;
                this.txtTurbo.text = Idioma.Get("Turbo");
                this.txtJoga.text = Idioma.Get("Play");
                this.txte_price.text = string.Empty;
                this.frameExtra.SetActive(false);
            }
        }
        else
        {
            this.TemExtra = false;
            this.pnExtra.SetActive(this.TemExtra);
            CancelInvoke("extraInf");
            this.invocou = false;
            this.txtTurbo.text = Idioma.Get("Turbo");
            this.txtJoga.text = Idioma.Get("Play");
            this.txte_price.text = string.Empty;
            this.frameExtra.SetActive(false);
        }
        // Only before the first purchase does the extra area follow the offer; after a purchase it
        // stays shown.
        if (this.extracnt == 0)
        {
            this.extra.SetActive(this.TemExtra);
            this.frameExtra.SetActive(this.TemExtra);
        }
        // A round that had extras settles here when the last drawExtra's check finds no further
        // offer, or through joga when the player cancels.
        if ((!this.TemExtra) && (this.sorteadas >= 33))
        {
            StartCoroutine(finishRound());
        }
        yield break;
    }

    void extraInf()
    {
        // Método vazio - não faz nada
    }
    
    /// <summary>
    /// Settles a round. The prize is recomputed, the log is sent if still owed, and the result is
    /// reported to raffleManager; a forced bingo is cleared after this one round. If any card paid
    /// the accumulated prize, the stored value returns to its starting amount and database values
    /// are reloaded. A positive prize is saved with the credits first and then counted up on
    /// screen. Buttons are unlocked and pagando is cleared on both paths.
    /// </summary>
    IEnumerator finishRound()
    {
        this.SetPremio(this.Cartela1.Ganho(this.aposta) + this.Cartela2.Ganho(this.aposta) + this.Cartela3.Ganho(this.aposta) + this.Cartela4.Ganho(this.aposta));
        double num = this.acumMin / 100.0;
        if (logPending){
        FechamentoRodada.Protegido("sendBingoLog", delegate(){LogJogada.instance.sendBingoLog(this.Cartela1.Ganho(this.aposta), this.Cartela2.Ganho(this.aposta), this.Cartela3.Ganho(this.aposta), this.Cartela4.Ganho(this.aposta), this.premio, num, this.credito + this.premio);});
        this.logSent = true; this.logPending = false;
        }

        raffleManager.FinishGame(premio);
        if (raffleManager.BingoForcado)
        {
            raffleManager.PararDeForcarBingo();
            TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
        }

        if (premio > 0)
        {
            // The accumulated prize is reset in the database and reloaded before payout;
            // GetDbValues also reloads credito, which the payout below builds on.
            if (Cartela1.pagouAcumulado || Cartela2.pagouAcumulado || Cartela3.pagouAcumulado || Cartela4.pagouAcumulado)
            {
                FechamentoRodada.Protegido("ResetAcumBingo", delegate () { this.dbase.ResetAcumBingo(); });
                acumMin = dbase.acum6ini;
                FechamentoRodada.Protegido("GetDbValues", delegate () { this.GetDbValues(); });
            }
            txtInfo.text = premio.ToString();
            // A single 2-second pause before the count-up starts.
            int x = 0;
            while(x < 1) {
                yield return new WaitForSeconds(2f);
                x++;
            }
            int vezes = 0;
            int total = this.premio;
            // aux is the smallest step size, a thirtieth of the prize. Example: 900 gives aux 30;
            // the tier step of 11 is raised to 30, so 30 steps. A prize of 50 gives aux 1 and step
            // 1, so 50 steps; small prizes count one by one.
            int aux = (total / 30);
            if (aux < 1)
            {
                aux = 1;
            }
            // The whole prize is recorded as paid, the credits including it are saved and the saved
            // pending prize is cleared before the count-up starts. An interruption mid-animation
            // then neither pays it twice nor loses it.
            FechamentoRodada.Protegido("IncreasePremiado", delegate () { this.dbase.IncreasePremiado(this.premio * variaveis.CurrentGameCoin); });
            // credito here does not yet include the prize, so credito + premio is the balance
            // after payment.
            this.dbase.SetCredito(this.credito + this.premio, variaveis.CurrentGameCoin);
            clearPremio();
            // Each step takes the tier size (1001 above 10000, 101 above 1000, 11 above 100,
            // otherwise 1), at least aux and at most what remains, every 0.03 s.
            while (total > 0)
            {

                int more = 0;
                if (total > 10000)
                {
                    more = 1001;
                }
                else if (total > 1000)
                {
                    more = 101;
                }
                else if (total > 100)
                {
                    more = 11;
                }
                else
                {
                    more = 1;
                }

                if (more < aux)
                {
                    more = aux;
                }
                if (more > total)
                {
                    more = total;
                }
                total -= more;
                vezes += more;
                // credito grows here for display only; the value read back from the database after
                // the loop replaces it.
                this.credito += more;
                yield return new WaitForSeconds(0.03f);
                // Shows the amount left to pay and the amount paid so far, tab-separated.
                txtInfo.text = total.ToString()+"\t PAGO: "+vezes.ToString() ;
                txtCredito.text = credito.ToString();
                
            }
            // The prize was saved with the credits before the count-up, and any credit or cash-out
            // during it went to the database, so the balance is read back from it.
            this.credito = this.dbase.GetCredito() / variaveis.CurrentGameCoin;
            txtInfo.text = vezes.ToString();
            yield return new WaitForSeconds(1f);
            enableButtons();
            this.pagando = false;
            this.txtTurbo.text = Idioma.Get("Turbo");
            this.txtJoga.text = Idioma.Get("Play");
            this.txte_price.text = string.Empty;
            this.frameExtra.SetActive(false);
        }
        else
        {
            // With no prize, auto mode waits one second before unlocking; manual play unlocks at
            // once.
            if (modoAuto){
            yield return new WaitForSeconds(1f);
            }
            enableButtons();
            this.pagando = false;
            this.txtTurbo.text = Idioma.Get("Turbo");
            this.txtJoga.text = Idioma.Get("Play");
            this.txte_price.text = string.Empty;
            this.frameExtra.SetActive(false);
        }
        txtInfo.text = "0";
        // When LockCheck has a payment pending, its state is refreshed after every settlement.
        if (LockCheck.instance != null && LockCheck.instance.sPgt)
        {
            LockCheck.instance.updatePGS();
        }
    }

    /// <summary>
    /// Settles the prize at once with no animation; waitPayment calls it when a payment request
    /// finds a prize still recorded. It sends the log if still owed and resets the accumulated
    /// prize if a card paid it. It then adds the prize to credito, stores that balance, records the
    /// amount paid and clears the saved prize.
    /// </summary>
    void fastPay()
    {
        double num = this.acumMin / 100.0;
        if (logPending){
        FechamentoRodada.Protegido("sendBingoLog", delegate(){LogJogada.instance.sendBingoLog(this.Cartela1.Ganho(this.aposta), this.Cartela2.Ganho(this.aposta), this.Cartela3.Ganho(this.aposta), this.Cartela4.Ganho(this.aposta), this.premio, num, this.credito + this.premio);});
        this.logSent = true; this.logPending = false;
        }

        if (premio > 0)
        {
            if (Cartela1.pagouAcumulado || Cartela2.pagouAcumulado || Cartela3.pagouAcumulado || Cartela4.pagouAcumulado)
            {
                FechamentoRodada.Protegido("ResetAcumBingo", delegate () { this.dbase.ResetAcumBingo(); });
                acumMin = dbase.acum6ini;
                FechamentoRodada.Protegido("GetDbValues", delegate () { this.GetDbValues(); });
            }
            this.credito += this.premio;
            this.dbase.SetCredito(this.credito, variaveis.CurrentGameCoin);
            FechamentoRodada.Protegido("IncreasePremiado", delegate () { this.dbase.IncreasePremiado(this.premio * variaveis.CurrentGameCoin); });
            clearPremio();
            this.pagando = false;
            // No null check here: fastPay runs only from waitPayment, which is started only when
            // LockCheck.instance exists.
            LockCheck.instance.updatePGS();
        }
    }

 /// <summary>
 /// Update starts this every frame, but while a poll is running later starts return at once, so
 /// only one checkServer runs at a time. The flag is cleared in finally once that poll ends, which
 /// lets the next frame begin a new one; polls therefore repeat about every half second.
 /// </summary>
 public IEnumerator onServer(){
        
     if(checkingServer){
     yield break;
     }
     checkingServer = true;
     try{
     yield return StartCoroutine(checkServer());
     }finally{
     checkingServer = false;
     }
 }

 /// <summary>
 /// One server poll. After 0.1 s, a payment pending in LockCheck starts waitPayment, unless one is
 /// already running. After another 0.4 s it reads the server value. A positive value is remote
 /// credit. A value of -7 is handled as a cash-out request from the site, and any other value is
 /// ignored.
 /// </summary>
 IEnumerator checkServer(){
     yield return new WaitForSeconds(0.1f);
     if (LockCheck.instance != null)
     {
         if (LockCheck.instance.sPgt && payRoutine == null)
         {
            payRoutine = StartCoroutine(waitPayment());

         }
     }
     
     yield return new WaitForSeconds(0.4f);
        int num = (int)this.server.getValor();
        if (num > 0)
        {
            // Worked numbers: getValor 5 with GetCentavosBingo 100 gives 500 for the database;
            // with CurrentGameCoin 10, credito rises by 50. Remainders below one game coin are
            // dropped from credito but kept in the database.
            num *= this.dbase.GetCentavosBingo();
            this.credito += num / variaveis.CurrentGameCoin;
            this.dbase.InsertCreditsFromExternal(num, 2);
            this.server.resetValor();
        }else 
        {
    if (num == -7)
    {
        GlobalDatabase.MarcaOrigemSaida("site");
        helpScr.SetActive(false);

        // When idle with no payment pending in LockCheck, the site's request opens the payment
        // screen; RetirarPagamento does nothing when there are no credits. When LockCheck has a
        // payment pending, the machine cashes out right away.
        if (!modoAuto && premio <= 0 && !pagando && !LockCheck.instance.sPgt)
        {
            this.server.resetValor();
            RetirarPagamento(); // Abre a tela de pagamento
        }
        else if (!modoAuto && premio <= 0 && !pagando && LockCheck.instance.sPgt)
        {
            this.server.resetValor();
   
            // Finaliza o pagamento no site
            this.dbase.CashOut();
            this.credito = 0;
            this.GetDbValues();
            cliques = 0;
            sPgt = false;
            pgtScreen.SetActive(sPgt);
            this.enableButtons();
            this.btnTurbo.GetComponent<Button>().interactable = true;
        }
       else if (LockCheck.instance != null)
        {
            if (LockCheck.instance.sPgt && payRoutine == null)
            {
                 payRoutine = StartCoroutine(waitPayment());
    
            }
        }
        }
        }
}

    /// <summary>
    /// Brings the machine to a point where a payment LockCheck requested can settle. It waits for
    /// the main draw to end, stops auto play, closes an open extra offer through a full finishRound
    /// and pays any prize still recorded with fastPay. It then unlocks, resets the table and clears
    /// payRoutine so a later request can start it again.
    /// </summary>
    IEnumerator waitPayment()
    {
        while (this.rodando)
        {
            // rodando is cleared at the end of sorteio; checking once per frame keeps this from
            // cutting into the draw.
            yield return new WaitForEndOfFrame();
        }
        if (this.modoAuto)
        {
            this.modoAuto = false;
            this.pnAuto.SetActive(this.modoAuto);
            this.btnAuto.GetComponent<Button>().interactable = false;
            // Stops the repeating auto trigger so no new round starts while the payment settles.
            CancelInvoke("jogaAuto");
            CancelInvoke("atraso");
            
            this.txtAuto.text = Idioma.Get("PlayAuto");
            yield return new WaitForSeconds(0.5f);
        }

        if(this.TemExtra)
        {
            this.TemExtra = false;
            this.pnExtra.SetActive(this.TemExtra);
            this.txtAposta.text = Idioma.Get("Bet");
            this.txtTurbo.text = Idioma.Get("Turbo");
            this.txtTurbo.text = Idioma.Get("Turbo");
            this.txtJoga.text = Idioma.Get("Play");
            CancelInvoke("extraInf");
            // Waits for finishRound's whole payout, which clears premio when there was a prize.
            yield return StartCoroutine(finishRound());
            yield return new WaitForSeconds(0.5f);
        }
        // A prize still recorded at this point is paid at once with fastPay.
        if (premio > 0)
        {
            fastPay();
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(0.5f);
        enableButtons();
        // reset also sends a log still owed and destroys the round's balls.
        reset();
        payRoutine = null;
        yield break;
    }

    /// <summary>
    /// Removes both handlers so LockCheck and PixManager do not call into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        if (LockCheck.instance != null) LockCheck.instance.onPay -= new LockCheck.OnPay(payDone);
        if (PixManager.instance!=null) PixManager.instance.onPix -= new PixManager.OnPix(pixDone);
    }

    /// <summary>
    /// After LockCheck reports a completed payment, the local balance is dropped and reloaded from
    /// the database.
    /// </summary>
    void payDone()
    {
         credito = 0;
        this.GetDbValues();
    }

    /// <summary>
    /// Sets up the screen, then draws the first cards. The payDone handler is removed before being
    /// added so it is attached once. The payment screen is found by name and hidden, and the raffle
    /// manager is created and shared with piao. The bet starts at 1 per card with all four cards
    /// active, and the accumulated flag stays off until updateAposta runs.
    /// </summary>
    IEnumerator Start()
    {
        if(LockCheck.instance!=null)LockCheck.instance.onPay -= new LockCheck.OnPay(payDone);

        LockCheck.instance.onPay += new LockCheck.OnPay(payDone);

        // GameObject.Find only finds active objects, so "pagamento" must be active in the scene at
        // start; it is hidden right after.
        this.pgtScreen = GameObject.Find("pagamento");
        this.pgtScreen.SetActive(false);
        this.server = GetComponent<ServerGame>();
        // AccumulatedActive starts false; Start sets the bet without calling updateAposta, so the
        // accumulated prize stays off until the bet or the cards change.
        this.raffleManager = new HotBingoRaffleManager();
        this.raffleManager.AccumulatedActive = false;
        this.piao.raffleManager = (HotBingoRaffleManager)this.raffleManager;
        this.pais = PlayerPrefs.GetString("Country", string.Empty);
        if (this.txtID != null)
        {
            this.txtID.text = "ID: " + this.server.dispositivo;
        }
        // Countries not listed keep the default pt-BR culture set on the field.
        if (this.pais == "Brazil")
        {
            this.ci = CultureInfo.CreateSpecificCulture("pt-BR");
        }
        else if (this.pais == "Portugal")
        {
            this.ci = CultureInfo.CreateSpecificCulture("pt-PT");
        }
        else if (this.pais == "Spain")
        {
            this.ci = CultureInfo.CreateSpecificCulture("es-ES");
        }
        else if (this.pais == "France")
        {
            this.ci = CultureInfo.CreateSpecificCulture("fr-FR");
        }
        else if (this.pais == "England")
        {
            this.ci = CultureInfo.CreateSpecificCulture("en-GB");
        }
        else if (this.pais == "Germany")
        {
            this.ci = CultureInfo.CreateSpecificCulture("de-DE");
        }
        variaveis.path = Application.persistentDataPath + "/entrada.xml";
        variaveis.path2 = Application.persistentDataPath + "/saidas.xml";
        this.dbase = new Database("hallo");
        this.GetDbValues();
        this.lastClone = this.startPos.transform;
        this.boca.SetActive(false);
        this.txtBola.text = string.Empty;
        this.bolao.SetActive(false);
        // bolas has room for 60 balls, and numeros holds the pool 1 to 90 that sortearCartelas
        // shuffles.
        this.bolas = new int[60];
        this.numeros = new int[90];
        for (int i = 0; i < 90; i++)
        {
            this.numeros[i] = i + 1;
        }
        // Saves the markers' starting X positions so that reset can put them back after each
        // round.
        this.posF = this.fim.position.x;
        this.posF2 = this.fim2.position.x;
        this.posF3 = this.fim3.position.x;
        this.posF4 = this.fim4.position.x;
        this.extra.SetActive(false);
        this.txte_price.text = string.Empty;
        this.frameExtra.SetActive(false);
        this.setExtraMode(false);
        this.aposta = 1;
        this.cartelas = 4;
        // Starting total bet: 1 per card × 4 cards = 4 credits.
        this.valorAposta = this.aposta * this.cartelas;
        this.Cartela1.setAposta(this.aposta);
        this.Cartela2.setAposta(this.aposta);
        this.Cartela3.setAposta(this.aposta);
        this.Cartela4.setAposta(this.aposta);
        this.cart1a = true;
        this.cart2a = true;
        this.cart3a = true;
        this.cart4a = true;
        this.fundo1.SetActive(false);
        this.fundo2.SetActive(false);
        this.fundo3.SetActive(false);
        this.fundo4.SetActive(false);
        this.extraX1.SetActive(false);
        this.extraX2.SetActive(false);
        this.extraX3.SetActive(false);
        this.extraX4.SetActive(false);
        this.extraX5.SetActive(false);
        this.extraX6.SetActive(false);
        this.extraX7.SetActive(false);
        this.extraX8.SetActive(false);
        this.extraX9.SetActive(false);
        
        // Not awaited: cartelasProntas stays false until this coroutine finishes, so early input
        // is ignored.
        StartCoroutine(sortearCartelas());
        
        yield return new WaitForSeconds(0.1f);
        if (this.txtID != null)
        {
            this.txtID.text = "ID: " + this.server.dispositivo;
        }
                
        pixButton.SetActive(SystemConfig.Instance.pixEnabled);
        
        yield break;
    }

/// <summary>
/// Opens the Pix screen only when Pix is enabled and its UI exists; pixDone is removed and re-added
/// so it is attached once however often the button is pressed.
/// </summary>
public void goToPix(){
    if(SystemConfig.Instance.pixEnabled && PixManager.instance!=null && PixManager.instance.pixUI!=null){

    PixManager.instance.pixUI.SetActive(true);
    PixManager.instance.onPix -= new PixManager.OnPix(pixDone);
    PixManager.instance.onPix += new PixManager.OnPix(pixDone);
    }
}

    /// <summary>
    /// After a Pix payment, credit and the accumulated prize are reloaded from the database.
    /// </summary>
    void pixDone(){
        GetDbValues();
    }

    /// <summary>
    /// Cycles the per-card bet 1, 2, …, 20 and back to 1. Presses are ignored before the cards are
    /// ready, while a round is being paid and in auto mode.
    /// </summary>
    void setAposta()
    {
        server.resetActivity();

        if (!this.cartelasProntas)
        {
            return;
        }

        if (!(pagando || this.modoAuto))
        {

        if (this.aposta < 20)
        {
            this.aposta++;
        }
        else
        {
            this.aposta = 1;
        }
        updateAposta();
        }
    }

    /// <summary>
    /// Applies the per-card bet to all four cards and recomputes valorAposta = aposta × cartelas.
    /// The prize table shows 1000×, 100×, 4× and 1× the per-card bet; for example, bet 3 shows
    /// 3000, 300, 12 and 3. The accumulated prize is turned on only with four cards and a bet above
    /// 2. That sets the label white, hides tampa and tells raffleManager. While a round is being
    /// paid the whole method does nothing.
    /// </summary>
    void updateAposta()
    {
        if (!(pagando))
        {
        this.Cartela1.setAposta(this.aposta);
        this.Cartela2.setAposta(this.aposta);
        this.Cartela3.setAposta(this.aposta);
        this.Cartela4.setAposta(this.aposta);
        this.valorAposta = this.aposta * this.cartelas;
        this.txtAposta.text = this.valorAposta.ToString();
        int num = 1000 * this.aposta;
        int num2 = 100 * this.aposta;
        int num3 = 4 * this.aposta;
        int num4 = 1 * this.aposta;
        this.txtBingo.text = num.ToString();
        this.txtDupla.text = num2.ToString();
        this.txtLinha.text = num3.ToString();
        this.txtCanto.text = num4.ToString();
        bool flag;
        if (this.cartelas == 4 && this.aposta > 2)
        {
            flag = true;
            this.txtAcumulado.color = Color.white;
        }
        else
        {
            flag = false;
            this.txtAcumulado.color = Color.red;
        }
        // The cover over the accumulated display is shown whenever the current bet does not
        // qualify.
        this.tampa.SetActive(!flag);
            raffleManager.AccumulatedActive = flag;
        // Marks are cleared before the new eligibility is set on the cards.
        this.Cartela1.reset();
        this.Cartela2.reset();
        this.Cartela3.reset();
        this.Cartela4.reset();
        this.Cartela1.isAcumulado = flag;
        Cartela2.isAcumulado = flag;
        Cartela3.isAcumulado = flag;
        Cartela4.isAcumulado = flag;
        }
    }

    /// <summary>
    /// Handles the Play button, whose action depends on round state. It does nothing before the
    /// cards are ready or while the payment screen is open. With the spinner paused, a press stops
    /// it. Otherwise it starts a round when the table is clear, clears a finished round, or cancels
    /// an open extra offer. Every press resets the cash-out tap count.
    /// </summary>
    public void joga()
    {
        server.resetActivity();
        if ((!cartelasProntas)||sPgt)
        {
            return;
        }
        cliques = 0;
        if (!varcolorHot.pausa)
        {
            if (!this.limpar && !this.pagando)
            {
                // With too little credit nothing happens. Otherwise the bet is taken and stored
                // before the draw. Example: credito 10 and valorAposta 4 leave 6, and the wagered
                // total grows by 4 × CurrentGameCoin.
                if (valorAposta <= this.credito)
                {
                    this.rodando = true;
                    apostaTravada = true;
                    this.credito -= valorAposta;
                    this.dbase.IncreaseApostado(valorAposta * variaveis.CurrentGameCoin);
                    this.dbase.SetCredito(this.credito, variaveis.CurrentGameCoin);
                    // The bet's share goes to the accumulated prize before the draw starts.
                    SetAcumulado(valorAposta);
                    StartCoroutine(sorteio());
                }
            }
            else if (!this.naometoque && !this.pagando)
            {
                reset();
            }
            else if (this.TemExtra)
            {
                TemExtra = false;
                pnExtra.SetActive(TemExtra);
                numerosUm();
                CancelInvoke("extraInf");
                StartCoroutine(finishRound());
            }
        }else{
        // Stopping the spinner records its prize as total bet × multiplier; for example, bet 8 ×
        // mult 5 gives 40.
        varcolorHot.pararpiao = true;
        premioPiao = valorAposta * varcolorHot.mult;
        }
    }
    /// <summary>
    /// Maps keys to actions once per frame. R is handled before everything else unless Pix is open,
    /// so a second R on the payment screen completes the cash-out. While Pix or the payment screen
    /// is open, nothing else is read. With keyboard credits on, number keys add credits according
    /// to the interface mode. Then come admin access, help, the N+Y menu combination and the game
    /// keys, all skipped while help is shown.
    /// </summary>
    void readKeys()
    {
        if (Input.GetKeyDown(KeyCode.R) && !PixManager.PixAberto)
        {
            RetirarPagamento();
            return;
        }
        
        if (PixManager.PixAberto || sPgt)
            return;
        
        
        // Credit keys. Mode 0: P adds 100 and key 4 opens admin. Mode 1: keys 1–7 add 100, 200,
        // 500, 1000, 2000, 5000, 10000. Mode 2: keys 1–7 add 100, 500, 1000, 2000, 5000, 10000,
        // 20000. X adds 50 in any mode.
        if (dbase.GetCreditosPorTeclado())
        {
            if (Input.GetKeyDown(KeyCode.P) && SystemConfig.Instance.InterfaceMode == 0)
            {
                keyCredit = 0;
                poeCredito(100);
                
            }
            if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    keyCredit = 0;
                    poeCredito(100);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    keyCredit = 0;
                    poeCredito(100);
                }
            }
            
            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    keyCredit = 0;
                    poeCredito(200);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    keyCredit = 0;
                    poeCredito(500);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    keyCredit = 0;
                    poeCredito(500);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    keyCredit = 0;
                    poeCredito(1000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
            {
                if (SystemConfig.Instance.InterfaceMode == 0)
                {
                    if (!sPgt)
                    {
                        AdmScreen.Instance.showAdm();
                    }
                }
                else if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    keyCredit = 0;
                    poeCredito(1000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    keyCredit = 0;
                    poeCredito(2000);
                }
                
                
            }
            
            if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    keyCredit = 0;
                    poeCredito(2000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    keyCredit = 0;
                    poeCredito(5000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    keyCredit = 0;
                    poeCredito(5000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    keyCredit = 0;
                    poeCredito(10000);
                }
            }
            if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
            {
                if (SystemConfig.Instance.InterfaceMode == 1)
                {
                    keyCredit = 0;
                    poeCredito(10000);
                }
                else if (SystemConfig.Instance.InterfaceMode == 2)
                {
                    keyCredit = 0;
                    poeCredito(20000);
                }
            }
            if (Input.GetKeyDown(KeyCode.X))
            {
                poeCredito(50);
            }
            
        }
        
        // Covers interface mode 0 with keyboard credits off; with them on, the block above already
        // opens admin on key 4, so it never opens twice.
        if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (!sPgt && SystemConfig.Instance.InterfaceMode == 0 && !dbase.GetCreditosPorTeclado())
            {
                AdmScreen.Instance.showAdm();
            }
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            if (SystemConfig.Instance.InterfaceMode == 1)
            {
                if (!sPgt)
                {
                    AdmScreen.Instance.showAdm();
                }
            }
            else if (SystemConfig.Instance.InterfaceMode == 2)
            {
                if (!sPgt)
                {
                    AdmScreen.Instance.showAdm();
                }
            }
        }
        // Help can only be toggled when idle: no payment screen, no auto play, nothing being paid
        // and no draw running.
        if (Input.GetKeyDown(KeyCode.T))
        {
            if (!sPgt&&!modoAuto&&!pagando&&!(rodando))
            {
                helpScr.SetActive(!helpScr.activeInHierarchy);
            }
        }
        if (helpScr.activeInHierarchy)
        {
            return;
        }
        // Key releases are processed before presses, so N and Y held together, in either order,
        // open the menu.
        if (Input.GetKeyUp(KeyCode.N))
        {
            keyNDown = false;
        }
        if (Input.GetKeyUp(KeyCode.Y))
        {
            keyYDown = false;
        }
        if (Input.GetKeyDown(KeyCode.N))
        {

            keyNDown = true;
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {

            keyYDown = true;
        }

        // The return skips the single-key actions, so the key that completes the combination does
        // not also toggle card 1 or swap cards.
        if(keyNDown&&keyYDown){

        showMenu();
        return;
        }
        if (Input.GetKeyDown(KeyCode.R))
        {

            if (!cobrando && !autoSet.activeInHierarchy)
            {
                RetirarPagamento();
            }
        }
        if (Input.GetKeyDown(KeyCode.F))
        {

            // F buys an extra or acts as Turbo. It works only while the Turbo/Extra button is
            // interactable, outside auto mode and with the auto dialog closed.
            if (this.btnTurbo.GetComponent<Button>().interactable && !autoSet.activeInHierarchy && !modoAuto)
            {
                Extra();
            }
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            if (this.btnAuto.GetComponent<Button>().interactable)
            {
                if (!autoSet.activeInHierarchy)
                {
                    btAuto();
                }
                else
                {
                    autoSet.GetComponent<AutoSet>().btConfirma();
                }


            }
        }
        if (Input.GetKeyDown(KeyCode.G))
        {

            if (this.btnAposta.GetComponent<Button>().interactable)
            {
                if (!autoSet.activeInHierarchy)
                {
                    setAposta();
                }
                else
                {
                    autoSet.GetComponent<AutoSet>().setCompra();
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.B))
        {

            if (this.btnJoga.GetComponent<Button>().interactable)
            {
                if (!autoSet.activeInHierarchy)
                {
                    joga();
                }
                else
                {
                    autoSet.GetComponent<AutoSet>().btCancela();
                }
            }
        }
        // Y, J, H and M toggle cards 1 to 4; J on the payment screen cancels the payment instead,
        // inside abre_fecha.
        if (Input.GetKeyDown(KeyCode.Y))
        {
            if (!autoSet.activeInHierarchy)
            {
                this.abre_fecha(0);
            }
        }
        if (Input.GetKeyDown(KeyCode.J))
        {
            if (!autoSet.activeInHierarchy)
            {
                this.abre_fecha(1);
            }
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            if (!autoSet.activeInHierarchy)
            {
                this.abre_fecha(2);
            }
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            if (!autoSet.activeInHierarchy)
            {
                this.abre_fecha(3);
            }
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            if (this.btnTroca.GetComponent<Button>().interactable && !autoSet.activeInHierarchy)
            {
                this.numera();
            }
        }
    }
    /// <summary>
    /// Groups bursts of credit input. Each amount is added to eFix and the countdown restarts at
    /// 33; only a call made while idle starts the countdown coroutine. Example: 100 and then 200
    /// pressed within the window are stored as a single entry of 300.
    /// </summary>
    public void poeCredito(int add){
        server.resetActivity();
        eFix+=add;
      if(waiter<=0){
      waiter = 33;
      StartCoroutine(preFix());
      }else{
      waiter = 33;}
    }

    /// <summary>
    /// Each pass waits at least one frame, decrements waiter and starts a new pass. When it reaches
    /// zero, the pending amount is committed and the countdown returns to idle (0).
    /// </summary>
    public IEnumerator preFix(){
      if(waiter<1){
        if(eFix>0){
           FixEntrada();
        }
        waiter = 0;
        
     }else{
     yield return new WaitForSeconds(0.001f);
     waiter--;
     callPrefix();
     }
    }

    public void callPrefix()
    {
        StartCoroutine(preFix());
    }
 

    /// <summary>
    /// Commits the grouped credit. Inserting credit closes an open payment screen and clears a
    /// pending tap request. credito grows by eFix / CurrentGameCoin using integer division, while
    /// the database records the full amount as source 1. Example: 305 with coin 10 gives 30
    /// credits, with 305 stored.
    /// </summary>
    public void FixEntrada(){
         if(eFix > 0){
            if(sPgt){sPgt = false;
            pgtScreen.SetActive(sPgt);
            cliques = 0;
            saqueSolicitado = false;
            this.enableButtons();
            this.btnTurbo.GetComponent<Button>().interactable = true;}
            credito += (int)eFix / variaveis.CurrentGameCoin; 
            dbase.InsertCreditsFromExternal((int)eFix, 1);
            eFix = 0;
         }
    }
    /// <summary>
    /// Cash-out by tapping. Taps are ignored in auto mode, with a prize unpaid, while paying, while
    /// a report is in flight and once a cash-out was already requested. The third counted tap opens
    /// the payment screen.
    /// </summary>
    void pagamentoClick()
    {
        if(modoAuto || premio > 0 || pagando || cobrando || saqueSolicitado){
        return;
        }
        cliques++;
        if(cliques>=3){
         if (!sPgt){
         // Both flags are set before the call so repeated taps cannot open it twice; if the screen
         // did not open because there are no credits, they are released again.
         cobrando = true;saqueSolicitado = true;
            RetirarPagamento();
            if (!sPgt){ cobrando = false; saqueSolicitado = false; }
         }
        }
    }

    /// <summary>
    /// Closes the payment screen without paying and unlocks the buttons; abre_fecha(1) calls it
    /// while the screen is open.
    /// </summary>
    void cancelarPagamento()
    {
        cliques = 0;
        sPgt = false;
        pgtScreen.SetActive(sPgt);
        saqueSolicitado = false;
        this.enableButtons();
        this.btnTurbo.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Two-step cash-out. The first call, with credits, locks play, opens the screen showing
    /// credits, money and device, and reports tipo 0. A call while the screen is open cashes out if
    /// credits remain, sets the balance to zero, reloads it, closes the screen, unlocks play and
    /// reports tipo 1. With the screen closed and no credits it does nothing.
    /// </summary>
    public void RetirarPagamento()
    {
        
         server.resetActivity();
         if (!sPgt && GlobalDatabase.Instance.Credits > 0){
        disableButtons();
        btnTurbo.GetComponent<Button>().interactable = false;
        sPgt = true;
        pgtScreen.SetActive(sPgt);
        pgtCredito.text = Idioma.Get("Credits")+": " + credito.ToString();
        // Money shown = credits × CurrentGameCoin / 100 in the ci culture; for example, 50 credits
        // with coin 10 show 5.00.
        pgtDinheiro.text = ( (double)(this.credito*variaveis.CurrentGameCoin)/100f).ToString("C", ci);
        pgtDisp.text = Idioma.Get("Device")+": " + server.dispositivo;
        StartCoroutine(sendCobranca(0));
        
         }else if(sPgt){
             if(GlobalDatabase.Instance.Credits>0)
             dbase.CashOut();
             credito = 0;
             this.GetDbValues();
             cliques = 0;
             sPgt = false;
             pgtScreen.SetActive(sPgt);
             this.enableButtons();
             this.btnTurbo.GetComponent<Button>().interactable = true;
             saqueSolicitado=false;
             StartCoroutine(sendCobranca(1));
            
         }
    }

    /// <summary>
    /// Every frame a server poll is requested, which returns at once if one is already running, and
    /// the keys are read. The credit and bet labels are refreshed from the fields here, so methods
    /// that change them need not update the labels themselves.
    /// </summary>
    void Update()
    {
        StartCoroutine(onServer());
        readKeys();
        txtCredito.text = credito.ToString();
        txtAposta.text = valorAposta.ToString();
    }

    /// <summary>
    /// Price of the next extra ball: the sum of the four cards' valorExtra times the per-card bet,
    /// and never less than one bet. Example: 2 + 0 + 3 + 0 at bet 5 costs 25; all zero costs 5.
    /// </summary>
    int extraPrice()
    {
        int num = this.Cartela1.valorExtra();
        int num2 = this.Cartela2.valorExtra();
        int num3 = this.Cartela3.valorExtra();
        int num4 = this.Cartela4.valorExtra();
        int num5 = num + num2 + num3 + num4;
        num5 *= this.aposta;
        if (num5 <= 0)
        {
            num5 = this.aposta;
        }
        return num5;
    }
    /// <summary>
    /// Extra/Turbo button: does nothing before the cards are ready and resets the cash-out tap
    /// count before buying.
    /// </summary>
    public void Extra()
    {
        server.resetActivity();
        if (!this.cartelasProntas)
        {
            return;
        }
        cliques = 0;
        buyExtra();
    }


    /// <summary>
    /// During an offer, buys one extra if credito plus the unpaid prize covers the price; the price
    /// is taken from credito and stored with the wagered total before the ball is drawn.
    /// comprandoExtra blocks a second purchase until drawExtra finishes. With no offer open and
    /// nothing being paid, the button works as Turbo and starts a round through joga.
    /// </summary>
    void buyExtra()
    {
        int num = this.extraPrice();
        if (comprandoExtra)
        {
            return;
        }
        if (this.TemExtra)
        {
            if (this.credito + this.premio >= num)
            {
                this.comprandoExtra = true;
                this.credito -= num;
                this.dbase.IncreaseApostado(num * variaveis.CurrentGameCoin);
                this.dbase.SetCredito(this.credito, variaveis.CurrentGameCoin);
                SetAcumulado(num);
                StartCoroutine(drawExtra());
            }
            return;
        }
        if (!this.pagando)
        {
            this.turbo = true;
            this.joga();
        }
    }

    /// <summary>
    /// Marks extra slot a (0 to 8) as bought, so that numerosUm skips it when revealing; other
    /// values change nothing.
    /// </summary>
    void markExtraBought(int a)
    {
        switch (a)
        {
            case 0:
                this.compro1 = true;
                break;
            case 1:
                this.compro2 = true;
                break;
            case 2:
                this.compro3 = true;
                break;
            case 3:
                this.compro4 = true;
                break;
            case 4:
                this.compro5 = true;
                break;
            case 5:
                this.compro6 = true;
                break;
            case 6:
                this.compro7 = true;
                break;
            case 7:
                this.compro8 = true;
                break;
            case 8:
                this.compro9 = true;
                break;
        }
    }

    /// <summary>
    /// Draws one bought extra ball. sorteadas is advanced and the ball from
    /// raffleManager.RaffleExtra, given the price, is stored there. The slot is marked, the ball
    /// spawns from Extras[extracnt] and is scored on the active cards, and checkExtra runs for the
    /// next offer. The prize is then updated.
    /// </summary>
    IEnumerator drawExtra()
    {
        this.frameExtra.SetActive(false);
        this.txte_price.text = string.Empty;
        if (this.extracnt <= 9)
        {
            int num = extraPrice();
            sndExtra.Play();
            this.sorteadas++;
            this.bolas [this.sorteadas] = raffleManager.RaffleExtra(num);
            this.valor = this.bolas [this.sorteadas];
            // Marked with the count before it is incremented, so the first purchase fills slot 0.
            markExtraBought(this.extracnt);
            globo.SetActive(false);
            boca.SetActive(true);
            this.txtBola.text = "" +(this.sorteadas + 1);
            this.bolao.SetActive(true);
            this.bolaoAnim.SetInteger("state", this.valor);
            yield return new WaitForSeconds(0.5f);
            this.clone = Instantiate(Extras[this.extracnt], this.startPos.transform.position, this.startPos.transform.rotation);
            myPathHot script = this.clone.GetComponent<myPathHot>();
            script.cor = this.valor;
            script.girar = false;
            script.terminou = false;

            this.clone.tag = "clone";
            // The log records slot index, ball and price for each purchase.
            LogJogada.instance.addExtra(extracnt, bolas[sorteadas], num);
            this.extracnt++;
            this.extrasComprados++;
            setGame(this.clone);                

            if (this.cart1a)
            {
                this.Cartela1.check(this.valor);
            }
            if (this.cart2a)
            {
                this.Cartela2.check(this.valor);
            }
            if (this.cart3a)
            {
                this.Cartela3.check(this.valor);
            }
            if (this.cart4a)
            {
                this.Cartela4.check(this.valor);
            }
            globo.SetActive(true);
            boca.SetActive(false);
            this.bolao.SetActive(false);
            this.txtBola.text = string.Empty;
            // Not awaited; comprandoExtra stays set for another second below, so quick presses
            // cannot buy again while the next offer is being prepared.
            StartCoroutine(this.checkExtra());
            
        }
        else
        {
            this.TemExtra = false;
            this.pnExtra.SetActive(this.TemExtra);
        }
        this.SetPremio(this.Cartela1.Ganho(this.aposta) + this.Cartela2.Ganho(this.aposta) + this.Cartela3.Ganho(this.aposta) + this.Cartela4.Ganho(this.aposta));
        this.txtInfo.text = this.premio.ToString();
        yield return new WaitForSeconds(1f);
        this.comprandoExtra = false;
        yield break;
    }   

    /// <summary>
    /// Shows and scores ball bolas[sorteadas]. vez alternates the two sides: vez 0 uses bola1anim
    /// and the odd prefabs, vez 1 uses bola2anim, the even prefabs and esquerda. The prefab pair
    /// depends on the index: below 15, below 28, below 30, below 32, then bola9 on both sides; for
    /// example, index 29 uses bola5 or bola6. sorteadas is incremented before the first yield,
    /// which sorteio's loop relies on.
    /// </summary>
    IEnumerator drawBall()
    {
        this.valor = this.bolas[this.sorteadas];
        this.bolaoAnim.SetInteger("state", this.valor);

        if (this.vez == 0)
        {
            this.bola1anim.SetInteger("state", this.valor);
            this.vez = 1;
            if (sorteadas < 15)
            {
                this.clone = Instantiate(this.bola1, this.startPos.transform.position, this.startPos.transform.rotation);
            }
            else if (sorteadas < 28)
            {
                this.clone = Instantiate(this.bola3, this.startPos.transform.position, this.startPos.transform.rotation);
            }
            else if (sorteadas < 30)
            {
                this.clone = Instantiate(this.bola5, this.startPos.transform.position, this.startPos.transform.rotation);
            }
            else if (sorteadas < 32)
            {
                this.clone = Instantiate(this.bola7, this.startPos.transform.position, this.startPos.transform.rotation);
            }
            else
            {
                this.clone = Instantiate(this.bola9, this.startPos.transform.position, this.startPos.transform.rotation);
            }
            this.bolao.transform.SetAsLastSibling();
            // UI draw order follows sibling order: bolao is drawn last, on top, while the new ball
            // goes to index 1, near the back.
            this.clone.transform.SetSiblingIndex(1);
            this.setGame(this.clone);
            myPathHot script = this.clone.GetComponent<myPathHot>();
            script.cor = this.valor;
            script.setCor(this.valor);
            // Turbo speeds up the ball's movement; on this side the sound always plays.
            if (this.turbo)
            {
                script.speed = 40f;
            }
            script.terminou = false;
            sndBola.Play();
        }
        else
        {
            this.bola2anim.SetInteger("state", this.valor);
            this.vez = 0;
            if (sorteadas < 15)
            {
                this.clone = Instantiate(this.bola2, this.startPos.transform.position, this.startPos.transform.rotation);
            }
            else if (sorteadas < 28)
            {
                this.clone = Instantiate(this.bola4, this.startPos.transform.position, this.startPos.transform.rotation);
            }
            else if (sorteadas < 30)
            {
                this.clone = Instantiate(this.bola6, this.startPos.transform.position, this.startPos.transform.rotation);
            }
            else if (sorteadas < 32)
            {
                this.clone = Instantiate(this.bola8, this.startPos.transform.position, this.startPos.transform.rotation);
            }
            else
            {
                this.clone = Instantiate(this.bola9, this.startPos.transform.position, this.startPos.transform.rotation);
            }
            this.clone.transform.SetSiblingIndex(1);
            this.bolao.transform.SetAsLastSibling();
            this.setGame(this.clone);
            myPathHot script = this.clone.GetComponent<myPathHot>();
            script.esquerda = true;
            script.cor = this.valor;
            script.setCor(this.valor);
            if (this.turbo)
            {
                script.speed = 40f;
            }
            else
            {
                // On this side the sound plays only outside turbo.
                sndBola.Play();
            }
            script.terminou = false;
        }
        this.clone.tag = "clone";
        if (this.cart1a)
        {
            this.Cartela1.check(this.valor);
        }
        if (this.cart2a)
        {
            this.Cartela2.check(this.valor);
        }
        if (this.cart3a)
        {
            this.Cartela3.check(this.valor);
        }
        if (this.cart4a)
        {
            this.Cartela4.check(this.valor);
        }
        // Advanced after scoring, so the cards already hold this ball when the prize is recomputed
        // after the fixed-update wait.
        this.sorteadas++;
        yield return new WaitForFixedUpdate();
        this.SetPremio(this.Cartela1.Ganho(this.aposta) + this.Cartela2.Ganho(this.aposta) + this.Cartela3.Ganho(this.aposta) + this.Cartela4.Ganho(this.aposta));
        this.txtInfo.text = this.premio.ToString();
        yield break;
    }

    /// <summary>
    /// Fisher–Yates shuffle in place: each position i swaps with a random position from i to the
    /// end (Random.Range with int arguments excludes the upper bound), so every ordering can occur
    /// and the contents stay the same.
    /// </summary>
    void shuffle(int[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            int num = array [i];
            int num2 = UnityEngine.Random.Range(i, array.Length);
            array [i] = array [num2];
            array [num2] = num;
        }
    }

    /// <summary>
    /// Adds a bet's share to the accumulated prize: amount × max(1, CurrentGameCoin) / 100 ×
    /// acupor, capped at acum6max. Example: bet 4, coin 10, acupor 5 gives 40 / 100 × 5 = 2. The
    /// value is always stored in slot 5, shown, and given to the raffle manager and the cards.
    /// </summary>
    public void SetAcumulado(int aposta)
    {
        double num = (double)aposta * (double)Mathf.Max(1, variaveis.CurrentGameCoin);
        // Growth stops at the maximum; a value already at or above it is stored unchanged.
        if (this.acumMin < this.dbase.acum6max)
        {
            this.acumMin = Math.Min (this.acumMin + num / 100.0 * this.acupor, this.dbase.acum6max);
        }
        this.dbase.SetAcumulado(5, this.acumMin);
        this.txtAcumulado.text = this.valorFormatado((int)this.acumMin);
            raffleManager.AccumulatedReward = (int)acumMin;
        // Cards receive the value in game coins, rounded up before dividing: 12345 with coin 10
        // gives 1234.5, cast to 1234.
        double num2 = Math.Ceiling(this.acumMin) / (double)variaveis.CurrentGameCoin;
        this.Cartela1.setAcumulado((int)num2);
        this.Cartela2.setAcumulado((int)num2);
        this.Cartela3.setAcumulado((int)num2);
        this.Cartela4.setAcumulado((int)num2);
    }

    /// <summary>
    /// Formats a database amount as currency. The culture follows cfgMoeda: codes 188 and 47 use
    /// es-PY and es-CL and show the amount × 10; 69 uses en-US; anything else uses pt-BR. Outside
    /// 188 and 47 the amount is divided by 100. Example: 12345 shows 123.45 under pt-BR. Each call
    /// also replaces ci, which RetirarPagamento uses to format money.
    /// </summary>
    public string valorFormatado(int num)
    {
        if (Configs.Instance.cfgMoeda == 188)
        {
            this.ci = ( System.Globalization.CultureInfo.CreateSpecificCulture("es-PY"));
        }
        else if (Configs.Instance.cfgMoeda == 47)
        {
            this.ci = (System.Globalization.CultureInfo.CreateSpecificCulture("es-CL"));
        }
        else if (Configs.Instance.cfgMoeda == 69)
        {
            this.ci = (System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
        }
        else
        {
            this.ci = (System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));
        }

        if (Configs.Instance.cfgMoeda == 188 || Configs.Instance.cfgMoeda == 47)
        {
            return (num * 10f).ToString("C", this.ci);
        }
        else
        {
            return (num / 100f).ToString("C", this.ci);
        }

    }

    /// <summary>
    /// Reloads admin settings, the balance, the accumulated prize, its label, acupor and the raffle
    /// reward from the database. credito is database credit divided by CurrentGameCoin with integer
    /// division; for example, 505 with coin 10 gives 50.
    /// </summary>
    public void GetDbValues(){
     this.dbase.GetAdmin();
    this.credito = this.dbase.GetCredito() / variaveis.CurrentGameCoin;
    this.acumMin = this.dbase.GetAcumulado(5);
    this.txtAcumulado.text = this.valorFormatado((int)this.acumMin);
    this.acupor = this.dbase.acupor;
    raffleManager.AccumulatedReward = (int)acumMin;
    
    }
    /// <summary>
    /// Runs every 0.9 s while auto play is on. It toggles txtAuto between empty and its text,
    /// making it blink. Each tick starts its own atraso, so several wait at once; joga and Extra
    /// then decide from the current state whether a press does anything.
    /// </summary>
    private void jogaAuto()
    {
        // Se o texto atual é o texto inicial, altera para o texto auto.
        if (txtAuto.text == string.Empty)
        {
            txtAuto.text = Idioma.Get("PlayAuto");
        }// Se o texto atual é diferente do texto inicial, altera para o texto inicial.
        else
        {
            txtAuto.text = string.Empty;
        }

        // Verifica se a jogada automática está ativada
        if (modoAuto)
        {
            StartCoroutine(atraso());
        }
    }

    /// <summary>
    /// After 4 seconds, if auto is still on, it turns turbo off. It buys an extra when an offer is
    /// open and this round has bought fewer than the chosen number; otherwise it presses Play.
    /// Example: with extrasAuto 2, a round's first two offers are bought and the third is cancelled
    /// through joga. reset sets extrasComprados back to zero, so the limit applies per round.
    /// </summary>
    IEnumerator atraso()
    {
        yield return new WaitForSeconds(4f);
        print(extrasAuto + " " + TemExtra + " " + extrasComprados);
        if (modoAuto)
        {
            turbo = false;
            if (extrasAuto > 0 && TemExtra && extrasComprados < extrasAuto)
            {
                Extra();
            }
            else
            {
                joga();
            }

        }
    }


    public void btAuto()
    {
        this.dAuto();
    }

    /// <summary>
    /// Switches auto play. When on, it stops immediately. When off, it opens the setup dialog and
    /// waits for onAutoSet, with the handler removed and re-added so it is attached once. Ignored
    /// while the payment screen is open.
    /// </summary>
    public void dAuto()
    {
        server.resetActivity();
        if (sPgt)
        {
            return;
        }
        // Verifica se a jogada automática está ativada.
        if (modoAuto)
        {
            // Desativa a jogada automática.
            modoAuto = false;
            // Desativa o componente de seleçăo automática da cartela.
            pnAuto.SetActive(modoAuto);
            // Cancela a invocaçăo da funçăo de jogada automática.
            CancelInvoke("jogaAuto");
            txtAuto.text = Idioma.Get("PlayAuto");
        }  // Se a jogada automática năo está ativada, ativa e exibe o componente de seleçăo automática da cartela.
        else
        {
            autoSet.GetComponent<AutoSet>().onSet -= new AutoSet.OnSetAuto(onAutoSet);
            autoSet.GetComponent<AutoSet>().onSet += new AutoSet.OnSetAuto(onAutoSet);
           autoSet.SetActive(true);
           extrasAuto = 0;
        }
    }

    /// <summary>
    /// A value of 0 or more is the number of extras to buy each round; it starts the repeating
    /// trigger at once and turns auto on. A value below 0 leaves auto off.
    /// </summary>
    void onAutoSet(int x){
        if (x > -1)
        {
            extrasAuto = x;
            InvokeRepeating("jogaAuto", 0f, 0.9f);
            modoAuto = true;
            pnAuto.SetActive(modoAuto);
            print("Comprar: "+extrasAuto);
            extrasComprados = 0;
        }
        
        
    }

    /// <summary>
    /// Counts the active cards; abre_fecha uses it so the last active card cannot be turned off.
    /// </summary>
    int activeCards()
    {
        int num = 0;
        if (this.cart1a)
        {
            num++;
        }
        if (this.cart2a)
        {
            num++;
        }
        if (this.cart3a)
        {
            num++;
        }
        if (this.cart4a)
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// Turns card num (0 to 3) on or off and adjusts cartelas. It is blocked after a bet is taken
    /// until reset, in auto mode and while paying. Card 1 on the payment screen cancels the payment
    /// instead. Afterwards marks are cleared and updateAposta recomputes the total bet and the
    /// accumulated eligibility. Example: four cards at bet 3 cost 12 and qualify; turning one off
    /// costs 9 and the prize no longer qualifies.
    /// </summary>
    void abre_fecha(int num)
    {

        server.resetActivity();
        if (apostaTravada || modoAuto)
        {
            return;
        }
        if (pagando)
        {
            return;
        }
        if (num == 0)
        {
            if (this.cart1a)
            {
                // A card is turned off only if another stays active.
                if (activeCards() > 1)
                {
                    this.cart1a = false;
                    this.Cartela_1.SetActive(false);
                    this.fundo1.SetActive(true);
                    this.cartelas--;
                }
            }
            else if (!this.cart1a)
            {
                this.cart1a = true;
                this.Cartela_1.SetActive(true);
                this.fundo1.SetActive(false);
                this.cartelas++;
            }
        }
        if (num == 1)
        {
            if (sPgt)
            {
                cancelarPagamento();
                return;
            }
            if (this.cart2a)
            {
                if (activeCards() > 1)
                {
                    this.cart2a = false;
                    this.Cartela_2.SetActive(false);
                    this.fundo2.SetActive(true);
                    this.cartelas--;
                }
            }
            else if (!this.cart2a)
            {
                this.cart2a = true;
                this.Cartela_2.SetActive(true);
                this.fundo2.SetActive(false);
                this.cartelas++;
            }
        }
        if (num == 2)
        {
            if (this.cart3a)
            {
                if (activeCards() > 1)
                {
                    this.cart3a = false;
                    this.Cartela_3.SetActive(this.cart3a);
                    this.fundo3.SetActive(!this.cart3a);
                    this.cartelas--;
                }
            }
            else if (!this.cart3a)
            {
                this.cart3a = true;
                this.Cartela_3.SetActive(this.cart3a);
                this.fundo3.SetActive(!this.cart3a);
                this.cartelas++;
            }
        }
        if (num == 3)
        {
            if (this.cart4a)
            {
                if (activeCards() > 1)
                {
                    this.cart4a = false;
                    this.Cartela_4.SetActive(false);
                    this.fundo4.SetActive(true);
                    this.cartelas--;
                }
            }
            else if (!this.cart4a)
            {
                this.cart4a = true;
                this.Cartela_4.SetActive(true);
                this.fundo4.SetActive(false);
                this.cartelas++;
            }
        }
        this.Cartela1.reset();
        this.Cartela2.reset();
        this.Cartela3.reset();
        this.Cartela4.reset();
        this.updateAposta();
        this.valorAposta = this.aposta * this.cartelas;
    }
    /// <summary>
    /// Leaves for the game menu on N+Y. It is refused before the cards are ready, while paying and
    /// with a prize unpaid. It settles the round, ends the raffle without a prize and clears a
    /// forced bingo, then loads the menu unless the build runs a single game.
    /// </summary>
    void showMenu()
    {
        if ((!cartelasProntas)||(pagando)||(premio > 0))
        {
            return;
        }
        this.StartCoroutine(finishRound());
        raffleManager.FinishGame();
        if (raffleManager.BingoForcado)
        {
            raffleManager.PararDeForcarBingo();
            TravaBonus.RearmarAcumulado(dbase, GlobalDatabase.Instance.DeviceID);
        }
        if (!SingleGameCfg.isSingleGame)
        {
            SceneUtils.LoadGameMenu(false);
        }
    }

    private void OnSetCredits(DatabaseHandler.OnSetCreditsEvent evt)
    {
        this.credito = evt.Value;
    }

    /// <summary>
    /// Every change to premio goes through savePremio, so the value on disk always matches the
    /// field.
    /// </summary>
    private void clearPremio()
    {
        this.premio = 0;
        savePremio();
    }

    public void SetPremio(int valor)
    {
        this.premio = valor;
        savePremio();
    }

    /// <summary>
    /// PlayerPrefs.Save writes to disk right away, so a pending prize is kept on disk if the app
    /// stops before it is paid.
    /// </summary>
    private void savePremio()
    {
        PlayerPrefs.SetInt("premio", this.premio);
        PrefsDisco.SalvarPremioPendente();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The object spawned last; drawBall, drawExtra and numerosUm reuse this field for every spawn.
    /// </summary>
    public UnityEngine.GameObject clone;

    /// <summary>
    /// Ball prefabs used by drawBall: odd numbers for the vez 0 side, even numbers for the other,
    /// in stages by draw index; bola9 serves both sides from index 32.
    /// </summary>
    public UnityEngine.GameObject bola1;

    public UnityEngine.GameObject bola2;

    public UnityEngine.GameObject bola3;

    public UnityEngine.GameObject bola4;

    public UnityEngine.GameObject bola5;

    public UnityEngine.GameObject bola6;

    public UnityEngine.GameObject bola7;

    public UnityEngine.GameObject bola8;

    public UnityEngine.GameObject bola9;

    public UnityEngine.Transform game;

    /// <summary>
    /// Receives the same raffle manager in Start.
    /// </summary>
    public Piao piao;

    /// <summary>
    /// Shown in place of a card that is turned off.
    /// </summary>
    public GameObject fundo1;

    public GameObject fundo2;

    public GameObject fundo3;

    public GameObject fundo4;

    /// <summary>
    /// Ball order for the round, indexed by sorteadas; sorteio and numerosUm replace it with
    /// raffleManager's lists.
    /// </summary>
    public int[] bolas = new int[60];

    /// <summary>
    /// Pool 1 to 90, shuffled whenever cards are dealt.
    /// </summary>
    public int[] numeros = new int[90];

    public GameObject Cartela_1;

    public GameObject Cartela_2;

    public GameObject Cartela_3;

    public GameObject Cartela_4;

    public Text txtBola;

    public Text txte_price;

    public GameObject frameExtra;

    public GameObject btnJoga;

    public GameObject btnTurbo;

    public GameObject btnAposta;

    public GameObject btnTroca;

    public GameObject btnAuto;

    public GameObject btnMenu;

    public GameObject pgtScreen;

    public Text pgtCredito;

    public Text pgtDinheiro;

    /// <summary>
    /// True while the payment screen is open; play, auto and most keys are blocked, and R or the
    /// password finishes the cash-out.
    /// </summary>
    public bool sPgt;

    private ServerGame server;

    public string pais;

    /// <summary>
    /// Taps counted toward cash-out; three are needed, and play, extras and cancelling reset the
    /// count.
    /// </summary>
    public int cliques;

    public int comprou;

    /// <summary>
    /// Accumulated prize in database units, stored in slot 5; SetAcumulado grows it and an
    /// accumulated win returns it to acum6ini.
    /// </summary>
    public double acumMin;

    public Database dbase;

    /// <summary>
    /// Share of each bet added to the accumulated prize, loaded from the database.
    /// </summary>
    public double acupor;

    /// <summary>
    /// Credit input waiting to be committed, in database units.
    /// </summary>
    public double eFix;

    /// <summary>
    /// Frame countdown for grouping credit input; 0 means idle.
    /// </summary>
    public int waiter;

    /// <summary>
    /// Number of active cards, kept in step with the cart flags by abre_fecha; multiplies the
    /// per-card bet.
    /// </summary>
    public int cartelas = 4;

    public List<List<int>> cards = new List<List<int>>();

    public UnityEngine.GameObject startPos;

    private int[] nums1 = new int[15];

    private int[] nums2 = new int[15];

    private int[] nums3 = new int[15];

    private int[] nums4 = new int[15];

    public myPathHot cScript;

    public Transform lastClone;

    /// <summary>
    /// Alternates 0 and 1 with each ball to pick its side.
    /// </summary>
    public int vez;

    /// <summary>
    /// Balls drawn this round and the index of the next one; 33 after the main draw, advanced by
    /// each extra and set back to zero by reset.
    /// </summary>
    public int sorteadas;

    // a bola que acabou de sair (sorteio ou extra)
    public int valor;

    /// <summary>
    /// True during the main draw so that Play cannot clear the table mid-draw.
    /// </summary>
    public bool naometoque;

    public bool novarodada;

    public GameObject globo;

    public GameObject boca;

    public GameObject bolao;

    public Animator bolaoAnim;

    public Animator cloneAnim;

    public Animator cloneAnim2;

    /// <summary>
    /// True only until the first reset, so that reset sends no log for a round that never happened.
    /// </summary>
    private bool primeiraRodada = true;

    /// <summary>
    /// True from the start of a draw until reset; Play then clears the table instead of betting.
    /// </summary>
    public bool limpar;

    public Transform fim;

    public Transform fim2;

    public Transform fim3;

    public Transform fim4;

    public bool invocou = false;

    public float posF;

    public float posF2;

    public float posF3;

    public float posF4;

    public GameObject extra;

    public Text txtAcumulado;

    public Text txtAposta;

    public CartelaHot Cartela1;

    public CartelaHot Cartela2;

    public CartelaHot Cartela3;

    public CartelaHot Cartela4;

    /// <summary>
    /// Balance in game coins (database credit / CurrentGameCoin); the database holds the stored
    /// value, and Update copies this field to the label.
    /// </summary>
    public int credito;

    /// <summary>
    /// Per-card bet, 1 to 20; the total bet is this times cartelas.
    /// </summary>
    public int aposta;

    public int valorAposta;

    /// <summary>
    /// True while an extra-ball offer is open.
    /// </summary>
    public bool TemExtra;

    public GameObject[] Extras;

    /// <summary>
    /// Extras bought this round; it indexes Extras and the compro slots.
    /// </summary>
    public int extracnt = 0;

    public Text txtBingo;

    public Text txtDupla;

    public Text txtLinha;

    public Text txtCanto;

    public Text txtInfo;

    public Text txtCredito;

    /// <summary>
    /// True from the start of a round until it is settled; bet, card, swap and menu actions wait
    /// for it.
    /// </summary>
    public bool pagando;

    public GameObject tampa;

    public Text txtJoga;

    public Text txtAuto;

    public Text txtTurbo;

    /// <summary>
    /// Unpaid winnings of the current round in credits, written to disk on each change and cleared
    /// once paid.
    /// </summary>
    public int premio;

    /// <summary>
    /// Spinner prize set by joga and set back to zero by reset.
    /// </summary>
    public int premioPiao;

    public Button[] btnsMenus;

    /// <summary>
    /// Result of the tipo 0 report: true only when the server confirmed it.
    /// </summary>
    private bool cobrancaOk = false;

    /// <summary>
    /// True while a charge report is in flight.
    /// </summary>
    private bool cobrando = false;

    /// <summary>
    /// Together with logSent, ensures each round's log is sent exactly once, whichever of
    /// finishRound, fastPay or reset gets there first.
    /// </summary>
    private bool logPending = false;

    private bool logSent = false;

    /// <summary>
    /// True from the bet until the main draw ends; waitPayment waits on it.
    /// </summary>
    private bool rodando;

    /// <summary>
    /// The running waitPayment, or null; checked before starting another one.
    /// </summary>
    private Coroutine payRoutine;

    /// <summary>
    /// True while checkServer runs; onServer uses it to keep polls from overlapping.
    /// </summary>
    private bool checkingServer;

    private bool keyYDown = false;

    private bool keyNDown = false;

    private int keyCredit;

    /// <summary>
    /// Active flags of cards 1 to 4; only active cards are scored and counted.
    /// </summary>
    public bool cart1a;

    public bool cart2a;

    public bool cart3a;

    public bool cart4a;

    public bool modoAuto;

    /// <summary>
    /// Faster pacing and ball speed; buyExtra sets it when acting as Turbo, and reset and atraso
    /// clear it.
    /// </summary>
    public bool turbo;

    public AudioSource sndBola;

    public AudioSource sndExtra;

    /// <summary>
    /// A tap cash-out was requested; cancelling, cashing out or inserting credit clears it.
    /// </summary>
    private bool saqueSolicitado = false;

    /// <summary>
    /// Extras bought this round, compared with the auto-play limit.
    /// </summary>
    private int extrasComprados = 0;

    /// <summary>
    /// End positions where numerosUm places the unbought extras.
    /// </summary>
    public Transform extraFim1;

    public Transform extraFim2;

    public Transform extraFim3;

    public Transform extraFim4;

    public Transform extraFim5;

    public Transform extraFim6;

    public Transform extraFim7;

    public Transform extraFim8;

    public Transform extraFim9;

    /// <summary>
    /// Markers for unbought extras, shown by numerosUm and hidden by reset.
    /// </summary>
    public GameObject extraX1;

    public GameObject extraX2;

    public GameObject extraX3;

    public GameObject extraX4;

    public GameObject extraX5;

    public GameObject extraX6;

    public GameObject extraX7;

    public GameObject extraX8;

    public GameObject extraX9;

    public AudioSource beep;

    /// <summary>
    /// Culture for money text; valorFormatado replaces it on each call.
    /// </summary>
    public System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture("PT-BR");

    /// <summary>
    /// Purchase flags for extra slots 1 to 9, set by markExtraBought and cleared by reset.
    /// </summary>
    public bool compro1;

    public bool compro2;

    public bool compro3;

    public bool compro4;

    public bool compro5;

    public bool compro6;

    public bool compro7;

    public bool compro8;

    public bool compro9;

    /// <summary>
    /// Created in Start as a HotBingoRaffleManager; it supplies the draws, the extras and the
    /// forced-bingo state.
    /// </summary>
    public RaffleManager raffleManager;

    private bool cartelasProntas;

    /// <summary>
    /// Extras per round chosen in the auto dialog; 0 means auto play never buys.
    /// </summary>
    private int extrasAuto = 0;

    /// <summary>
    /// Set when joga takes a bet and cleared by reset; while set, cards cannot be toggled.
    /// </summary>
    private bool apostaTravada = false;

    /// <summary>
    /// True from a purchase until one second after its ball is drawn; further purchases are refused
    /// meanwhile.
    /// </summary>
    private bool comprandoExtra = false;

    /// <summary>
    /// Animators for the two sides, picked by vez in drawBall.
    /// </summary>
    public Animator bola1anim;
    public Animator bola2anim;
}
