using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Operator screen for difficulty, accumulation percentage and three accumulators, each with
/// minimum, current and maximum values.
/// </summary>
public class ScriptParametros : MonoBehaviour
{

    public Slider sldDif;
    public Slider sldPerce;

    public InputField txtAcu1Min, txtAcu2Min, txtAcu3Min, txtAcu1Atu, txtAcu2Atu, txtAcu3Atu, txtAcu1Max, txtAcu2Max, txtAcu3Max;

    public Text txtRet, txtPer, txtSigla;

    public Database dbase;
    void Start()
    {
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


        dbase = new Database("hallo");
        dbase.GetAdmin();

        // Listeners are added before loadParams, so setting the slider values there also refreshes
        // the labels.
        sldDif.onValueChanged.AddListener(OnDifChanged);
        sldPerce.onValueChanged.AddListener(OnPerceChanged);

        loadParams();
    }

    void loadParams()
    {
        txtSigla.text = dbase.pegaSigla();

        sldDif.value = (float)(dbase.dificul());
        sldPerce.value = (float)dbase.acupor;

        // Retention is 100 minus difficulty. Difficulty 85 shows "15%", and the cast drops any
        // fraction.
        int total_retencao = 100 - (int)sldDif.value; //retencao = 100 - dificuldade
        txtRet.text = total_retencao.ToString() + "%";
        // "F2" formats with two decimals in the current culture, and double.Parse in Salva reads
        // it back the same way.
        txtPer.text = dbase.acupor.ToString("F2");


        txtAcu1Min.text = dbase.acum1ini.ToString("F2");
        txtAcu2Min.text = dbase.acum2ini.ToString("F2");
        txtAcu3Min.text = dbase.acum3ini.ToString("F2");

        txtAcu1Max.text = dbase.acum1max.ToString("F2");
        txtAcu2Max.text = dbase.acum2max.ToString("F2");
        txtAcu3Max.text = dbase.acum3max.ToString("F2");

        txtAcu1Atu.text = dbase.GetAcumulado(0).ToString("F2");
        txtAcu2Atu.text = dbase.GetAcumulado(1).ToString("F2");
        txtAcu3Atu.text = dbase.GetAcumulado(2).ToString("F2");
    }
    public void Salva() //método pra guardar valores diretamente no banco de dados
    {
        // double.Parse throws on an empty or non-numeric field, and the setters after that field
        // are then skipped.
        dbase.SetAcumulado(0, double.Parse(txtAcu1Atu.text));
        dbase.SetAcumulado(1, double.Parse(txtAcu2Atu.text));
        dbase.SetAcumulado(2, double.Parse(txtAcu3Atu.text));

        dbase.SetAcum1Ini(double.Parse(txtAcu1Min.text));
        dbase.SetAcum2Ini(double.Parse(txtAcu2Min.text));
        dbase.SetAcum3Ini(double.Parse(txtAcu3Min.text));

        dbase.SetAcum1Max(double.Parse(txtAcu1Max.text));
        dbase.SetAcum2Max(double.Parse(txtAcu2Max.text));
        dbase.SetAcum3Max(double.Parse(txtAcu3Max.text));

        // The slider values are stored only here, so moving a slider changes just the labels until
        // N is pressed.
        dbase.SetAcuPor(sldPerce.value);
        dbase.SetDificul((int)sldDif.value);
    }

    public void onValueChanged() //atualiza os valores em tempo real na tela
    {
        int total_retencao = 100 - (int)sldDif.value;
        txtRet.text = total_retencao.ToString() + "%";
        txtPer.text = sldPerce.value.ToString("F2");
    }

    /// <summary>
    /// Removes every object tagged "parametros" and returns to the main scene.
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
    /// N saves, Y reloads from the database and discards unsaved edits, B leaves.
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
}
