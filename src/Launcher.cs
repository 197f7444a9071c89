/*
 * Runs the kiosk app's startup sequence. It waits until the update server answers, returns any
 * prize left pending by an interrupted game, turns the club name into server addresses, and then
 * moves to the next scene. Control runs Start → Creds, which retries each second, → Init. From
 * Init it goes either to the language and club screens on first run or to SyncClube with the saved
 * club, then SyncClube → GetLocaleServerByClube → VerificaProtocoloServidor → VerificaStatus or
 * the Login scene. The erroClube flag and clubeUi's active state decide whether the protocol retry
 * loop continues. serverUpdate is replaced by the club lookup, so the later update check goes to
 * the club's host. When a step fails, the club screen opens with a message in ErrMsg and btnSend
 * is turned back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Leguar.TotalJSON;

public class Launcher : MonoBehaviour {

    public GameObject msgUi;

    public GameObject clubeUi;

    public GameObject otherOS;
    public SubmitInputField txtClube;

    public Text ErrMsg;

    public Text txtTit;

    public Button btnSend;

    // tentativas seguidas sem resposta do servidor de atualizacao
    private int tentativasSemResposta;

    // trava de log: reclama so UMA vez se o txtTit nao estiver ligado
    private bool avisouTxtTitNulo;

    // nome do clube da ultima busca
    private string err;

    // a busca do clube falhou e a tela do clube esta aberta de novo
    private bool erroClube;

    // protocolo minimo exigido do servidor do clube
    private const int protocoloMinimo = 3;

    // limites do LockCheck ja vieram do verificar_status.php
    private bool valoresDoServidor;

    public string serverUpdate = "https://game-portal.example/apk/";
    /// <summary>
    /// Ends in "?" so query parameters are appended straight after it.
    /// </summary>
    public string urlClube = "https://game-portal.example/apk/getClub8.php?";

    /// <summary>
    /// Sent as the v= parameter in both club queries.
    /// </summary>
    public int apkVer = 150;

	/// <summary>
	/// Stays empty until VerificaStatus receives an update reply with a download path; updateApp
	/// opens whatever it holds.
	/// </summary>
	private string linkToUpdate = string.Empty;
    private string endpoint = "1234";
    /// <summary>
    /// Copied into variaveis.UsarKiosky once the update server has answered.
    /// </summary>
    public bool AtivarKiosky = true;

    public int GetCentavosBingo()
    {
        // Returns 10 when the key has never been stored.
        return PlayerPrefs.GetInt("hallo-centavos_bingo", 10);
    }

    /// <summary>
    /// Keeps only the digits of Application.version and parses them, so "1.5.0" gives "150" and
    /// returns 150; "1.10.2" and "11.0.2" both give 1102; a version with no digits, or a digit
    /// string too long for int, returns 0.
    /// </summary>
    public static int VersaoAtualizacao()
    {
        string s = string.Empty;
        foreach (char c in (Application.version ?? ""))
        {
            if (c >= '0' && c <= '9')
                s += c;
        }
        int v;
        return s.Length > 0 && int.TryParse(s, out v) ? v : 0;
    }

    /// <summary>
    /// Aguarda o servidor de atualizacao responder; depois mostra o
    /// Welcome2 e segue para o Init.
    /// </summary>
    System.Collections.IEnumerator Creds()
    {
        // Only whether a reply arrives matters here; the body is ignored.
        string url = serverUpdate + "UpdateKioski2017.php?version=" + VersaoAtualizacao();
        var request = new HTTPRequest(new Uri(url));
        yield return request.Send();
        // A null Response means no reply at all; an HTTP error status still counts as answered and
        // lets startup continue.
        if (request.Response == null)
        {
            tentativasSemResposta++;
            // Throttles the log to the first three misses and then only every 30th.
            if (tentativasSemResposta <= 3 || tentativasSemResposta % 30 == 0)
            {
                Debug.Log("[Launcher] sem resposta de " + url + " (" + tentativasSemResposta + "x): estado=" + request.State
                    + (request.Exception != null ? " erro=" + request.Exception.Message : string.Empty));
            }
            yield return new WaitForSeconds(1f);
            SetTitulo(Idioma.Get("WaitingConnection"));
            // Starts a fresh coroutine and ends this one instead of looping; the miss counter
            // lives in a field so it carries across those instances.
            StartCoroutine(Creds());
            yield break;
        }

        // Reset so a later outage again logs its first three misses.
        tentativasSemResposta = 0;
        variaveis.UsarKiosky = AtivarKiosky;
        SetTitulo(Idioma.Get("Welcome2"));
        yield return new WaitForSeconds(1f);
        Init();
    }

    /// <summary>
    /// Leaves the title unchanged when txtTit is not linked and logs that only once per Launcher
    /// instance.
    /// </summary>
    private void SetTitulo(string s)
    {
        if (txtTit != null)
            txtTit.text = s;
        else if (!avisouTxtTitNulo)
        {
            avisouTxtTitNulo = true;
            Debug.LogError("[Launcher] txtTit nao esta ligado na cena Start (dados do Inspector perdidos?). Reabra Assets/Scenes/Start.unity sem salvar.");
        }
    }

    private void Init()
    {
        // premio de uma partida interrompida que ainda nao voltou pro credito
        int pendente = PlayerPrefs.GetInt("premio", 0) * Mathf.Max(1,
            variaveis.CurrentGameCoin);
        // The pending amount is the stored prize times the current coin, with the coin raised to
        // at least 1: a prize of 5 with coin 0 gives 5, and with coin 10 gives 50.
        if (pendente > 0)
        {
            int creds = PlayerPrefs.GetInt("Credits", 0);

            // se o premio ja estava no credito, nao devolve de novo -
            // senao duplica.
            bool temBase = PlayerPrefs.HasKey("premioBaseCredito");
            int baseCred = PlayerPrefs.GetInt("premioBaseCredito", 0);
            // The prize counts as already credited only when a base was saved and the credits
            // reach base plus prize. With base 100 and pending 50, credits of 150 are just
            // cleared, while credits of 120 become 170. Without the base key the prize is always
            // added.
            bool jaNoCredito = temBase && (creds >= baseCred + pendente);
            Debug.Log("Premio pendente: " + pendente + " Creditos: " + creds
                + " Base: " + (temBase ? baseCred.ToString() : "-")
                + (jaNoCredito ? " -> ja estava no credito, so' limpa" : " -> devolve"));
            if (!jaNoCredito)
            {
                GlobalDatabase.Instance.Credits = creds + pendente;
                new Database("hallo").IncreasePremiado(pendente);
            }
            // Both keys are cleared on either branch, so the next launch cannot return the same
            // prize again.
            PlayerPrefs.SetInt("premio", 0);
            PlayerPrefs.DeleteKey("premioBaseCredito");
            PrefsDisco.Salvar();
        }

        WatchDog.RestorePremio();

        ConfiguraTela();

        // "nnnn" is the marker for no saved club.
        string oClube = PlayerPrefs.GetString("ClubeSalvo", "nnnn");
        if (oClube == "nnnn")
        {
            // 1o login apos instalar: abre a tela do idioma antes da
            // tela do clube
            TelaIdiomaInicial.Mostrar(AbreTelaClube);
        }
        else
        {
            // With a saved club the lookup starts directly and the club screen is not shown.
            StartCoroutine(SyncClube(PlayerPrefs.GetString("ClubeSalvo")));
            print("clube atual: " + PlayerPrefs.GetString("ClubeSalvo"));
        }

        // Provisional LockCheck limits, set before any club reply arrives. VerificaStatus
        // overwrites them when the status reply has at least four fields. maxCredit is the stored
        // credits plus 100.
        int credit = PlayerPrefs.GetInt("Credits");
        LockCheck.instance.uPass = PlayerPrefs.GetString("ConfigurationPassword", "aaa");
        LockCheck.instance.maxCredit = credit + 100;
        LockCheck.instance.valor = -500000;
    }

    void Start()
    {
        // Creds drives the rest of startup.
        StartCoroutine(Creds());
    }

    void Awake()
    {
    }

    /// <summary>
    /// Button handler for the club screen. The send button stays disabled while the lookup runs,
    /// and the failure branches of SyncClube, GetLocaleServerByClube and VerificaProtocoloServidor
    /// turn it back on.
    /// </summary>
    public void FindClube()
    {
        if (txtClube.text.Length > 0)
        {
            StartCoroutine(SyncClube(txtClube.text));
            ErrMsg.text = string.Empty;
            btnSend.interactable = false;
        }
        else
        {
            btnSend.interactable = true;
            
            ErrMsg.text = Idioma.Get("TypeClubToContinue");
        }
    }

    IEnumerator SyncClube(string clube)
    {

        // err holds the name being looked up; it is the value later saved as ClubeSalvo.
        err = clube;
        string urlTmp = urlClube + "s=7&name=" + clube + "&sn=000000&v=" + apkVer.ToString();
        var request = new HTTPRequest(new Uri(urlTmp));
        yield return request.Send();
        if (request.Response == null)
        {
            // Unlike the parse failures, this branch neither sets erroClube nor reopens the club
            // screen.
            ErrMsg.text = "ErroB: " + urlTmp;
            btnSend.interactable = true;
        }
        else
        {
            var result = request.Response.DataAsText.Trim();
            print(urlTmp + " " + result);
            JSON j = null;
            // Parse exceptions are swallowed, leaving j null for the check below.
            try { j = JSON.ParseString(result); } catch { }
            if (j == null)
            {
                erroClube = true;
                clubeUi.SetActive(true);
                btnSend.interactable = true;
                ErrMsg.text = Idioma.Get("UnknownJsonError");
                yield break;
            }
            int error = j.GetInt("error");
            if( error>0)
            {
                // This branch leaves erroClube and clubeUi as they were.
                ErrMsg.text = j.GetString("data");

                btnSend.interactable = true;
            }
            else
            {
                // Any exception while reading data or url lands in the catch and reopens the club
                // screen.
                try
                {
                    var data = j.GetJSON("data");
                    string urll = "https://" + data.GetString("url") + "/";

                    Configs.Instance.Server.address = urll;
                    Configs.Instance.Server.kServer = urll;
                    serverUpdate = urll;

                    clubeUi.SetActive(false);
                    erroClube = false;

                    // The club name is saved only after the url was read, so a bad reply keeps the
                    // previous saved club.
                    PlayerPrefs.SetString("ClubeSalvo", err);
                    PlayerPrefs.Save();

                    StartCoroutine(GetLocaleServerByClube(clube));
                }
                catch
                {
                    erroClube = true;
                    clubeUi.SetActive(true);
                    btnSend.interactable = true;
                    ErrMsg.text = Idioma.Get("UnknownJsonError");
                }
            }
        }
    }

    /// <summary>
    /// Same request shape with s=8. data.url_kiosk is preferred over data.url when present and
    /// non-empty, and the chosen host becomes rServer.
    /// </summary>
    IEnumerator GetLocaleServerByClube(String clube)
    {
        err = clube;
        string urlTmp = urlClube + "s=8&name=" + clube + "&sn=000000&v=" + apkVer.ToString();
        var request = new HTTPRequest(new Uri(urlTmp));
        yield return request.Send();
        if (request.Response == null)
        {
            ErrMsg.text = "ErroB: " + urlTmp;
            btnSend.interactable = true;
        }
        else
        {
            Debug.Log(urlTmp);
            var result = request.Response.DataAsText.Trim();
            print(result);
            JSON j = null;
            try { j = JSON.ParseString(result); } catch { }
            if (j == null)
            {
                erroClube = true;
                clubeUi.SetActive(true);
                btnSend.interactable = true;
                ErrMsg.text = Idioma.Get("UnknownJsonError");
                yield break;
            }
            int error = j.GetInt("error");
            if( error>0)
            {
                ErrMsg.text = j.GetString("data");           
                btnSend.interactable = true;
            }
            else
            {
                try
                {
                    var data = j.GetJSON("data");
                    string urll = data.GetString("url");
                    
                    if (data.ContainsKey("url_kiosk"))
                    {
                        string ls = data.GetString("url_kiosk");
                        if (!string.IsNullOrEmpty(ls))
                        {
                            urll = ls;
                        }
                    }

                    Configs.Instance.Server.rServer = "https://" + urll + "/";

                    clubeUi.SetActive(false);
                    erroClube = false;

                    // The callback runs only once the protocol check passes: registered devices go
                    // on to the status check, and others load the Login scene.
                    StartCoroutine(VerificaProtocoloServidor(() =>
                    {
                        if (GlobalDatabase.Instance.IsRegistered)
                        {
                            StartCoroutine(VerificaStatus());
                        }
                        else
                        {
                            SceneManager.LoadScene("Login");
                        }
                    }));
                }
                catch
                {
                    erroClube = true;
                    clubeUi.SetActive(true);
                    btnSend.interactable = true;
                    ErrMsg.text = Idioma.Get("UnknownJsonError");
                }
            }
        }
    }

    // confere no "versao_servidor.php" do servidor do clube se o protocolo
    // atende esta versao; se atende, segue com 'depois'
    IEnumerator VerificaProtocoloServidor(System.Action depois)
    {
        string servidor = Configs.Instance.Server.Address;
        // The approval flag is stored per server address, so switching clubs needs a fresh
        // approval.
        string chaveOk = "ProtocoloOK_" + servidor;
        var request = new HTTPRequest(new Uri(servidor + "versao_servidor.php"));
        yield return request.Send();

        // status is 0 with no reply; protocolo stays -1 on a failed reply, a missing key or
        // unparsable JSON.
        int status = request.Response != null ? request.Response.StatusCode : 0;
        int protocolo = -1;
        if (request.Response != null && request.Response.IsSuccess)
        {
            try
            {
                var j = JSON.ParseString(request.Response.DataAsText.Trim());
                if (j.ContainsKey("protocolo"))
                {
                    protocolo = j.GetInt("protocolo");
                }
            }
            catch
            {
                protocolo = -1;
            }
        }
        print("versao_servidor: " + servidor + " status=" + status + " protocolo=" + protocolo + " (minimo " + protocoloMinimo + ")");

        // With the minimum of 3, protocol 3 or higher passes and records this server as approved.
        if (protocolo >= protocoloMinimo)
        {
            PlayerPrefs.SetInt(chaveOk, 1);
            PlayerPrefs.Save();
            depois();
            yield break;
        }

        // Only a 404 or a reported protocol from 0 to 2 counts as incompatible. Anything else,
        // such as no reply, a 500 or bad JSON, is treated as no answer. For example, status 500
        // with protocolo -1 still proceeds when the server was approved before.
        bool incompativel = status == 404 || (protocolo >= 0 && protocolo < protocoloMinimo);
        // sem resposta: se este servidor ja foi aprovado antes, segue
        if (!incompativel && PlayerPrefs.GetInt(chaveOk, 0) == 1)
        {
            depois();
            yield break;
        }

        erroClube = true;
        clubeUi.SetActive(true);
        btnSend.interactable = true;
        if (incompativel)
        {
            // Clearing the approval stops later no-answer starts from skipping this check.
            PlayerPrefs.DeleteKey(chaveOk);
            ErrMsg.text = "CLUBE NAO ESTA PREPARADO PARA ESTA VERSAO (" + Application.version + "). Fale com o suporte.";
        }
        else
        {
            ErrMsg.text = "SEM RESPOSTA DO SERVIDOR DO CLUBE. Tentando de novo...";
            // Retries after 15 s only while the error and the club screen persist. A successful
            // SyncClube clears erroClube and hides clubeUi, which ends the loop.
            yield return new WaitForSeconds(15f);
            if (erroClube && clubeUi.activeSelf)
            {
                StartCoroutine(VerificaProtocoloServidor(depois));
            }
        }
    }

    private void ConfiguraTela()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        // With both portrait flags off, AutoRotation limits the screen to the two landscape
        // orientations.
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    // consulta o status do aparelho, carrega os limites do LockCheck e
    // confere se ha atualizacao do app
    IEnumerator VerificaStatus()
    {
        // Fallback limit; it is stored negated, so 400000 becomes -400000.
        int valor = 400000;
        string urlTmp = Configs.Instance.Server.Address + "verificar_status.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&dono=" + GlobalDatabase.Instance.Username;
        var request = new HTTPRequest(new Uri(urlTmp));
        yield return request.Send();
        if (request.Response == null)
        {
            // Both a missing reply and any first field other than "ON" send the device to the
            // Bloqueado scene.
            SceneManager.LoadScene("Bloqueado");
            yield break;
        }

        // The reply is "#"-separated. For example, "ON#pw#250000#80000" gives valor -250000, uPass
        // "pw" and maxCredit 80000. Non-numeric fields fall back to 400000 and 60000, and an
        // already negative value is kept. With fewer than four fields, the provisional values from
        // Init remain.
        string[] partes = request.Response.DataAsText.Trim().Split('#');
        if (!partes[0].Equals("ON"))
        {
            SceneManager.LoadScene("Bloqueado");
            yield break;
        }

        if (partes.Length >= 4)
        {
            if (!int.TryParse(partes[2], out valor))
            {
                valor = 400000;
            }
            if (valor > 0)
            {
                valor = -valor;
            }
            int maxCredito = 0;
            if (!int.TryParse(partes[3], out maxCredito))
            {
                maxCredito = 60000;
            }
            LockCheck.instance.valor = valor;
            LockCheck.instance.uPass = partes[1];
            LockCheck.instance.maxCredit = maxCredito;
            valoresDoServidor = true;
        }

        // Android keeps this URL. Windows uses its own script plus the process architecture, taken
        // from the pointer size: 8 bytes gives x86_64. Other platforms skip the update check.
        string update = serverUpdate + "UpdateKioski2017.php?version=" + VersaoAtualizacao();
        bool semUpdate = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            update = serverUpdate + "UpdateKioski2017.php?version=" + VersaoAtualizacao();
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            update = serverUpdate + "UpdateKioski2017windows.php?version=" + VersaoAtualizacao() + "&arch=" + (IntPtr.Size == 8 ? "x86_64" : "x86");
        }
        else
        {
            semUpdate = true;
            Debug.Log("Update ignorado => Dev");
        }

        if (semUpdate)
        {
            LockCheck.instance.startMonitor2();
            SceneUtils.LoadMainScene();
        }
        else
        {
            var updateRequest = new HTTPRequest(new Uri(update));
            yield return updateRequest.Send();
            if (updateRequest.Response == null)
            {
                // NewKiosky 0 loads Main; any other value, 1 by default, loads Kiosky. This path
                // does not call startMonitor2.
                SceneManager.LoadScene(PlayerPrefs.GetInt("NewKiosky", 1) == 0 ? "Main" : "Kiosky");
                yield break;
            }

            // The reply is ";"-separated, and "Atualizado!" anywhere in it means up to date. If
            // the status reply supplied no limits, dados[2] supplies the value:
            // "Atualizado!;x;300000" gives -300000, while a missing or bad field gives -400000.
            string[] dados = updateRequest.Response.DataAsText.Trim().Split(';');
            if (updateRequest.Response.DataAsText.Contains("Atualizado!"))
            {
                if (!valoresDoServidor)
                {
                    if (dados.Length < 3 || !int.TryParse(dados[2], out valor))
                    {
                        valor = 400000;
                    }
                    if (valor > 0)
                    {
                        valor = -valor;
                    }
                    LockCheck.instance.valor = valor;
                    LockCheck.instance.uPass = PlayerPrefs.GetString("ConfigurationPassword", "aaa");
                    LockCheck.instance.maxCredit = 60000;
                    LockCheck.instance.startMonitor2();
                    print("usando senha e valores antigos (php UpdateKioski2017)");
                }
                LockCheck.instance.startMonitor2();
                SceneUtils.LoadMainScene();
            }
            else if (dados.Length < 2)
            {
                // A reply that is neither up to date nor carries a download path loads the same
                // scene choice as a missing reply.
                SceneManager.LoadScene(PlayerPrefs.GetInt("NewKiosky", 1) == 0 ? "Main" : "Kiosky");
            }
            else
            {
                // dados[1] is a path relative to serverUpdate; the download screen starts fetching
                // from the joined URL.
                linkToUpdate = serverUpdate + dados[1];
                msgUi.SetActive(true);
                msgUi.GetComponent<DownloadMannager>().Inicio(linkToUpdate);
                Debug.Log("baixar novo apk de:  " + linkToUpdate + "\n" + updateRequest.Response.DataAsText.Trim());
            }
        }

        // Reached by the no-update platforms and by every branch of the update reply, but not by
        // the Bloqueado or no-reply exits.
        if (PixManager.instance != null)
        {
            PixManager.instance.checkConfig();
        }
    }

	public void exitApp()
	{
		Application.Quit();
	}

	public void updateApp()
	{
		// Opens whatever link VerificaStatus stored, even if empty, and then quits.
		Application.OpenURL(linkToUpdate);
		Application.Quit();
	}


	private bool isFail(int allowedAttempts)
	{
		// Returns true when Entrada minus Saida is at or below -allowedAttempts: Entrada 10, Saida
		// 15 and allowedAttempts 5 give -5, which is true.
		int tentativas = GlobalDatabase.Instance.Entrada - GlobalDatabase.Instance.Saida;
		if (tentativas <= -allowedAttempts)
		{
			return true;
		}
		
		return false;
	}

    /// <summary>
    /// Callback from the first-run language screen; it shows the club screen ready for input.
    /// </summary>
    private void AbreTelaClube()
    {
        clubeUi.SetActive(true);
        btnSend.interactable = true;
    }

}
