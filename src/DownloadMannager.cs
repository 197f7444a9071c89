/*
 * Downloads a new build of the app and hands it to the platform's installer. Inicio stores the URL
 * for Repeat and starts GetExternalPath. On Android, that coroutine saves the package with WWW
 * into GetTempPath and enables the install button and arrow only after the file is written; other
 * platforms wait on DownloadWithWebRequest. The install button calls begins, which reads the
 * shared externalFilePath and chooses either an Android installer route by SDK level or a Windows
 * batch that replaces the program files. Start has to run before a download so the default path
 * and the disabled UI are in place.
 */
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.IO;
using System.Text;
using Debug = UnityEngine.Debug;



public partial class DownloadMannager : MonoBehaviour
{
	/// <summary>
	/// Receives fractions from 0 to 1 from both download loops.
	/// </summary>
	public Slider pBar;

	public Button btInstall;
	public Text txtStatus;
	/// <summary>
	/// seta is shown together with the install button after a successful save; btRepeat appears
	/// after a failure so Repeat can retry the last URL.
	/// </summary>
	public GameObject seta, btRepeat;
	/// <summary>
	/// Shared between the download coroutines and begins; Start sets a default, and the Android
	/// download replaces it.
	/// </summary>
	private string externalFilePath;
	string urlFile = "http://updates.example/package_151_2017.apk";
	string urlFileGDrive = "https://drive.google.com/uc?export=download&id=FILE_ID&confirm=t";
	string urlDownload = string.Empty;

	/// <summary>
	/// Restarts the download from urlDownload, which stays empty until Inicio has stored a URL.
	/// </summary>
	public void Repeat() {
		btRepeat.SetActive(false);
		StartCoroutine(GetExternalPath(urlDownload));
	}

	void Awake() {
		// Lets BestHTTP open up to six parallel connections to a single host.
		HTTPManager.MaxConnectionPerServer = 6;
	}

	/// <summary>
	/// For example, SDK 23 uses installApp with a plain file URI, while SDK 26 goes through
	/// InstallApkViaProvider; every platform other than Android is handled as Windows.
	/// </summary>
	public void begins() {
		if (Application.platform == RuntimePlatform.Android) {
			// Android 7+ (API 24+) bloqueia o "file://", precisa de FileProvider
			if (GetAndroidSdkInt() < 24) {
				installApp(externalFilePath);
			} else {
				InstallApkViaProvider(externalFilePath);
			}
		} else {
			StartWindowsUpdate(externalFilePath);
		}
		seta.SetActive(false);
	}

