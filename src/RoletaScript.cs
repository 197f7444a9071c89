/*
 * Runs a bonus wheel. Each frame, Update checks the B key or the static stopPress flag and starts
 * rodaRoleta, which turns the object named roleta one step until stopping is requested. It then
 * snaps to the angle for the outcome drawn at Start and pays the prize through MainScript. After
 * 2.5 s it destroys every object tagged roleta and hands control back to MainScript.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RoletaScript : MonoBehaviour {

	public Database dbase;

	public int rBonus;

	public int premio;
	public int aposta;
	
	public GameObject roleta;
	
	public bool parar;
	public bool rodando;

	public Text txtPremio;
	
	public MainScript main;

    public static bool stopPress;

    public GeneratorNew2 gen;

    public int nextInt = 99;

	// Use this for initialization
	void Start () {

        // The generator is asked once, below in Start, so the outcome is fixed before the wheel
        // starts turning.
        gen = GeneratorNew2.GetInstance();


        dbase = new Database("hallo");

        // The spin speed is tied to the frame rate: 5.5 degrees a frame at 24 fps is about 132
        // degrees a second.
        Application.targetFrameRate = 24;
        roleta = GameObject.Find("roleta");

        main = GameObject.Find("Main Camera").GetComponent<MainScript>();
        rodando = true;
        txtPremio = GameObject.Find("TextPremio (2)").GetComponent<Text>();

        premio = main.GetPremio();
		
		nextInt = this.NextInt();
		txtPremio.text = this.premio.ToString();

    }
    private int NextInt()
    {
        return gen.GenerateRoleta();
    }

	void attTxt() {
		txtPremio.text = this.premio.ToString();
	}

	public IEnumerator rodaRoleta (){

			// Each call turns one step and ends; because Update starts a new call every frame, the
			// wheel keeps turning.
			if(!parar){
                roleta.transform.Rotate(new Vector3(0f,0f, 5.5f));
			}else{
				// rodando lets the stop run only once; later calls with parar set find it false
				// and do nothing.
				if(rodando) {
					rodando = false;
					Vector3 temp =  roleta.transform.eulerAngles;
					temp.z =  NumRoleta();
					roleta.transform.eulerAngles = temp;

					yield return new WaitForSeconds(0.2f);

					paga();
				}
			}
    }

	public void paga() {

		premio = rBonus;
		main.BonusPagos[2] = premio;
		txtPremio.text = this.premio.ToString();

		// rBonus has already been copied into premio, so clearing it leaves the shown and paid
		// prize intact.
		rBonus = 0;

		main.SetPremio(premio);
		
		StartCoroutine (Sai());
	}

	public IEnumerator Sai (){

		yield return new WaitForSeconds(2.5f);

		variaveis.curScene = variaveis.mainScene;

		GameObject[] objs = GameObject.FindGameObjectsWithTag("roleta");

        foreach(GameObject o in objs){
			Destroy(o); 
        }

        // stopPress is static, so it is cleared here; otherwise the next wheel's onKey would stop
        // it at once.
        RoletaScript.stopPress = false;
        main.ExitRoleta();
	}

	/// <summary>
	/// Only sets the static flag; onKey turns it into parar on the next frame.
	/// </summary>
	void Parar () {

        stopPress = true;
    }

	
	public void onKey()
	{
		if(Input.GetKeyDown(KeyCode.B))
		{
			parar = true;
		}
        if (stopPress) { 
            parar = true;
        }
	}

    public float NumRoleta() {

        // Example: premio 50 and nextInt 3 give rBonus 200 and an angle of 45. Each index adds 15
        // degrees, so 0 to 23 cover the circle; any other index keeps angle 0 but still multiplies
        // the prize.
        this.rBonus = this.premio * (nextInt + 1);
        float rot = 0f;

        switch (nextInt)
        {
            case 0: rot = 0f; break;
            case 1: rot = 15f; break;
            case 2: rot = 30f; break;
            case 3: rot = 45f; break;
            case 4: rot = 60f; break;
            case 5: rot = 75f; break;
            case 6: rot = 90f; break;
            case 7: rot = 105f; break;
            case 8: rot = 120f; break;
            case 9: rot = 135f; break;
            case 10: rot = 150f; break;
            case 11: rot = 165f; break;
            case 12: rot = 180f; break;
            case 13: rot = 195f; break;
            case 14: rot = 210f; break;
            case 15: rot = 225f; break;
            case 16: rot = 240f; break;
            case 17: rot = 255f; break;
            case 18: rot = 270f; break;
            case 19: rot = 285f; break;
            case 20: rot = 300f; break;
            case 21: rot = 315f; break;
            case 22: rot = 330f; break;
            case 23: rot = 345f; break;
        }

        return rot;
    }

	void Update ()
	{
	    
		onKey();
		
		attTxt();
		StartCoroutine (rodaRoleta());
	}
}
