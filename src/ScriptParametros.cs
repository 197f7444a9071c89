/*
 * Shows and edits the admin parameters kept in a Database: a difficulty slider, an
 * accumulation-percentage slider, and minimum, current and maximum values for three accumulators.
 * Start finds every widget by scene name, opens the database, hooks the slider listeners and then
 * fills the screen through loadParams. Each frame Update polls keys: N saves, Y reloads from the
 * database and discards edits, B leaves the screen. Salva parses all nine text fields before
 * writing anything, so one bad entry leaves every stored value unchanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ScriptParametros : MonoBehaviour
{

    public Slider sldDif;
    public Slider sldPerce;

    public InputField txtAcu1Min, txtAcu2Min, txtAcu3Min, txtAcu1Atu, txtAcu2Atu, txtAcu3Atu, txtAcu1Max, txtAcu2Max, txtAcu3Max;

    public Text txtRet, txtPer, txtSigla;

    public Database dbase;
    void Start()
    {
        // Every widget is looked up by object name; a missing or renamed object makes GetComponent
        // fail here, and later methods expect all these fields to be set.
        sldDif = GameObject.Find("slDificul").GetComponent<Slider>();
        sldPerce = GameObject.Find("sldPer").GetComponent<Slider>();

        txtRet = GameObject.Find("TextRet").GetComponent<Text>();
        txtPer = GameObject.Find("TextPerAcu").GetComponent<Text>();
        txtSigla = GameObject.Find("TextSigla").GetComponent<Text>();
        txtAcu1Min = GameObject.Find("TextAcum1Min").GetComponent<InputField>();
        txtAcu2Min = GameObject.Find("TextAcum2Min").GetComponent<InputField>();
        txtAcu3Min = GameObject.Find("TextAcum3Min").GetComponent<InputField>();
        txtAcu1Atu = GameObject.Find("TextAcum1Atu").GetComponent<InputField>();
        txtAcu2Atu = GameObject.Find("TextAcum2Atu").GetComponent<InputField>();
        txtAcu3Atu = GameObject.Find("TextAcum3Atu").GetComponent<InputField>();
        txtAcu1Max = GameObject.Find("TextAcum1Max").GetComponent<InputField>();
        txtAcu2Max = GameObject.Find("TextAcum2Max").GetComponent<InputField>();
        txtAcu3Max = GameObject.Find("TextAcum3Max").GetComponent<InputField>();


        // GetAdmin runs before loadParams, which reads dbase values straight after.
        dbase = new Database("hallo");
        dbase.GetAdmin();

        // Listeners are added before loadParams sets the slider values, so a value that changes
        // there also fires them and refreshes the labels.
        sldDif.onValueChanged.AddListener(OnDifChanged);
        sldPerce.onValueChanged.AddListener(OnPerceChanged);

        loadParams();
    }

    void loadParams()
    {
        txtSigla.text = dbase.pegaSigla();

        sldDif.value = (float)(dbase.dificul());
        sldPerce.value = (float)dbase.acupor;

        // The cast truncates, so a difficulty slider at 35.7 becomes 35 and shows "65%".
        int total_retencao = 100 - (int)sldDif.value; //retencao = 100 - dificuldade
        txtRet.text = total_retencao.ToString() + "%";
        // "F2" formats with two decimals in the current culture, and double.TryParse in LeCampo
        // reads it back the same way.
        txtPer.text = dbase.acupor.ToString("F2");


        txtAcu1Min.text = dbase.acum1ini.ToString("F2");
        txtAcu2Min.text = dbase.acum2ini.ToString("F2");
        txtAcu3Min.text = dbase.acum3ini.ToString("F2");

        txtAcu1Max.text = dbase.acum1max.ToString("F2");
        txtAcu2Max.text = dbase.acum2max.ToString("F2");
        txtAcu3Max.text = dbase.acum3max.ToString("F2");

        // Current values are read by index 0 to 2, the same indices Salva passes to SetAcumulado.
        txtAcu1Atu.text = dbase.GetAcumulado(0).ToString("F2");
        txtAcu2Atu.text = dbase.GetAcumulado(1).ToString("F2");
        txtAcu3Atu.text = dbase.GetAcumulado(2).ToString("F2");
    }
    public void Salva() //método pra guardar valores diretamente no banco de dados
    {
        // Every field is read first. If one is empty or non-numeric, nothing is stored and that
        // field gets the focus.
        double a1, a2, a3, i1, i2, i3, m1, m2, m3;
        // The || chain stops at the first bad field in the order current, minimum, maximum, so
        // only that field takes the focus.
        if (!LeCampo(txtAcu1Atu, out a1) || !LeCampo(txtAcu2Atu, out a2) || !LeCampo(txtAcu3Atu, out a3) ||
            !LeCampo(txtAcu1Min, out i1) || !LeCampo(txtAcu2Min, out i2) || !LeCampo(txtAcu3Min, out i3) ||
            !LeCampo(txtAcu1Max, out m1) || !LeCampo(txtAcu2Max, out m2) || !LeCampo(txtAcu3Max, out m3))
        {
            Debug.LogWarning("Parametros: invalid numeric field, nothing was saved.");
            return;
        }

        // Reached only when all nine parses succeed; slider values are stored as they stand, with
        // difficulty truncated to int.
        dbase.SetAcumulado(0, a1);
        dbase.SetAcumulado(1, a2);
        dbase.SetAcumulado(2, a3);

        dbase.SetAcum1Ini(i1);
        dbase.SetAcum2Ini(i2);
        dbase.SetAcum3Ini(i3);

        dbase.SetAcum1Max(m1);
        dbase.SetAcum2Max(m2);
        dbase.SetAcum3Max(m3);

        dbase.SetAcuPor(sldPerce.value);
        dbase.SetDificul((int)sldDif.value);
    }

    /// <summary>
    /// Both slider listeners forward here; the labels show the live slider values, not what is
    /// saved.
    /// </summary>
    public void onValueChanged() //atualiza os valores em tempo real na tela
    {
        int total_retencao = 100 - (int)sldDif.value;
        txtRet.text = total_retencao.ToString() + "%";
        // Unlike loadParams, which shows dbase.acupor, this shows the slider value that Salva will
        // store.
        txtPer.text = sldPerce.value.ToString("F2");
    }

    /// <summary>
    /// Destroys every object tagged "parametros" after 0.1 s and returns curScene to mainScene;
    /// edits not saved with N are not written.
    /// </summary>
    public IEnumerator Sai()
    {
        yield return new WaitForSeconds(0.1f);
        //SCENE CORP PARAMETROS
        GameObject[] fon = GameObject.FindGameObjectsWithTag("parametros");
        foreach (GameObject go in fon)
        {
            Destroy(go);
        }
        variaveis.curScene = variaveis.mainScene;
    }
    /// <summary>
    /// GetKeyDown is true only on the frame the key goes down, so each press acts once; the three
    /// checks are independent and all run if pressed together.
    /// </summary>
    public void OnKeys()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {
            Salva();
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            loadParams();
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            StartCoroutine(Sai());
        }
    }

    public void DrawTexts()
    {
    }
    void Update()
    {
        this.DrawTexts();
        this.OnKeys();
    }

    private void OnDifChanged(float valor)
    {
        onValueChanged();
    }

    private void OnPerceChanged(float valor)
    {
        onValueChanged();
    }

    private bool LeCampo(InputField campo, out double valor)
    {
        // On failure valor is 0 and the field is given input focus so the user can correct it.
        if (double.TryParse(campo.text, out valor))
            return true;
        campo.ActivateInputField();
        return false;
    }
}
