using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CfgAutoGen : MonoBehaviour
{
    public Toggle todas;
    public Text txtQntBolasExtras;
    public int qntExtras;
    /// <summary>
    /// This is not saved with the scene, so it must be set from code before the panel is enabled.
    /// </summary>
    [System.NonSerialized]
    public int maxExtras;

    private bool ignorarToggle;

    private void OnEnable()
    {
        txtQntBolasExtras.text = qntExtras.ToString();
        if (qntExtras == maxExtras) todas.isOn = true;
        ignorarToggle = false;
    }

    public void togleMax(bool a)
    {
        if (ignorarToggle == false)
        {
            if (a)
            {
                qntExtras = maxExtras;
                txtQntBolasExtras.text = maxExtras.ToString();
            }
            else
            {
                qntExtras = 0;
                txtQntBolasExtras.text = "0";
            }
        }
        
        // The flag covers only one toggle callback; clearing it here lets the next user click on
        // the toggle apply again.
        ignorarToggle = false;
    }

    public void cUp()
    {
        // Raises the flag only when the toggle change below will fire togleMax, so that it leaves
        // the count alone instead of resetting it to the maximum or zero.
        ignorarToggle = qntExtras >= maxExtras && !todas.isOn;
        if (qntExtras < maxExtras)
        {
            qntExtras++;
            txtQntBolasExtras.text = qntExtras.ToString();
        }
        else
        {
            todas.isOn = true;
        }
    }

    public void cDn()
    {
        ignorarToggle = false;
        if (qntExtras > 0)
        {
            qntExtras--;
            txtQntBolasExtras.text = qntExtras.ToString();
        }
        if (qntExtras < maxExtras)
        {
            ignorarToggle = todas.isOn;
            todas.isOn = false;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
