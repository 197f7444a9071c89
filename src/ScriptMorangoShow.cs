using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bonus round with 12 strawberries. Each one holds a prize type from moraPrizes, and type 6 or
/// higher is the losing one that ends the round.
/// </summary>
public class ScriptMorangoShow : MonoBehaviour
{

    public GameObject seletor;

    public Vector2 morPos; //POSIÇÃO ORIGINAL DO SELETOR
    public float stX;                    //PONTO DO X INICIAL
    float fpp;                 //PONTO DO Y INICIAL
    public float mX;           //FIM DO X DE CADA CARACTERE
    float fpq;            //FIM DO Y DO SELETOR
    public int morIndex = 0;    //INDEX DO SELETOR
    public Text[] premios = new Text[12];                   //ARRAY DE TEXTOS CONTENDO O TEXTO E PREMIOS POR CARACTERE
    public Text     txtCredito,                             //TEXTO DE CRÉDITO EM MAIN SCRIPT
                    txtBonus,                               //TEXTO DE BÔNUS, I.E. PREMIO AGREGADO NESTE ROUND
                    txtPremio;                              //EXIBIÇÃO DO VALOR DO PRÊMIO TOTAL ACUMULADO AQUI
    public Animator[] morango = new Animator[12];          //ARRAY DE ANIMATORS DOS MORANGOS
    public bool[] aberto = new bool[12];                          //ARRAY QUE INDICA SE AQUELE MORANGO FOI ABERTO

    public int[] moraPrizes;                                    //ARRAY DE 'TIPO DE PRÊMIOS'. CADA ITEM DEVE SER 6 IGUAL 'PERDEU', OU OUTRO NÚMERO INDEXANDO UM PRÊMIO
    public int[] moraPrizeValues;                               //ARRAY DE VALORES 'REAIS' DE PRÊMIO ACIMA
    public int moraPremio;                                      //PRÊMIO DE MORANGO ATUAL NO ROUND
    public MainScript main;
    public bool abrindo = false;                                //FLAG DE QUE UM MORANGO ESTÁ ABRINDO. SETADA COMO TRUE NO ABRIR, E SETADA FALSE QUANDO O ABRIR_FIM ESTÁ TERMINANDO.
    public int curPremio = 0;                                   //PREMIO ATUAL EM CADA MORANGO

    public int escolhas = 0;

    public Database dbase = new Database("hallo");

    public AudioSource sndFim, sndPremio;

