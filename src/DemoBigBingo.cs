/*
 * Plays an unattended demo of a four-card, 90-ball bingo game. When enabled, it deals the card
 * numbers and a shuffled draw order. After one second it starts an auto-play loop, and a
 * one-second timer ends the demo on its 60th tick by calling mainGame.endDemo. Each round charges
 * the card cost and draws bola.Length balls from vet in jogaManual, checking each ball against the
 * active cards and rebuilding Ganho from their prizes. When a card offers extras, more balls can
 * be bought one at a time until fechaCompra closes the round and Paga credits the win. Control is
 * coordinated through shared flags (cr, cw, aux, parar, miss, allowPlay, allowExtra, podeJogar),
 * the labSts state, Invoke timers, and coroutines that poll libera() to wait while any active card
 * is paused.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;



using UnityEngine.UI;



public class DemoBigBingo : MonoBehaviour 

{

    /// <summary>
    /// onJoga reads these states: only modo_espera starts a round, modo_jogando turns the press
    /// into a skip, and every other state is just logged.
    /// </summary>
    private enum status { modo_auto, modo_jogando, modo_extra, modo_espera, modo_cancelando_extra, modo_pulando };

    public BigBingo mainGame;

    public GameObject pnMarcasExtras;



    private status labSts;



    public Transform[] extrax;

    public Transform[] Fim;

    public GameObject PlacaAcumulado;



    public Text txtJackpot;

    /// <summary>
    /// Overwritten in OnEnable by the saved "Jackpot" preference, with 35000 used only when that
    /// key is missing.
    /// </summary>
    private int Jackpot = 35000;



    /// <summary>
    /// Remaining auto rounds. reduzirBolasAuto only decrements values strictly between 0 and 255,
    /// so the 255 that initDemo passes never runs down.
    /// </summary>
    private int qJogadas = 0;

    /// <summary>
    /// Number of extra balls auto play buys: jogaAuto keeps calling compraExtra while qCompras is
    /// greater than extra.
    /// </summary>
    private int qCompras = 0;

    /// <summary>
    /// Tick counter for gameTimer, raised once per second up to 59; the next tick ends the demo.
    /// </summary>
    private int updTime = 0;

    public Text[] txtVpremios;

 



    public Text txtGanho;

    public Text txtCreditos;

    /// <summary>
    /// Pool holding 1 to 90; after shuffling, its first 60 entries become the four cards' numbers
    /// and the draw order.
    /// </summary>
    private int[] bolas = new int[90];

    /// <summary>
    /// Draw order: espera indexes the ball being drawn. The main draw uses entries 0 to
    /// bola.Length-1, and extra balls continue from where it stopped.
    /// </summary>
    private int[] vet = new int[60];

    /// <summary>
    /// One flag per card, cb1 to cb4 in order; every per-card step checks its flag first. Nothing
    /// in this class writes to these flags.
    /// </summary>
    private bool[] cvs = new bool[] { true, true, true, true };

    /// <summary>
    /// Base prize table; setValores multiplies each entry by the bet value for display, so a bet
    /// value of 3 shows 9, 9, 24, 30 and so on.
    /// </summary>
    private int[] premios = new int[] { 3, 3, 8, 10, 40, 40, 100, 100, 200, 500, 750, 1500 };

    /// <summary>
    /// Aposta is an index into this table, so the bet value is Aposta + 1.
    /// </summary>
    private int[] value_aposta = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

    private int Creditos = 100;

    private int Custo_do_Cartao;

    public GameObject[] bola;

    public GameObject bolaExtra;

    public Transform[] startPos;

    private GameObject clone;

    /// <summary>
    /// True while auto play is running. iniciaAuto sets it, while cancelaAuto, finalizaDemo and
    /// setqJogadas with a zero count clear it.
    /// </summary>
    private bool cr = false;

    private bool allowPlay = true;

    /// <summary>
    /// Set once a card reports temExtra from ball index 29 onwards; while it is set, Joga will not
    /// start a new round and jogaAuto buys or closes extras instead.
    /// </summary>
    private bool allowExtra = false;

    /// <summary>
    /// Price of the next extra ball: the sum of ExtraPrice over the active cards, floored at 1.
    /// </summary>
    private int valor_extra = 0;

    /// <summary>
    /// Count of extra balls drawn so far; it also picks the extrax slot where the next extra ball
    /// appears.
    /// </summary>
    private int extra;

  

    public GameObject Cartela1;

    public GameObject Cartela2;

    public GameObject Cartela3;

    public GameObject Cartela4;

  

   

    private CartelaBigBingo cb1;

    private CartelaBigBingo cb2;

    private CartelaBigBingo cb3;

    private CartelaBigBingo cb4;

    /// <summary>
    /// Index into vet of the current ball. Zero means no round has started drawing, which
    /// checaBolasExtras and jogaManual rely on.
    /// </summary>
    private int espera;

    private int Ganho = 0;

    private int Aposta;

    /// <summary>
    /// Subtracted from Ganho after every recount when positive; reset sets it back to 0.
    /// </summary>
    private int desconto_extra;

    public AudioSource sndTrigger;

    public AudioSource sndTriggerExtra;

    public AudioSource sndJoga;

    public AudioSource sndApostaMaxima;

    public AudioSource sndPaga;

    public AudioSource sndExtra;

    public AudioSource sndFechaCompra;

    public AudioSource sndNumera;

    public AudioSource bgMusic;



    /// <summary>
    /// True between rounds. Joga needs it to charge a new round and clears it, and reset restores
    /// it.
    /// </summary>
    private bool miss = true;



    public SorteadorBigBingo Sorteador;

    private float percent;

    private int nivel;

    private int vel = 0;

    public AudioSource sndCtl;



    private bool podeJogar = true;

    private bool music_on;

    private bool snd_on;

    private bool full_screen;

    private float volSnd;

    private float musicVol = 1f;

    /// <summary>
    /// Once set, compraExtra refuses further extras and cancels auto play instead.
    /// </summary>
    private bool pegouCheia;

    /// <summary>
    /// Lets only one extra-ball draw run at a time: tocarEfeito waits on it, and verificaExtra
    /// clears it.
    /// </summary>
    private bool sorteandoExtra;

    /// <summary>
    /// Raised for the duration of shuffle; sorteiaNumeros waits until it is false before sorting
    /// the card lists.
    /// </summary>
    private bool extraFuncRunning;

    /// <summary>
    /// When true, Paga's counting loop stops after its current step. A click during payment sets
    /// it, and Paga itself sets it at the start when in auto play.
    /// </summary>
    private bool aux;

    /// <summary>
    /// True while Paga is counting; jogaAuto then calls paga() rather than playing.
    /// </summary>
    private bool cw;

    /// <summary>
    /// Set by StopJogada; jogaManual checks it before each ball and finishes the round at once
    /// through paraJogada.
    /// </summary>
    private bool parar;

    /// <summary>
    /// False while a round is drawing. Joga only restarts through jogarAuto once jogaManual has set
    /// it back to true.
    /// </summary>
    private bool podeReiniciar = true;

    /// <summary>
    /// Ball speeds indexed by vel. initDemo uses Random.Range(0,2), whose integer maximum is
    /// exclusive, so the demo only picks index 0 or 1.
    /// </summary>
    private float[] speed = new float[] { 4f, 7f, 14f };

    /// <summary>
    /// Pause after each ball in jogaManual, indexed by vel like speed.
    /// </summary>
    private float[] delays = new float[] { 0.2f, 0.1f, 0.03f };



    /// <summary>
    /// Loads audio settings from PlayerPrefs. Because "musicvol" is written as 1 when missing
    /// before it is read back, musicVol is 1 on a first run.
    /// </summary>
    public void updCfg() 

    {

        if (!PlayerPrefs.HasKey("musicvol")) { PlayerPrefs.SetFloat("musicvol", 1f); }

        if (!PlayerPrefs.HasKey("music_on")) { music_on = true; } else { music_on = PlayerPrefs2.GetBool("music_on"); }

        if (!PlayerPrefs.HasKey("snd_on")) { snd_on = true; sndCtl.volume = 1f; volSnd = 1f; } else { snd_on = PlayerPrefs2.GetBool("snd_on"); }



        musicVol = PlayerPrefs.GetFloat("musicvol");

        full_screen = PlayerPrefs2.GetBool("full_scr");



        // The effect sources listed below follow snd_on, with volume either 1 or 0, whatever
        // happened in the branch above.
        if (snd_on) { sndCtl.volume = 1f; volSnd = 1f; } else { sndCtl.volume = 0f; volSnd = 0f; }

        sndTrigger.volume = volSnd;

        sndTriggerExtra.volume = volSnd;

        sndJoga.volume = volSnd;

        sndApostaMaxima.volume = volSnd;

        sndPaga.volume = volSnd;

        sndExtra.volume = volSnd;

        sndNumera.volume = volSnd;



        // Music only starts playing when music_on is true; otherwise its volume is set to 0 and
        // Play is not called.
        if (music_on)

        {

            bgMusic.Play();

           bgMusic.volume = musicVol;

        }

        else

        {

            bgMusic.volume = 0f;

        }



    }

    /// <summary>
    /// Spawns bola[espera] at one of two start positions chosen by parity (espera 0 uses
    /// startPos[0], espera 1 uses startPos[1]). The copy is reparented and rescaled to match
    /// bola[0] and tagged "clone" so that reset and paraJogada can find and destroy it. The trigger
    /// sound's pitch rises with vel: 1, 1.1 or 1.2.
    /// </summary>
    void sorteiaBola()

    {

        sndTrigger.Stop();

        if(vel==0) {sndTrigger.pitch =1f;} else if(vel==1) {sndTrigger.pitch =1.1f;} else {sndTrigger.pitch=1.2f;}

        int id = espera % 2;

        clone = Instantiate(bola[espera], startPos[id].position, startPos[id].rotation);

        clone.transform.SetParent(bola[0].transform.parent);

        clone.transform.localScale = bola[0].transform.localScale;

        clone.tag = "clone";

        var s = clone.GetComponent<BallBigBingo>();

  

        s.setNum(vet[espera]);

        s.Velocidade = speed[vel];



        Sorteador.showBolao(vet[espera]);

        // Cleared here so the waits on terminou in jogaManual block until this ball reports it has
        // finished.
        s.terminou = false;

        sndTrigger.Play();

    }

    /// <summary>
    /// Draws one extra ball. It waits until no card is paused and no other extra draw is running,
    /// then claims sorteandoExtra and blocks purchases. It takes vet[espera], the next unused ball,
    /// waits for Sorteador.preparado, spawns bolaExtra at extrax[extra], waits for the ball to
    /// finish, and pauses one second before scoring.
    /// </summary>
    IEnumerator tocarEfeito()

    {

        while (libera() || sorteandoExtra)

        {

            yield return 0;

        }

        sorteandoExtra = true;

        podeJogar = false;

        int num = vet[espera];

        Sorteador.showBolaoExtra(num, pegouCheia);



        while (!Sorteador.preparado)

        {

            yield return new WaitForSeconds(0.1f);

        }



        sndTrigger.Play();

        clone = Instantiate(bolaExtra, extrax[extra].position, extrax[extra].rotation);

        clone.transform.SetParent(bolaExtra.transform.parent);

        clone.transform.localScale = bolaExtra.transform.localScale;

        clone.tag = "clone";

        var s = clone.GetComponent<BallBigBingo>();

        s.setNum(num);



        while (!s.terminou || libera())

        {

            yield return new WaitForSeconds(0.1f);

        }

        yield return new WaitForSeconds(1f);



        // StartCoroutine runs verificaExtra up to its first yield straight away, so its card
        // checks still see this ball's vet[espera] before extra and espera are incremented.
        if (extra <= 11)

        {

            StartCoroutine(verificaExtra());

            extra++;

            espera++;

        }

    }

    /// <summary>
    /// Random.Range(0,10) returns 0 to 9, and only 9 exceeds 8, so this returns true about one time
    /// in ten.
    /// </summary>
    bool sorte()

    {

        if (UnityEngine.Random.Range(0, 10) > 8) { return true; }

        return false;

    }

    IEnumerator verificaExtra()

    {

        // allowExtra is cleared first, so extras stay open only if an active card still reports
        // temExtra after this ball.
        valor_extra = 0;

        allowExtra = false;



        if (cvs[0]) { cb1.check(vet[espera]); }

        if (cvs[1]) { cb2.check(vet[espera]); }

        if (cvs[2]) { cb3.check(vet[espera]); }

        if (cvs[3]) { cb4.check(vet[espera]); }



        // Ganho is rebuilt from zero as the sum of the active cards' getPremio values, not added
        // to the previous total.
        Ganho = 0;

        if (cvs[0])

        {

            print("Ganho Atual: " + Ganho);

            Ganho += cb1.getPremio();

            print("Ganho Atual: " + Ganho + " Cartela1: " + cb1.getPremio());

        }

        if (cvs[1]) { Ganho += cb2.getPremio(); }

        if (cvs[2]) { Ganho += cb3.getPremio(); }

        if (cvs[3]) { Ganho += cb4.getPremio(); }



        if ((cvs[0] && cb1.temExtra) || (cvs[1] && cb2.temExtra) || (cvs[2] && cb3.temExtra) || (cvs[3] && cb4.temExtra))

        {

            allowExtra = true;

            labSts = status.modo_extra;

            if ((cvs[0] && cb1.isFilar) || (cvs[1] && cb2.isFilar) || (cvs[2] && cb3.isFilar) || (cvs[3] && cb4.isFilar))

            {

                pegouCheia = true;

            }

        }



        if (desconto_extra > 0) { Ganho -= desconto_extra; }

        txtGanho.text = Config.toCurrency(Ganho);



        if (cvs[0]) { valor_extra += cb1.ExtraPrice(); cb1.sync(); }

        if (cvs[1]) { valor_extra += cb2.ExtraPrice(); cb2.sync(); }

        if (cvs[2]) { valor_extra += cb3.ExtraPrice(); cb3.sync(); }

        if (cvs[3]) { valor_extra += cb4.ExtraPrice(); cb4.sync(); }

        // The floor of 1 keeps compraExtra from ever charging 0 for an extra ball.
        if (valor_extra < 1) { valor_extra = 1; }



        podeJogar = true;

        sorteandoExtra = false;



        // This check runs inside the StartCoroutine call from tocarEfeito, before extra is
        // incremented. From the eleventh extra ball (extra 10) onwards, buying stops and
        // fechaCompra closes the round after any pause ends.
        if (extra >= 10)

        {

            allowExtra = false;

            while (libera())

            {

                yield return 0;

            }

            yield return new WaitForSeconds(1f);

            fechaCompra();

        }



        while (libera())

        {

            yield return 0;

        }



        // With no extras left, the state drops back to modo_espera after one second; otherwise the
        // globe animation is shown again for the next purchase.
        if (!allowExtra)

        {

            yield return new WaitForSeconds(1f);

            labSts = status.modo_espera;

        }

        else

        {

            Sorteador.showGloboAnimado();

        }



        print("O preço da extra é: " + valor_extra);

        podeJogar = true;

        sorteandoExtra = false;

    }

    /// <summary>
    /// Requests an 800x480 screen through ScreenHelper, caps the frame rate at 60, and applies the
    /// saved audio settings.
    /// </summary>
    void Start()

    {

        ScreenHelper.Apply(800, 480, true);

        Application.targetFrameRate = 60;



        bool[] a = {true,true,true,true};



        labSts = status.modo_espera;

        updCfg();

    }

    /// <summary>
    /// Reschedules itself once a second while the object is active. The first call comes one second
    /// after OnEnable and finalizaDemo runs on the 60th call, so the demo lasts about 60 seconds.
    /// </summary>
    void gameTimer()

    {

        if (updTime < 59)

        {

            updTime++;

        }

        else

        {

            updTime = 0;

            finalizaDemo();

            return;

        }

        if(gameObject.activeInHierarchy) {Invoke("gameTimer",1f);}

    }

    /// <summary>
    /// Counts the true flags in cvs (0 to 4); this is used in the card cost and to ignore bet
    /// changes when no card is active.
    /// </summary>
    int getQCtivas() {

        int a = 0;

        for(int i =0; i <cvs.Length; i++) {if(cvs[i]){a++;}}



        return a;

    }

    private void OnEnable()

    {

        // The card components are cached before setValores, which calls into them.
        cb1 = Cartela1.GetComponent<CartelaBigBingo>();

        cb2 = Cartela2.GetComponent<CartelaBigBingo>();

        cb3 = Cartela3.GetComponent<CartelaBigBingo>();

        cb4 = Cartela4.GetComponent<CartelaBigBingo>();



        setValores();

        Creditos = 1000;

        txtCreditos.text = Config.toCurrency(Creditos);

        txtGanho.text = Idioma.Get("Play");

        int[] arr = new int[60];

        bolas = new int[90];

        for (int i = 0; i < bolas.Length; i++)

        {

            bolas[i] = i + 1;

        }

        // setValores runs again after the jackpot is loaded so that txtJackpot shows the saved
        // value rather than the default.
        Jackpot = PlayerPrefs.GetInt("Jackpot", 35000);

        setValores();

        // Deals the card numbers now; initDemo, one second later, calls reset, which reshuffles
        // vet without changing the cards.
        StartCoroutine(sorteiaNumeros());



        Invoke("initDemo",1f);

        Invoke("gameTimer",1f);

    }



    /// <summary>
    /// Stops auto play, clears the board and returns control to mainGame. cancelaAuto schedules
    /// initDemo five seconds later, so the CancelInvoke of initDemo has to come after it or the
    /// demo would restart.
    /// </summary>
    void finalizaDemo () {

        cr = false;

        cancelaAuto();

        CancelInvoke("jogaAuto");
        CancelInvoke("initDemo");

        reset();

        mainGame.endDemo();

    }



    /// <summary>
    /// Starts a fresh demo round with a random speed of 0 or 1 and a random bet index of 1 to 9
    /// (bet values 2 to 10). It then starts auto play with 255 rounds, which never run down, and a
    /// random extra-purchase count of 0 to 10.
    /// </summary>
    void initDemo()

    {



        reset();

        Debug.LogError("Init demo done");

        vel = UnityEngine.Random.Range(0,2);

        Aposta = UnityEngine.Random.Range(1,10);

        setValores();

        setqJogadas(255,UnityEngine.Random.Range(0,11));

    }



    /// <summary>
    /// Opens the extra phase: it shows the extras panel, plays the sound, puts each active card
    /// into extra mode and sums their ExtraPrice. It also sets pegouCheia when an extra-offering
    /// card reports isFilar. The state is switched to modo_extra only outside auto play.
    /// </summary>
    IEnumerator habilitaExtra()

    {

        Sorteador.showGloboAnimado();

        if (!cr) { labSts = status.modo_extra; }

        pnMarcasExtras.SetActive(true);

        sndExtra.Play();

        valor_extra = 0;



        if (cvs[0]) { cb1.setToExtra(); valor_extra += cb1.ExtraPrice(); }

        if (cvs[1]) { cb2.setToExtra(); valor_extra += cb2.ExtraPrice(); }

        if (cvs[2]) { cb3.setToExtra(); valor_extra += cb3.ExtraPrice(); }

        if (cvs[3]) { cb4.setToExtra(); valor_extra += cb4.ExtraPrice(); }

        if (valor_extra < 1) { valor_extra = 1; }



        if ((cvs[0] && cb1.temExtra) || (cvs[1] && cb2.temExtra) || (cvs[2] && cb3.temExtra) || (cvs[3] && cb4.temExtra))

        {

            if ((cvs[0] && cb1.isFilar) || (cvs[1] && cb2.isFilar) || (cvs[2] && cb3.isFilar) || (cvs[3] && cb4.isFilar))

            {

                pegouCheia = true;

            }

        }



        yield return new WaitForSeconds(0.5f);

    }



    /// <summary>
    /// Destroys every ball tagged "clone" and reshuffles vet, which reorders the same 60 numbers
    /// without changing the cards. It then resets the cards and the round counters and returns to
    /// modo_espera with the extras panel hidden.
    /// </summary>
    void reset()  // TROCAR A CARTELA

    {

        GameObject[] clones = GameObject.FindGameObjectsWithTag("clone");

        int nclone = clones.Length;

        Sorteador.showGloboAnimado();

        shuffle(vet);

        foreach (GameObject cls in clones)

        {

            Destroy(cls);

            nclone = nclone - 1;

        }



        cb1.Reset();

        cb2.Reset();

        cb3.Reset();

        cb4.Reset();



        espera = 0;

        extra=0;

        desconto_extra = 0;



        allowPlay = true;



        Ganho = 0;

        txtGanho.text = Idioma.Get("Play");

        miss = true;



        labSts = status.modo_espera;

        pegouCheia = false;

        pnMarcasExtras.SetActive(false);

    }

    /// <summary>
    /// Mouse events are forwarded every frame, so a click while a payment is counting sets aux and
    /// cuts the animation short.
    /// </summary>
    void Update()

    {

        if (Input.GetMouseButtonUp(0)) { OnMouseUp(); }

        if (Input.GetMouseButtonDown(0)) { OnMouseDown(); }

    }

    /// <summary>
    /// In-place Fisher-Yates shuffle: each position i swaps with a random index in [i, length), the
    /// integer maximum being exclusive. For a three-entry array, i=0 picks from 0..2, i=1 from
    /// 1..2, and i=2 keeps its entry.
    /// </summary>
    void shuffle(int[] a)

    {



        extraFuncRunning = true;

        for (var i = 0; i < a.Length; i++)

        {

            var t = a[i];

            var r = UnityEngine.Random.Range(i, a.Length);

            a[i] = a[r];

            a[r] = t;

        }



        extraFuncRunning = false;

    }



    /// <summary>
    /// Restores bolas to 1..90 and starts sorteiaNumeros to deal new card numbers.
    /// </summary>
    public void Numera()

    {

        sndNumera.Play();

        vet = new int[60];

        bolas = new int[90];

        for (int i = 0; i < 90; i++)

        {

            bolas[i] = i + 1;

        }

        StartCoroutine(sorteiaNumeros());

    }



    /// <summary>
    /// Shuffles 1..90 and takes the first 60 distinct numbers. Entries 0-14 go to cb1, 15-29 to
    /// cb2, 30-44 to cb3 and 45-59 to cb4, each sorted ascending. The same 60 numbers are copied
    /// into vet and shuffled so that the draw order differs from the card layout; every drawn
    /// number therefore belongs to one of the cards.
    /// </summary>
    IEnumerator sorteiaNumeros()

    {

        var L1 = new int[60];

        var LIN1 = new List<int>();

        var LIN2 = new List<int>();

        var LIN3 = new List<int>();

        var LIN4 = new List<int>();



        shuffle(bolas);



        LIN1.Clear();

        LIN2.Clear();

        LIN3.Clear();

        LIN4.Clear();



        yield return new WaitForSeconds(0.05f);



        for (int i = 0; i < 60; i++)

        {

            L1[i] = bolas[i];

        }



        for (int i = 0; i < 15; i++)

        {

            LIN1.Add(L1[i]);

            LIN2.Add(L1[i + 15]);

            LIN3.Add(L1[i + 30]);

            LIN4.Add(L1[i + 45]);

            vet[i] = L1[i];

            vet[i + 15] = L1[i + 15];

            vet[i + 30] = L1[i + 30];

            vet[i + 45] = L1[i + 45];

        }

        shuffle(vet);



        while (extraFuncRunning)

        {

            yield return new WaitForSeconds(0.001f);

        }



        LIN1.Sort();

        LIN2.Sort();

        LIN3.Sort();

        LIN4.Sort();





        // The extra wait lets the card lists settle before the 15 numbers are handed to each card
        // by position.
        print("bolas: " + vet.Length);
        yield return new WaitForSeconds(0.05f);
        for (int i = 0; i < 15; i++)

        {

            cb1.setNum(i, LIN1[i]);

            cb2.setNum(i, LIN2[i]);

            cb3.setNum(i, LIN3[i]);

            cb4.setNum(i, LIN4[i]);

        }

        cb1.Reset();

        cb2.Reset();

        cb3.Reset();

        cb4.Reset();
    }

   

    /// <summary>
    /// True while any active card reports inPause; callers poll it to hold drawing, buying and
    /// starting until the pause ends.
    /// </summary>
    bool libera() {

        if((cvs[0] && cb1.inPause()) || (cvs[1] && cb2.inPause()) || (cvs[2] && cb3.inPause()) || (cvs[3] && cb4.inPause())) {return true;} 

        return false;



    }

    

    /// <summary>
    /// An extra draw starts only while fewer than 12 extra balls have been drawn.
    /// </summary>
    void tocaEfeitoExtrax ()   {

            if(extra<12) {StartCoroutine(tocarEfeito()); }

    }

    /// <summary>
    /// Charges valor_extra and starts an extra draw only when no pegouCheia is set, podeJogar is
    /// true and credits cover the price. podeJogar stays false until verificaExtra restores it,
    /// which blocks a second purchase meanwhile. In any other case auto play is cancelled, which
    /// also runs fechaCompra.
    /// </summary>
    public void compraExtra()

    {

        if (!pegouCheia)

        {

            if (podeJogar && valor_extra <= Creditos)

            {

                Creditos = Creditos - valor_extra;

                txtCreditos.text = Config.toCurrency(Creditos);

                podeJogar=false;

                tocaEfeitoExtrax ();

            } else {

                cancelaAuto();

            }

        } else {

            cancelaAuto();

        }

    }



    /// <summary>
    /// Does nothing until Sorteador is not filando and no card is paused. It then cancels its own
    /// Invoke and either draws an extra (while extra is below 11) or scores the current ball with
    /// verificaExtra.
    /// </summary>
    void Dispara()

    {

        print("disparando: preparado = "+Sorteador.filando + " "+libera());

        if (!Sorteador.filando && !libera())

        {

            if (extra < 11)

            {

                CancelInvoke("Dispara");

                tocaEfeitoExtrax();

                print("Compra: " + extra);

            }

            else 

            {

                CancelInvoke("Dispara");

                StartCoroutine(verificaExtra());

            }

        }

    }



    void ativaGuiaExtras () {

        pnExtraBigBingo a = pnMarcasExtras.GetComponent<pnExtraBigBingo>();

       a.ativaFilar();

    }



    /// <summary>
    /// Sets Aposta to the last index (9, bet value 10), updates the cards and costs, and tries to
    /// start a round.
    /// </summary>
    public void ApostaMaxima()

    {

        if(getQCtivas()==0 ){return;}

        Aposta = value_aposta.Length - 1;

        sndApostaMaxima.Play();

        setValores();

        Joga();

    }



    // Cancela uma extra quando o usuario fecha a janela da extra



    void cancelaExtra () {

        Color32 backaux = new Color32(48,48, 48, 255);  

        Color backaux2 = new Color(1, 1, 1, 1); 



        // Fills the remaining extra slots, from extra up to extrax.Length-1, with gray-tinted
        // balls showing the next vet numbers and advances espera for each. These balls are not
        // checked against the cards. Sorteador then shows the last number placed.
        for (int i = extra; i < extrax.Length; i++)

        {



            clone = Instantiate(bolaExtra, extrax[i].position, extrax[i].rotation);

            clone.transform.SetParent(bola[0].transform.parent);

            clone.transform.localScale = bola[0].transform.localScale;

            clone.tag = "clone";

            var s = clone.GetComponent<BallBigBingo>();

            s.setNum(vet[espera]);

            s.setSprColor(backaux);

            

            espera++;

        }

        Sorteador.showUltimaExtra(vet[espera-1]);


    }



    /// <summary>
    /// While fewer than 10 extras have been drawn and extras are still open, it reveals the
    /// remaining extras, closes buying and calls itself again after one second. That second call
    /// takes the else branch because allowExtra is now false.
    /// </summary>
    public void fechaCompra()

    {

        if (extra < 10 && allowExtra)

        {

           cancelaExtra ();



            allowExtra = false;

            labSts = status.modo_cancelando_extra;

            Invoke("fechaCompra", 1f);

        }

        else

        {

			Sorteador.showGloboAnimado();
            allowExtra = false;

            txtGanho.text = Idioma.Get("Play");

            // extra is set to 11 so that Dispara's count check sends any pending call to
            // verificaExtra instead of drawing another extra.
            extra = 11;

			Sorteador.showGloboAnimado();
            if (cr) 

            {

               

                

            }

            else

            {

                StartCoroutine(zerarExtras());

            }

            StartCoroutine(zerarExtras());

            podeJogar = true;



        }



    }

    /// <summary>
    /// Pays any win through Paga, which ends in modo_espera after a reset; with nothing won it
    /// waits one second and returns to modo_espera.
    /// </summary>
    IEnumerator zerarExtras () {

        if (Ganho > 0)

        {

            StartCoroutine(Paga());

        }

        else

        {

            yield return new WaitForSeconds(1);

            labSts = status.modo_espera;

        }

    }

    



    /// <summary>
    /// Sends the bet value to the active cards and sets Custo_do_Cartao to the bet value times the
    /// number of active cards. For example, Aposta 4 means value 5, so with 4 cards the cost is 20.
    /// The jackpot display is switched on only when all four cards are active and Aposta is at
    /// least 3 (bet value 4 or more).
    /// </summary>
    void setValores()

    {

        if (cvs[0]) { cb1.setAposta(value_aposta[Aposta]); }

        if (cvs[1]) { cb2.setAposta(value_aposta[Aposta]); }

        if (cvs[2]) { cb3.setAposta(value_aposta[Aposta]); }

        if (cvs[3]) { cb4.setAposta(value_aposta[Aposta]); }

      

        Custo_do_Cartao = value_aposta[Aposta] * getQCtivas();

        for (int i = 0; i < premios.Length; i++)

        {

            int aux = premios[i] * value_aposta[Aposta];

            txtVpremios[i].text = aux.ToString();

        }

        if (cvs[0] && cvs[1] && cvs[2] && cvs[3] && Aposta >= 3)

        {

            PlacaAcumulado.SetActive(false);

            txtJackpot.text = Config.toCurrency(Jackpot);

            cb1.ativaAcumulado();

            cb2.ativaAcumulado();

            cb3.ativaAcumulado();

            cb4.ativaAcumulado();

        }

        else

        {

            txtJackpot.text = string.Empty;

            PlacaAcumulado.SetActive(true);

            cb1.desativaAcumulado();

            cb2.desativaAcumulado();

            cb3.desativaAcumulado();

            cb4.desativaAcumulado();

        }

        // allowPlay is false from the moment Joga charges a round until reset, so changing the bet
        // mid-round clears the board.
        if (!allowPlay)

        {

            reset();

        }

    }

    /// <summary>
    /// Mutes or unmutes all audio at once through the global AudioListener volume.
    /// </summary>
    public void togleAudio(bool a) {

        if(a) {UnityEngine.AudioListener.volume = 1f;} else {UnityEngine.AudioListener.volume=0f;}

    }

   

    /// <summary>
    /// Below index 9 the bet index rises by one. At 9 none of the later cases match, so it stays at
    /// 9.
    /// </summary>
    public void apostaPlus()

    {

        if(getQCtivas()==0 ){return;}

        if (Aposta < value_aposta.Length - 1)

        {

            Aposta = Aposta + 1;

        }

        else if (Aposta == 10)

        {

            Aposta = 12;

        }

        else if (Aposta == 12)

        {

            Aposta = 15;

        }

        else if (Aposta == 15)

        {

            Aposta = 20;

        }

        setValores();

    }

    /// <summary>
    /// The index drops by one while above 1, so the lowest value reachable here is index 1 (bet
    /// value 2).
    /// </summary>
    public void apostaMinus()

    {

        if(getQCtivas()==0 ){return;}

        if (Aposta == 20)

        {

            Aposta = 15;

        }

        else if (Aposta == 15)

        {

            Aposta = 12;

        }

        else if (Aposta == 12)

        {

            Aposta = 10;

        }

        else if (Aposta > 1)

        {

            Aposta = Aposta - 1;

        }

        setValores();

    }



    /// <summary>
    /// Clears the board, waits one second, and starts a round only if every starting condition of
    /// Joga still holds.
    /// </summary>
    IEnumerator jogarAuto()

    {

        reset();

        yield return new WaitForSeconds(1f);

        if (miss && allowPlay && espera == 0 && Creditos >= Custo_do_Cartao && Ganho == 0)

        {

            Joga();

        }

    }

    /// <summary>
    /// True only while a main draw is in progress (0 &lt; espera &lt; bola.Length). Joga and
    /// jogaAuto refuse to start a new round while it is true.
    /// </summary>
    bool checaBolasExtras() {

        if(espera >0  && espera < bola.Length) {return true;} 

        return false;

    }

    /// <summary>
    /// Counts down one auto round per purchase. A count of 255 is left unchanged, and a count of 0
    /// cancels auto play.
    /// </summary>
    void reduzirBolasAuto() {

        if(cr) {

            if(qJogadas<255 && qJogadas>0) { qJogadas--;  }

            else if(qJogadas==0) {cancelaAuto();}

        } 



    }

    /// <summary>
    /// A positive count stores the extra-purchase count b and the round count, then starts auto
    /// play. Zero or less only sets wait mode and clears cr.
    /// </summary>
    public void setqJogadas(int a, int b) {

        if(a >0) {

        setqCompras(b);

        

        qJogadas=a;



        iniciaAuto();

        labSts = status.modo_auto;

        } else {

            labSts = status.modo_espera;

            cr=false;

        }

    }



    public void setqCompras(int a) {

        qCompras = a;

    }

    // Inicia auto

    public void iniciaAuto()

    {       

        // Calls jogaAuto every second, starting one second from now.
        cr = true;

        InvokeRepeating("jogaAuto",1f,1f);

    }

    // Cancela auto

    public void cancelaAuto()

    {     

        // Stops the repeating jogaAuto and zeroes the purchase count. labSts is chosen from the
        // draw and extra state; when extras are open during a draw it is left unchanged. The extra
        // phase is then closed and a new demo round is scheduled five seconds later.
        cr = false;

        CancelInvoke("jogaAuto");

        qCompras  = 0;



        if(checaBolasExtras() && !allowExtra) {

            labSts = status.modo_jogando;

        }

        else if(!checaBolasExtras() && !allowExtra) {

            labSts = status.modo_espera;

        }

        else if(!checaBolasExtras() && allowExtra){

            labSts = status.modo_extra;

        }



        fechaCompra();



        Invoke("initDemo",5f);

    }

    public void togleAuto() {

    }

    /// <summary>
    /// Auto-play tick. It skips while a draw is running, a card is paused or a payment is counting;
    /// in that last case paga() settles the payment at once. With no extras open it pays any win or
    /// starts the next round. With extras open and qCompras 3, it buys while extra is 0, 1 or 2 and
    /// closes the purchase at extra 3.
    /// </summary>
    void jogaAuto()

    {

        if(checaBolasExtras() || libera() ||cw) {

            if(cw) {paga();}

            return;

            }



        if(!allowExtra) {

            if(Ganho>0) {

                StartCoroutine(Paga());
                // Setting aux makes the Paga loop stop after its first step.
                aux = true;

                return;

            }

            Joga();

        } else if (qCompras>0 && qCompras>extra) {compraExtra();} else { 

                fechaCompra();

             

              print("Desativar extras e jogar?");

        }



        print("Rodadas: "+qJogadas);



        if (!gameObject.activeInHierarchy) {CancelInvoke("jogaAuto");}

    }



    /// <summary>
    /// Starts the ball draw 0.2 seconds after a round is charged.
    /// </summary>
    IEnumerator esperaBolaExtra() {

        yield return new WaitForSeconds(0.2f);

         StartCoroutine(jogaManual()); 

    }

    /// <summary>
    /// Button handler: it does nothing while a card is paused, starts a round when waiting, and
    /// skips to the end of the draw while one is running.
    /// </summary>
    public void onJoga() {

        if(libera()) {return;}

        if(labSts == status.modo_espera) {

            Joga();

        } else if (labSts == status.modo_jogando ) {

            labSts = status.modo_pulando;

            StopJogada();

        }  else {

            Debug.Log("Modo: "+labSts);

        }

    }



    /// <summary>
    /// Refuses to act while a card is paused or a draw is running. If credits do not cover the cost
    /// and nothing is waiting to be paid, it returns to wait mode and cancels auto play. Otherwise
    /// it charges a round when idle, or else pays a pending win or restarts through jogarAuto once
    /// podeReiniciar allows it.
    /// </summary>
    public void Joga()

    {

        if(libera() || checaBolasExtras()) {

        print("esta em pausa ou sorteando");

        print("em pausa: "+libera());

        print("Sorteado: "+checaBolasExtras());
        print("modo: "+labSts);


            return;

        }



        print("Nao esta em pausa ou sorteando");

        if(Creditos < Custo_do_Cartao && Ganho == 0) 

        {

            labSts = status.modo_espera;

            if(cr) {cancelaAuto();}

            return;

        }





 

        if (miss && allowPlay && espera == 0 && Creditos >= Custo_do_Cartao && Ganho == 0 && !allowExtra || 

        miss && allowPlay && espera == 0 && Creditos >= Custo_do_Cartao && Ganho == 0 && !allowExtra) {

            /* tira o valor da aposta de creditos */

            Creditos -= Custo_do_Cartao;

            // With 1000 credits, bet index 4 (value 5) and all 4 cards active, the cost is 20,
            // leaving 980.
            txtCreditos.text = Config.toCurrency(Creditos);

            podeReiniciar = false;

            allowPlay = false;

            miss = false;

            sndJoga.Play();

            labSts = status.modo_jogando;

            reduzirBolasAuto();

            StartCoroutine(esperaBolaExtra()); 

            txtGanho.text = Idioma.Get("GoodLuck");



        }  else if (! allowExtra){  



            if (Ganho > 0)

            {

            

                StartCoroutine(Paga());



            }  else if (podeReiniciar && cr) {

                StartCoroutine(jogarAuto());



            }  else if (podeReiniciar ) {

                StartCoroutine(jogarAuto());



            }

        }



    }

    /// <summary>
    /// A press during a payment cuts the counting animation short.
    /// </summary>
    void OnMouseDown() {

        if(cw) {aux = true;}

    }

    void OnMouseUp() {

         if(cw) {}

    }

    /// <summary>
    /// Credits Ganho in one step, with no animation, and clears the payment flags.
    /// </summary>
    void paga() {

            Creditos += Ganho;

            Ganho = 0;

            txtCreditos.text = Config.toCurrency(Creditos);

            sndPaga.Stop();

            cw = false;

            aux =false;

    }



    /// <summary>
    /// Counts the shown credits up every 0.01 seconds in steps of pgx, which is Ganho/10 in integer
    /// division when Ganho is above 10 and 1 otherwise. With Ganho 45, pgx is 4: the loop runs 12
    /// times, the display shows up to Creditos+44, and the exact total is set after the loop.
    /// </summary>
    IEnumerator Paga()

    {
        txtGanho.text = Idioma.Get("Paying");
        float aux2 = Ganho;

        float pgx = 1;



        if(Ganho>10) {pgx = Ganho/10;}



        float txc = Creditos;



        sndPaga.Play();



        cw=true;



        // In auto play aux is preset, so the count stops after one step.
        if(cr) { aux=true;}



        while  (aux2 > 0) {

            txc = txc + pgx;

            aux2 = aux2 - pgx;



            if (txc < Creditos + Ganho  ) {

            txtCreditos.text = Config.toCurrency(txc);

           } 

            yield return new WaitForSeconds(0.01f);

            if (aux) { aux2 = 0; }

        }



        Creditos += Ganho;

        Ganho = 0;

        txtCreditos.text = Config.toCurrency(Creditos);



        sndPaga.Stop();

        yield return new WaitForSeconds(1);



        aux = false;

        cw = false;



        // The board is cleared after paying so the next round starts from espera 0.
        reset();



        labSts = status.modo_espera;

    }

    /// <summary>
    /// Ignored while a card is paused; otherwise jogaManual sees parar before its next ball.
    /// </summary>
    public void StopJogada()

    {

        if(libera()) {return;}



        parar = true;

    }

    /// <summary>
    /// Finishes a round instantly. It destroys the spawned balls and, starting again from index 0,
    /// places each of the bola.Length balls at its Fim position. For each ball it checks the number
    /// against the cards, rebuilds Ganho, and opens extras from index 29 onwards just as jogaManual
    /// does. It returns to wait mode unless extras opened, and clears parar.
    /// </summary>
    void paraJogada()

    {

        GameObject[] clones = GameObject.FindGameObjectsWithTag("clone");



        foreach (GameObject cls in clones)

        {

            Destroy(cls);

        }

        espera = 0;

        for (int i = espera; i < bola.Length; i++)

        {

            clone = Instantiate(bola[i], Fim[i].transform.position, Fim[i].transform.rotation);

            clone.transform.SetParent(bola[0].transform.parent);

            clone.transform.localScale = bola[0].transform.localScale;

            clone.tag = "clone";

            var s = clone.GetComponent<BallBigBingo>();

            s.setNum(vet[espera]);

            Ganho = 0;

            if (cvs[0]) { cb1.check(vet[espera]); }

            if (cvs[1]) { cb2.check(vet[espera]); }

            if (cvs[2]) { cb3.check(vet[espera]); }

            if (cvs[3]) { cb4.check(vet[espera]); }



            // At index 29 (the 30th ball) the jackpot is switched off on the active cards; from
            // that index on, extras and pegouCheia are checked.
            if (espera == 29)

            {

                if (cvs[0]) { cb1.desativaAcumulado(); }

                if (cvs[1]) { cb2.desativaAcumulado(); }

                if (cvs[2]) { cb3.desativaAcumulado(); }

                if (cvs[3]) { cb4.desativaAcumulado(); }



            }



            if (espera > 28)

            {

                if ((cvs[0] && cb1.temExtra) || (cvs[1] && cb2.temExtra) || (cvs[2] && cb3.temExtra) || (cvs[3] && cb4.temExtra))

                {

                    

                    allowExtra = true;

                    labSts = status.modo_extra;

                    StartCoroutine(habilitaExtra());

                }





                if ((cvs[0] && cb1.Melada()) || (cvs[1] && cb2.Melada()) || (cvs[2] && cb3.Melada()) || (cvs[3] && cb4.Melada()))

                {

                    pegouCheia = true;

                }

            }

            if (cvs[0])

            {

                Ganho = Ganho + cb1.getPremio();

            }

            if (cvs[1])

            {

                Ganho = Ganho + cb2.getPremio();

            }

            if (cvs[2])

            {

                Ganho = Ganho + cb3.getPremio();

            }

            if (cvs[3])

            {

                Ganho = Ganho + cb4.getPremio();

            }



            if (desconto_extra > 0)

            {

                Ganho = Ganho - desconto_extra;

            }

            txtGanho.text = Config.toCurrency(Ganho);

            espera = espera + 1;

        }

        if(!allowExtra) {labSts = status.modo_espera;}

        parar = false;

    }



    public void autoCfg()

    {



    }

    /// <summary>
    /// Main draw. It exits at once if espera is already above 0. For each index it stops via
    /// paraJogada if asked, waits out pauses, spawns the ball and checks it against the cards. From
    /// index 29 it opens extras after the ball finishes moving and rebuilds Ganho from the cards.
    /// It then waits delays[vel] and any pause before moving on.
    /// </summary>
    IEnumerator jogaManual()

    {

        if (espera > 0) {yield break;}



        Color backaux = Color.white;



        miss = false;

        allowExtra = false;

        podeReiniciar = false;



         
        espera = 0;



        BallBigBingo b;

        while (espera < bola.Length)

        {

            // paraJogada leaves espera at bola.Length, so after the break the code below still
            // runs and sets podeReiniciar and the state.
            if (parar) {paraJogada();break;}





            while(libera()) {

                yield return 0;

            }



             sorteiaBola();
            
            



            Ganho = 0;



            if (cvs[0]) { cb1.check(vet[espera]); }

            if (cvs[1]) { cb2.check(vet[espera]); }

            if (cvs[2]) { cb3.check(vet[espera]); }

            if (cvs[3]) { cb4.check(vet[espera]); }



            if (espera == 29)

            {

                if (cvs[0]) { cb1.desativaAcumulado(); }

                if (cvs[1]) { cb2.desativaAcumulado(); }

                if (cvs[2]) { cb3.desativaAcumulado(); }

                if (cvs[3]) { cb4.desativaAcumulado(); }



            }



            if (espera > 28)

            {

                if ((cvs[0] && cb1.temExtra) || (cvs[1] && cb2.temExtra) || (cvs[2] && cb3.temExtra) || (cvs[3] && cb4.temExtra))

                {

                    allowExtra = true;



                    print("tem extra simmmmm");

                    // clone is the ball just spawned by sorteiaBola; extras open only once it has
                    // finished moving.
                    b = clone.GetComponent<BallBigBingo>();
                    while(! b.terminou) {

                        yield return 0;
                    }
                    StartCoroutine(habilitaExtra());

                }



                if ((cvs[0] && cb1.Melada()) || (cvs[1] && cb2.Melada()) || (cvs[2] && cb3.Melada()) || (cvs[3] && cb4.Melada()))

                {

                    pegouCheia = true;

                }

            }



            /* verifica quanto foi ganho */

            if (cvs[0]){Ganho += cb1.getPremio();}

            if (cvs[1]){Ganho += cb2.getPremio();}

            if (cvs[2]) {Ganho += cb3.getPremio();}

            if (cvs[3]){Ganho += cb4.getPremio();}

           


            if (desconto_extra>0 ) {Ganho -= desconto_extra;}



            yield return new WaitForSeconds(delays[vel]);



            while(libera()) {

                yield return new WaitForSeconds(0.1f);

            }

            espera += 1;



        }

        



        // Unity treats a destroyed object as false here, so the wait is skipped when the last ball
        // no longer exists.
        if(clone) {

        var ultt = clone.GetComponent<BallBigBingo>();



        while(!ultt.terminou) {

            yield return 0;

        }

        }



            txtGanho.text = Config.toCurrency(Ganho);



        if (espera >= bola.Length)

        {



            podeReiniciar = true;



          

            // When extras are open the state is left as set while drawing, so the extra phase
            // takes over.
            if (!allowExtra)

            {

           

                if (cr)

                {

                    labSts = status.modo_auto;

                }

                else

                {

                    labSts = status.modo_espera;

                }

            }

        }





    }

    /// <summary>
    /// Builds a new draw order that begins with the numbers at positions b on card a. It fills up
    /// with distinct numbers from the first 43 entries of vet, to at most 43 numbers, and shuffles
    /// only the first 29 entries. For example, 5 forced positions give 5 numbers plus up to 38 from
    /// vet.
    /// </summary>
    void forcaNumeros(CartelaBigBingo a, int[] b)

    {

        int[] pos = b;

        int[] nums = new int[b.Length];

        for (int i = 0; i < pos.Length; i++)

        {

            nums[i] = a.numeros[pos[i]];

            print("Tem que sortear: " + a.numeros[pos[i]]);

        }



        int[] resto = new int[43];

        for (int i = 0; i < resto.Length; i++)

        {

            resto[i] = vet[i];

        }



        vet = compara(nums, resto);

        print(pos.Length + "  " + vet.Length);

    }

    /// <summary>
    /// Keeps a in order and appends each entry of b not already present until the list holds 43.
    /// shuffle2 swaps only within indices 0 to 28, so with 29 or fewer entries from a, all of them
    /// land among the first 29 draws.
    /// </summary>
    int[] compara(int[] a, int[] b)

    {

        List<int> l1 = new List<int>();



        for (int i = 0; i < a.Length; i++)

        {

            l1.Add(a[i]);

        }







        for (int i = 0; i < b.Length; i++)

        {

            if (!l1.Contains(b[i]))

            {

                if (l1.Count < 43) {

                    l1.Add(b[i]);

                }



            }

        }



        int[] a1b = new int[l1.Count];

        for (int i = 0; i < l1.Count; i++)

        {

            a1b[i] = l1[i];

        }



        shuffle2(a1b,29);



        return a1b;

    }

    /// <summary>
    /// Shuffles bolas, copies all 90 entries into L1, fills a new 60-entry vet from the same four
    /// 15-number blocks as sorteiaNumeros, and shuffles vet.
    /// </summary>
    IEnumerator renumera()

    {

        var L1 = new int[90];

        var LIN1 = new List<int>();

        var LIN2 = new List<int>();

        var LIN3 = new List<int>();

        var LIN4 = new List<int>();

        vet = new int[60];

        shuffle(bolas);



        yield return new WaitForSeconds(0.05f);



        for (int i = 0; i < 90; i++)

        {

            L1[i] = bolas[i];

        }



        for (int i = 0; i < 15; i++)

        {

            LIN1[i] = L1[i];

            LIN2[i] = L1[i + 15];

            LIN3[i] = L1[i + 30];

            LIN4[i] = L1[i + 45];

            vet[i] = L1[i];

            vet[i + 15] = L1[i + 15];

            vet[i + 30] = L1[i + 30];

            vet[i + 45] = L1[i + 45];

        }

        shuffle(vet);

    }

    /// <summary>
    /// Fisher-Yates shuffle limited to the first se entries; entries from index se onwards stay in
    /// place, and a must hold at least se entries.
    /// </summary>
    void shuffle2(int[] a, int se) {



            for (var i = 0; i < se; i++)

        {

            var t = a[i];

            var r = UnityEngine.Random.Range(i, se);

            a[i] = a[r];

            a[r] = t;

        }





    }

}
