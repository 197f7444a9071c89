/*
 * Downloads the package from url, showing progress on the bar, and saves it to externalFilePath.
 * Install and the arrow are enabled only if the save succeeds. A failed request shows the retry
 * button and the error instead.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public partial class DownloadMannager
{
	// Fora do Android: baixa o pacote com o UnityWebRequest, mostrando o progresso na barra.
	IEnumerator DownloadWithWebRequest(string url) {
		txtStatus.text = "Baixando por favor Aguarde...";
		UnityWebRequest www = UnityWebRequest.Get(url);
		UnityWebRequestAsyncOperation op = www.SendWebRequest();
		// Checks once per frame until the request finishes, updating the bar each time.
		while (!op.isDone) {
			pBar.value = www.downloadProgress;
			yield return null;
		}

		bool statusMsg = false;
		if (www.result == UnityWebRequest.Result.Success) {
			try {
				File.WriteAllBytes(externalFilePath, www.downloadHandler.data);
				txtStatus.text = "Download Completo...";
				statusMsg = true;
			} catch (Exception e) {
				Debug.LogWarning("Error: " + e.Message);
				txtStatus.text = "Erro ao Salvar os Dados";
			}
		} else {
			btRepeat.SetActive(true);
			txtStatus.text = "Contate o administrador" + " " + "(" + www.error + ")";
		}

		btInstall.interactable = statusMsg;
		seta.SetActive(statusMsg);
	}
}