    /// <summary>
    /// Each position i swaps with a random index from i to the end, because Random.Range with ints
    /// excludes the maximum. This gives an unbiased shuffle of the whole array.
    /// </summary>
    private void shuffle(int[] a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            int t = a[i];
            int r = UnityEngine.Random.Range(i, a.Length);
            a[i] = a[r];
            a[r] = t;
        }
    }
    void Start()
    {
        Application.targetFrameRate = 24;                       //ACABA COM VIDEO MONTAGE NA VELOCIDADE DAS ANIMAÇÕES

        main = GameObject.Find("Main Camera").GetComponent<MainScript>();   //PREENCHE A CLASS DE MAINSCRIPT
        // Indexed by prize type. Type 6 maps to 0, so a losing strawberry adds nothing.
        moraPrizeValues = new int[] { 2 , 5 , 10 , 20 , 50 , 100 , 0};      //TANTO FAZ VALORES A QUANTIDADE DE VEZES QUE SIGNIFICAM O PRÊMIO ESCOLHIDO

        // Default layout: two each of types 0 to 4, one type 5 and a single loser. It stays in use
        // when no branch below replaces it, for example when bonusToCall[0] is 1.
        moraPrizes = new int[] { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 6 }; //OBS: PENA QUE O UNITY NÃO PODE RECEBER CAMPOS PRE-SETADOS DEFINIDOS PARA ESSES ARRAYS

        if(dbase.downDificult(0))
        {
            moraPrizes = new int[] { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 6 }; 
        }
        else
        {
            // With value 2 there are always three losers. Value 3 or more gives five losers and
            // removes types 4 and 5.
            if(main.bonusToCall[0] == 2)
            {
                // r is 0 to 9, so r > 6 (7, 8 or 9) keeps the type 5 prize in 3 of 10 rounds.
                int r = UnityEngine.Random.Range(0, 10);
                if (r > 6)
                {
                    moraPrizes = new int[] { 0, 0, 1, 1, 2, 2, 3, 6, 4, 6, 5, 6 };
                }
                else
                {
                    moraPrizes = new int[] { 0, 0, 1, 1, 2, 2, 3, 3, 4, 6, 6, 6 };
                }
            }
            else if(main.bonusToCall[0] > 2)
            {
                moraPrizes = new int[] { 0, 0, 1, 1, 2, 2, 3, 6, 6, 6, 6, 6 };
            }
        }

        sndFim = GameObject.Find("sndFim").GetComponent<AudioSource>();
        sndPremio = GameObject.Find("sndPremio").GetComponent<AudioSource>();

        // Must run after the layout is chosen, because every branch above replaces the array.
        shuffle(moraPrizes);                                                //DAQUI PARA BAIXO, JÁ PODEMOS EXECUTAR A PARTE DE BUILD, POIS OS PRÊMIOS ESTÃO DEFINIDOS COMO SORTEADO
        for (int i = 0; i < 12;i++) //PREENCHE ARRAYS. ANIMATOR E TEXTO DEVEM ESTAR NESSES ARRAYS. SEMELHANTE COM ARRAY DE FRUTAS
        {
            morango[i] = GameObject.Find("morango_" + i).GetComponent<Animator>();
            premios[i] = GameObject.Find("txtPremio_" + i).GetComponent<Text>();
            premios[i].text = string.Empty;
        }

        
        seletor = GameObject.Find("morsel");    //PREENCHE REFERÊNCIA DO SELETOR
        seletor.SetActive(main.keyboard);            //SE KEYBOARD ESTIVER DESLIGADO EM MAIN SCRIPT, AQUI SERÁ DESLIGADO

        txtBonus.text = "0";                    //PREMIO 'BONUS' DE CADA RODADA DEIXADO EM ZERO COMO INICIAL
        // Grid origin and limits. Columns sit at x = -2.324, -0.724, 0.876, 2.476 and rows at y =
        // 1.279, -0.321, -1.921, giving 4 x 3 = 12 cells.
        stX = -2.324f;
        fpp = 1.279f;
        mX = 2.47f;
        fpq = -1.925f;

        morPos.x = stX;
        morPos.y = fpp;
        seletor.transform.position = morPos;

        morIndex = 0;

    }//FIM DE START

    private void Abrir() //ABRE MORANGO COM INDEXAÇÃO NORMAL
    {
        escolhas++;
        // The first pick can never lose. A losing slot is swapped with the first winning slot
        // found before it opens.
        if(escolhas == 1 && moraPrizes[morIndex] >= 6)
        {
            bool ok = false;
            for(int i = 0; i < 11 && !ok; i++)
            {
                if(moraPrizes[i] < 6)
                {
                    int meuBem = moraPrizes[morIndex];
                    moraPrizes[morIndex] = moraPrizes[i];
                    moraPrizes[i] = meuBem;
                    ok = true;

                    Debug.Log("NÃO DEIXOU PERDER NA PRIMEIRA ESCOLHA");
                }
            }
        }

        // Reopening an already opened strawberry does nothing, and abrindo stays false.
        if (!aberto[morIndex])
        {
            aberto[morIndex] = true;
            abrindo = true;
            // A loser never clears abrindo, so input stays blocked until Sai leaves the round.
            if (moraPrizes[morIndex] >= 6)
            {
                sndFim.Play();
                morango[morIndex].SetInteger("state", 2);
                if (moraPremio > 0)
                {
                    StartCoroutine(paga());
                }
                else
                {
                    StartCoroutine(Sai());
                }
            }
            else
            {
                sndPremio.Play();
                morango[morIndex].SetInteger("state", 1);
                // Example: type 3 (value 20) with apBet 2 and bonusToCall[0] 3 adds 120.
                int addPremio = moraPrizeValues[moraPrizes[morIndex]] * main.apBet * main.bonusToCall[0]; //MULTIPLICA PREMIO COM APBET E CAIXA
                moraPremio += addPremio;
                curPremio = addPremio;                              //PREMIO ATUAL SENDO INDICADO, PARA 'PREENCHER' MORANGO

                Debug.Log("Valor no Morango: " + addPremio);
            }

        }
    }//FIM DE ABRE

    public IEnumerator paga()
    {
        main.IncreasePremio(moraPremio);
        main.BonusPagos[0] = moraPremio;
        yield return StartCoroutine(Sai());
    }

    private void AbrirFim() //TERMINANDO DE ARRUMAR A PARTE DE TERMINAR QUE SETA O TEXTO DE PREMIO NO SEU LOCAL.
    {
        // Runs every frame. It acts only when the prize animation (state 1) has finished, then
        // shows the totals and clears abrindo so input is accepted again.
        if (morango[morIndex].GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !morango[morIndex].IsInTransition(0) && morango[morIndex].GetInteger("state") == 1)
        {
            txtBonus.text = moraPremio.ToString();
            // Written once, so a later curPremio never overwrites an opened strawberry's value.
            if(premios[morIndex].text == string.Empty)
            {
                premios[morIndex].text = curPremio.ToString();
            }

            abrindo = false;

        }
    }

    private void MoveSeletor() //MOVE SELETOR DE MORANGO NA POSIÇÃO DESEJADA
    {
        seletor.transform.position = morPos;
    }

    private void AtualizaTextos() //ATUALIZA EXIBIÇÃO DO PRÊMIO E DOS CRÉDITOS
    {
        txtPremio.text = main.GetPremio().ToString();
        txtCredito.text = main.credito.ToString();
    }

    public IEnumerator Sai()
    {
        // The 2.5 s wait lets the losing animation and sound play before the objects tagged
        // "morango" are destroyed.
        yield return new WaitForSeconds(2.5f);
        //SCENE CORP MORANGOS
        GameObject[] fon = GameObject.FindGameObjectsWithTag("morango");
        foreach(GameObject go in fon)
        {
            Destroy(go);
        }
        variaveis.curScene = variaveis.mainScene;
        main.ExitMorango();
    }
    void SelecionaMorango(int a)
    {
        morIndex = a;
        // Converts the index to grid position: 4 columns, 1.6 units apart. Example: a = 6 gives x
        // = 0.876, y = -0.321.
        morPos.x = stX + a % 4 * 1.6f;
        morPos.y = fpp - a / 4 * 1.6f;
        if (seletor != null)
        {
            seletor.SetActive(true);
            seletor.transform.position = morPos;
        }
    }

    /// <summary>
    /// The selector moves only when nothing is opening. The open itself waits 0.1 s and checks
    /// abrindo again.
    /// </summary>
    void abre_no_touch(int a)
    {
        if (!abrindo)
            SelecionaMorango(a);

        StartCoroutine(AbrirComAtraso(a));
    }

    IEnumerator AbrirComAtraso(int a)
    {
        yield return new WaitForSeconds(0.1f);
        if (!abrindo)
        {
            // Reassigned because key presses during the delay can move morIndex.
            morIndex = a;
            Abrir();
        }
    }

    private void DetectaTeclas() //SE O BOTÃO 'B', ABRE MORANGO NORMALMENTE; COM AS OUTRAS TECLAS, MUDA SELETOR.
    {
        if (!abrindo && Input.GetKeyDown(KeyCode.B))
        {
            Abrir();
        }
        // && binds tighter than ||, so each key counts only while nothing is opening. Any of the
        // nine keys advances one cell.
        if (!abrindo && Input.GetKeyDown(KeyCode.Y) || !abrindo && Input.GetKeyDown(KeyCode.J) || !abrindo && Input.GetKeyDown(KeyCode.H) || !abrindo && Input.GetKeyDown(KeyCode.M) || !abrindo && Input.GetKeyDown(KeyCode.N) || !abrindo && Input.GetKeyDown(KeyCode.G) || !abrindo && Input.GetKeyDown(KeyCode.T) || !abrindo && Input.GetKeyDown(KeyCode.F) || !abrindo && Input.GetKeyDown(KeyCode.V))
        {
            //MORANGO SELETOR
            if(seletor != null)
            {
                seletor.SetActive(true);
            }
            // 0.876 < 2.47 moves right. At 2.476 the selector wraps to the next row.
            if (morPos.x < mX)
            {
                morPos.x = morPos.x + 1.6f;
                morIndex++;
            }
            else
            {
                // fpq + 1.6 = -0.325, so rows at 1.279 and -0.321 step down. Leaving the bottom
                // row returns to cell 0.
                if (morPos.y > fpq + 1.6f)
                {
                    morPos.x = stX;
                    morPos.y = morPos.y - 1.6f;
                    morIndex++;
                }
                else
                {
                    morPos.x = stX;
                    morPos.y = fpp;
                    morIndex = 0;
                }
            }
            MoveSeletor();
        }
    }//FIM DE DETECTA CONTROLE/TECLA
    void Update()
    {
        // AbrirFim runs before DetectaTeclas, so an opening that finishes frees input in the same
        // frame.
        AbrirFim();                                  //UPDATE DO ESTADO ATUAL DO MORANGO
        AtualizaTextos();                                  //ATUALIZA PRÊMIOS
        DetectaTeclas();                                  //DETECTA TECLAS PRESSIONADAS PARA MUDAR MORANGO,
    }
}