	// Windows: o pacote baixado se extrai sozinho; um .bat espera o programa
	// fechar, extrai na pasta do programa e abre o programa de novo.
	void StartWindowsUpdate(string newExe) {
		try {
			// In the Windows player, dataPath is the Data folder beside the executable, so its
			// parent is the program folder that the package is extracted into.
			string dataDir = Directory.GetParent(Application.dataPath).FullName;
			// Recorded so the batch can relaunch the same executable once extraction is done.
			string curExe = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			string bat = Path.Combine(Application.persistentDataPath, "atualizar_kiosky.bat");
			string log = Path.Combine(Application.persistentDataPath, "atualizar_kiosky.log");
			// Converts Unity's forward slashes to the backslashes cmd expects.
			string wNew = newExe.Replace("/", "\\");
			// saida do extrator redirecionada pro log
			string nl = "\r\n";
			// Every path is quoted so spaces survive. Pinging localhost eight times takes several
			// seconds, which gives this process time to quit and release its files. start gets an
			// empty title argument because it would otherwise treat the first quoted argument as
			// the window title.
			string batText =
				"@echo off" + nl +
				"echo %date% %time% atualizando > \"" + log + "\"" + nl +
				"ping 127.0.0.1 -n 8 >nul" + nl +
				"\"" + wNew + "\" -y -o\"" + dataDir + "\" >> \"" + log + "\" 2>&1" + nl +
				"echo %date% %time% extraido codigo %errorlevel% >> \"" + log + "\"" + nl +
				"start \"\" \"" + curExe + "\"" + nl;
			File.WriteAllText(bat, batText, Encoding.Default);
			// The batch runs in its own cmd window, separate from this process, so it keeps going
			// after Application.Quit.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cmd.exe", "/c \"" + bat + "\"") {
				UseShellExecute = true,
				WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal
			});
			txtStatus.text = "Atualizando... o programa vai fechar e abrir de novo.";
			// Quitting at once is what lets the delayed extraction overwrite the running program's
			// files.
			Application.Quit();
		} catch (Exception e) {
			Debug.LogWarning("installWindows: " + e.Message);
			txtStatus.text = "Erro ao instalar: " + e.Message;
			// Any failure while writing or launching the batch leaves the program running and
			// offers a retry.
			btRepeat.SetActive(true);
		}
	}

	void Start() {
		btRepeat.SetActive(false);
		if (Application.platform == RuntimePlatform.Android) {
			// On Android, GetExternalPath later replaces this with NewVer.apk under GetTempPath,
			// and begins installs from that path.
			externalFilePath = Application.persistentDataPath + "/newVersion.apk";
		} else {
			externalFilePath = Application.persistentDataPath + "/newVersion.exe";
		}
		btInstall.interactable = false;
		seta.SetActive(false);
		// limpa pacote antigo
		if (File.Exists(externalFilePath)) {
			File.Delete(externalFilePath);
		}
	}

	/// <summary>
	/// GetExternalPath receives the URL as a parameter, so storing it after the start does not
	/// affect this run; only Repeat reads urlDownload.
	/// </summary>
	public void Inicio(string url) {
		StartCoroutine(GetExternalPath(url));
		urlDownload = url;
	}

	void Update() { }

	// android.os.Build.VERSION.SDK_INT (24 = 7, 26 = 8.0, 31 = 12)
	static int GetAndroidSdkInt() {
		// Reads Build.VERSION.SDK_INT through JNI, so it works only on Android; the callers here
		// reach it only inside Android branches.
		using (var version = new AndroidJavaClass("android.os.Build$VERSION")) {
			return version.GetStatic<int>("SDK_INT");
		}
	}

	void OnDownloadStarted(HTTPRequest req, HTTPResponse resp) {
		Debug.Log("Download Started");
	}

	void OnDownloadProgress(HTTPRequest req, long downloaded, long downloadLength) {
		// Converts bytes into a fraction from 0 to 1 for the slider, because the multiply by 100
		// and divide by 100 cancel out: 512 of 1024 bytes gives 0.5.
		float prog = ((float)downloaded / (float)downloadLength * 100) / 100;
		pBar.value = prog;
		print(prog);
	}

	/// <summary>
	/// Downloads with BestHTTP, holds the whole response in memory, writes it over any old file at
	/// externalFilePath and enables install only on Android.
	/// </summary>
	IEnumerator DownloadStream(string url) {
		Uri uri = new Uri(url);
		HTTPRequest request = new HTTPRequest(new Uri(url));
		txtStatus.text = "baixando";
		request.OnProgress += OnDownloadProgress;

		// Suspends the coroutine until a response or an error arrives.
		yield return request.Send();

		// Process the response
		if (request.Response != null) {
			if (request.Response.IsSuccess) {
				if (File.Exists(externalFilePath))
					File.Delete(externalFilePath);
				File.WriteAllBytes(externalFilePath, request.Response.Data);
				request.Response.Dispose();

				if (Application.platform == RuntimePlatform.Android) {
					btInstall.interactable = true;
				}
				txtStatus.text = "Por Favor clique em Instalar";
			}
		} else {
			// A null Response means the request itself failed, so its Exception carries the
			// reason.
			txtStatus.text = request.Exception.Message;
		}
	}

	/// <summary>
	/// Handles installs below Android 7 with an ACTION_VIEW intent that carries a file URI, started
	/// from Unity's current activity. Returns whether startActivity ran without a Java exception.
	/// </summary>
	public bool installApp(String s)
	{
		bool success = false;
		try {
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			string action = intentClass.GetStatic<string>("ACTION_VIEW");
			int flagActivityNewTask = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
			AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", action);
			AndroidJavaObject jo = new AndroidJavaObject("java.io.File", s);
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject obj_Uri = uriClass.CallStatic<AndroidJavaObject>("fromFile", jo);
			intent.Call<AndroidJavaObject>("setDataAndType", obj_Uri, "application/vnd.android.package-archive");
			intent.Call<AndroidJavaObject>("addFlags", flagActivityNewTask);
			// Forces this specific installer activity instead of letting the system choose a
			// handler.
			intent.Call<AndroidJavaObject>("setClassName", "com.android.packageinstaller", "com.android.packageinstaller.PackageInstallerActivity");
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity", intent);
			txtStatus.text = "Sucesso";
			success = true;
		} catch (Exception e) {
			txtStatus.text = "Erro: " + e.Message;
			success = false;
		}
		// On failure, the exception text set in the catch is replaced right away by this generic
		// message.
		if (!success) {
			txtStatus.text = "Falha ao abrir o instalador. Tente de novo.";
		}
		return success;
	}

	// Android 7+: nao da mais pra passar "file://" pro instalador. Aqui:
	// 1) monta a URI pelo FileProvider do app;
	// 2) se o app nao pode instalar apps de fora, abre a tela de
	//    "Instalar apps desconhecidos" pra o usuario liberar e tocar de novo;
	// 3) abre o instalador de pacotes; se falhar, tenta o ACTION_VIEW.
	bool InstallApkViaProvider(String s) {
		// Stays true unless an exception reaches the outer catch; the permission checks return
		// false directly.
		bool bl = true;
		txtStatus.text = "Instalando";
		try {
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject appContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
			string packageName = appContext.Call<string>("getPackageName");
			// getUriForFile succeeds only if a FileProvider with this authority is declared for
			// the app and its paths cover the package's folder.
			string authority = packageName + ".fileprovider";

			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			string action = intentClass.GetStatic<string>("ACTION_VIEW");
			AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", action);
			int flagActivityNewTask = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
			// The read grant lets the installer open the content URI on this app's behalf.
			int flagGrantRead = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");

			AndroidJavaObject jo = new AndroidJavaObject("java.io.File", s);
			AndroidJavaClass FileProvider = new AndroidJavaClass("android.support.v4.content.FileProvider");
			AndroidJavaObject obj_Uri = FileProvider.CallStatic<AndroidJavaObject>("getUriForFile", appContext, authority, jo);

			intent.Call<AndroidJavaObject>("setDataAndType", obj_Uri, "application/vnd.android.package-archive");
			intent.Call<AndroidJavaObject>("addFlags", flagActivityNewTask);
			intent.Call<AndroidJavaObject>("addFlags", flagGrantRead);

			// SDK 26 is the first level with a per-app install permission; SDK 24 and 25 fall
			// through to the global setting check.
			if (GetAndroidSdkInt() >= 26) {
				AndroidJavaObject pm = appContext.Call<AndroidJavaObject>("getPackageManager");
				if (!pm.Call<bool>("canRequestPackageInstalls")) {
					using (AndroidJavaClass settingsClass = new AndroidJavaClass("android.provider.Settings"))
					using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri")) {
						string action2 = settingsClass.GetStatic<string>("ACTION_MANAGE_UNKNOWN_APP_SOURCES");
						// The package URI opens the settings screen directly on this app's entry.
						AndroidJavaObject uri2 = uriClass.CallStatic<AndroidJavaObject>("parse", "package:" + packageName);
						AndroidJavaObject intent2 = new AndroidJavaObject("android.content.Intent", action2, uri2);
						intent2.Call<AndroidJavaObject>("addFlags", flagActivityNewTask);
						currentActivity.Call("startActivity", intent2);
					}
					txtStatus.text = "Autorize instalar apps desconhecidos e toque atualizar de novo";
					// No installer is opened here; after granting the permission, the user presses
					// the button again, which runs begins from the start.
					return false;
				}
			} else if (!IsInstallFromUnknownSourcesAllowed(appContext)) {
				// Android 7.x e anterior usa um toggle global
				// (Settings.Secure install_non_market_apps). Se estiver desligado,
				// abre as configuracoes de seguranca e pede pra ligar.
				try {
					using (AndroidJavaClass settingsClass = new AndroidJavaClass("android.provider.Settings")) {
						AndroidJavaObject intent2 = new AndroidJavaObject("android.content.Intent",
							settingsClass.GetStatic<string>("ACTION_SECURITY_SETTINGS"));
						intent2.Call<AndroidJavaObject>("addFlags", flagActivityNewTask);
						currentActivity.Call("startActivity", intent2);
					}
				} catch (Exception) {
					// dispositivo sem a tela de seguranca; o aviso abaixo orienta igual
				}
				txtStatus.text = "Ligue \"Fontes desconhecidas\" (Seguranca) e toque Instalar de novo";
				return false;
			}

			try {
				// Intent generico do instalador de pacotes
				AndroidJavaObject intentInstall = new AndroidJavaObject("android.content.Intent", "android.intent.action.INSTALL_PACKAGE");
				// INSTALL_PACKAGE gets the URI through setData without a MIME type, plus the same
				// new-task and read-grant flags as the view intent.
				intentInstall.Call<AndroidJavaObject>("setData", obj_Uri);
				intentInstall.Call<AndroidJavaObject>("addFlags", flagActivityNewTask);
				intentInstall.Call<AndroidJavaObject>("addFlags", flagGrantRead);
				currentActivity.Call("startActivity", intentInstall);
			} catch (Exception e) {
				Debug.LogWarning("INSTALL_PACKAGE falhou, tentando ACTION_VIEW: " + e.Message);
				// If this fallback also throws, the outer catch reports the error and returns
				// false.
				currentActivity.Call("startActivity", intent);
			}
			// Set for either intent, so it does not show which route opened the installer.
			txtStatus.text = "Instalador aberto";
		} catch (Exception e) {
			// The SDK level decides which of the routes above was tried.
			txtStatus.text = "Erro ao abrir o instalador (Android " + GetAndroidSdkInt() + "): " + e.Message;
			bl = false;
		}
		return bl;
	}

	// Android: pasta externa do app (getExternalFilesDir); se nao houver,
	// ou nas outras plataformas, usa o persistentDataPath.
	static string GetTempPath()
	{
		if (Application.platform != RuntimePlatform.Android) {
			return Application.persistentDataPath;
		}
		try {
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			using (AndroidJavaObject dir = currentActivity.Call<AndroidJavaObject>("getExternalFilesDir", new object[] { null })) {
				if (dir != null) {
					string path = dir.Call<string>("getAbsolutePath");
					if (!string.IsNullOrEmpty(path)) {
						return path;
					}
				}
			}
		} catch (Exception e) {
			Debug.LogWarning("getExternalFilesDir falhou, usando interno: " + e.Message);
		}
		// Reached on a JNI failure or when external storage reports no directory or an empty path.
		return Application.persistentDataPath;
	}

	/// <summary>
	/// Overwrites externalFilePath before downloading, so begins later installs from this location.
	/// </summary>
	IEnumerator GetExternalPath(string url)
	{
		bool statusMsg = false;
		if (Application.platform == RuntimePlatform.Android) {
			externalFilePath = Path.Combine(GetTempPath(), "NewVer.apk");
			Dictionary<string, string> headers = new Dictionary<string, string>();
			string webUA = "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/55.0.2883.87 Safari/537.36";
			headers.Add("User-Agent", webUA);
			// Issues a GET that carries the desktop browser User-Agent; the loop below yields one
			// frame at a time until it finishes.
			var www = new WWW (url,null,headers);
			while (!www.isDone) {
				// barra de progresso pra o usuario acompanhar o download
				float progress = www.progress * 100 / 100;
				txtStatus.text = "Baixando por favor Aguarde...";
				pBar.value = progress;
				yield return null; 
			}

			if (string.IsNullOrEmpty(www.error))
			{
				byte[] bytes = www.bytes;
				txtStatus.text = "Fim do Download. Tamanho: " + bytes.Length;

				// WriteAllBytes does not create folders, so a missing target folder is created
				// first.
				if (!Directory.Exists(Path.GetDirectoryName(externalFilePath))) {
					Directory.CreateDirectory(Path.GetDirectoryName(externalFilePath));
					txtStatus.text = "Diretorio Criado";
				}

				try
				{
					File.WriteAllBytes(externalFilePath, bytes);
					Debug.Log("Saved Data to: " + externalFilePath.Replace("/", "\\"));
					txtStatus.text = "Download Completo...";
					// Records whether the file was written; this decides the state of the install
					// button and the arrow below.
					statusMsg = true;
				}
				catch (Exception e)
				{
					Debug.LogWarning("Failed To Save Data to: " + externalFilePath.Replace("/", "\\"));
					Debug.LogWarning("Error: " + e.Message);
					txtStatus.text = "Erro ao Salvar os Dados";
					statusMsg = false;
				}
				
			} else {
				// tratar erro de conexao com a internet
				btRepeat.SetActive(true);
				// statusMsg stays false here, so the install button and the arrow are turned off
				// while the retry button is shown.
				txtStatus.text = "Contate o administrador" +" "+ "("+www.error+")";
			}

			// Runs after both outcomes, so a failed retry also disables an install button that an
			// earlier success had enabled.
			btInstall.interactable = statusMsg;
			seta.SetActive(statusMsg);


		}else{
			// Other platforms run DownloadWithWebRequest as a nested coroutine and finish when it
			// does.
			yield return StartCoroutine(DownloadWithWebRequest(url));
		}
	}

	// Android 7.x e anterior usa um toggle global install_non_market_apps;
	// Android 8+ usa canRequestPackageInstalls (verificado direto pela API).
	static bool IsInstallFromUnknownSourcesAllowed(AndroidJavaObject context) {
		try {
			AndroidJavaObject contentResolver = context.Call<AndroidJavaObject>("getContentResolver");
			using (AndroidJavaClass secureClass = new AndroidJavaClass("android.provider.Settings$Secure")) {
				// The default of 1 makes a missing setting count as allowed; a stored 0 returns
				// false, which makes InstallApkViaProvider open the security settings.
				int allowed = secureClass.CallStatic<int>("getInt", contentResolver, "install_non_market_apps", 1);
				return allowed != 0;
			}
		} catch (Exception) {
			return true; // API ausente/sem permissao: nao bloqueia a tentativa
		}
	}
}
