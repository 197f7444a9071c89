/*
 * Queues credit notes and sends them one at a time to the server, keeping the pending queue in
 * PlayerPrefs so it survives a restart. AddNewCredit takes a persistent sequence number, builds a
 * signed URL and starts SendLogNota, which appends the note and, unless a send loop is already
 * running, drains the queue from the front. A note leaves the queue only on success or an
 * invalid-parameters reply; other outcomes stop the loop and keep the note at the front. Awake
 * restores the saved queue, and a watchdog retries every 20 seconds while notes remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Leguar.TotalJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using OPS.Obfuscator;

public class CreditsSender : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the most recently awakened instance.
	/// </summary>
	public static CreditsSender instance;

	// Fila de notas de crédito: um envio por vez, timeout de 6s por tentativa,
	// fila persistida com nº de sequência.
	private List <CreditLog> listaLogCreditos = new List <CreditLog>();
	/// <summary>
	/// True while a SendLogNota loop owns the queue; later calls only enqueue and return.
	/// </summary>
	private bool enviando = false;
	/// <summary>
	/// Real time of the latest attempt; the watchdog compares it against 120 seconds to detect a
	/// stuck send.
	/// </summary>
	private float envioDesde = 0f;

	public int NotasPendentes {
		get { return listaLogCreditos.Count; }
	}

	public void AddNewCredit (int valor, int tipo) {
		AddNewCredit(valor, tipo, null);
	}

	public void AddNewCredit (int valor, int tipo, string origem) {
		// The counter is saved before the URL is built, so a restart does not reuse a number: a
		// stored 41 gives seq 42.
		int seq = PlayerPrefs.GetInt("CredSeq", 0) + 1;
		PlayerPrefs.SetInt("CredSeq", seq);
		PlayerPrefs.Save();

		LogCredito.Reg("NOTA_NOVA", "seq=" + seq + " valor=" + valor + " tipo=" + tipo + " fila=" + listaLogCreditos.Count);

		string url = BuildUrlNota(valor, tipo, seq);
		// origem is appended after the signature is computed, so sig does not cover it.
		if (!string.IsNullOrEmpty(origem))
			url += "&origem=" + origem;

		StartCoroutine(SendLogNota(url, seq));
	}

	// true se esta nota já está na fila (evita persistir a mesma duas vezes)
	private bool JaNaFila (CreditLog nota) {
		// Matches on both URL and seq; restore and the watchdog call SendLogNota again with the
		// front note, and this check keeps it from being queued twice.
		foreach (CreditLog n in listaLogCreditos)
			if (n.Url == nota.Url && n.seq == nota.seq)
				return true;
		return false;
	}

	// Resume a resposta do servidor para o log (uma linha, no máximo 120 caracteres).
	private static string ResumoResposta (string texto) {
		if (string.IsNullOrEmpty(texto)) return "(vazio)";
		texto = texto.Trim().Replace("\n", " ").Replace("\r", " ");
		// Example: a 200-character reply becomes its first 120 characters followed by "...".
		return texto.Length > 120 ? texto.Substring(0, 120) + "..." : texto;
	}

	/// Assina a query da nota (HMAC-SHA256).
	public static string Assinar(string query) {
		string sig = "";
		// Hex-encodes the 32-byte HMAC-SHA256 digest of the UTF-8 query as 64 lowercase
		// characters; any exception yields an empty signature instead of throwing.
		try {
			using (System.Security.Cryptography.HMACSHA256 hmac = new System.Security.Cryptography.HMACSHA256(
					System.Text.Encoding.UTF8.GetBytes("YOUR_HMAC_KEY"))) {
				byte[] h = hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(query));
				System.Text.StringBuilder sb = new System.Text.StringBuilder(h.Length * 2);
				for (int i = 0; i < h.Length; i++) sb.Append(h[i].ToString("x2"));
				sig = sb.ToString();
			}
		} catch { sig = ""; }
		return sig;
	}

	/// ID de instalação (12 hex), gravado na máquina e mandado nas notas.
	public static string InstallId {
		get {
			string id = PlayerPrefs.GetString("InstallId", "");
			if (string.IsNullOrEmpty(id)) {
				// Generated once from the first 12 characters of a dash-free GUID, then reused
				// from PlayerPrefs.
				id = System.Guid.NewGuid().ToString("N").Substring(0, 12);
				PlayerPrefs.SetString("InstallId", id);
				PlayerPrefs.Save();
			}
			return id;
		}
	}

	private string BuildUrlNota (int valor, int tipo, int seq) {
		// Cena ativa no momento da nota.
		string jogo = "";
		// If the active scene cannot be read, jogo stays empty.
		try { jogo = SceneManager.GetActiveScene().name; } catch {}
		// Assinatura de device+valor+tipo+seq+inst, mais o id de instalação.
		string sig = Assinar(GlobalDatabase.Instance.DeviceID + "|" + valor + "|" + tipo + "|" + seq + "|" + InstallId);
		// The signed text joins device, valor, tipo, seq and install id with "|", so valor 50,
		// tipo 1 and seq 42 give "<device>|50|1|42|<inst>"; the same values are also sent as query
		// parameters.
		return Configs.Instance.Server.Address + "add_creditos_novo.php?idprod=" + GlobalDatabase.Instance.DeviceID + "&valor=" + valor.ToString() + "&tipo=" + tipo.ToString() + "&seq=" + seq.ToString() + "&jogo=" + jogo + "&sig=" + sig + "&inst=" + InstallId;
	}

	private IEnumerator SendLogNota (string url, int seq) {
		CreditLog nota = new CreditLog();
		nota.Url = url;
		nota.seq = seq;
		// The note is enqueued and persisted even when another loop is already sending, so it is
		// saved before any attempt.
		if (!JaNaFila(nota)) {
			listaLogCreditos.Add(nota);
			PersistirFila();
		}
		if (enviando) yield break;
		enviando = true;
		envioDesde = Time.realtimeSinceStartup;
		// envia a 1ª; as demais saem em sequência, uma por vez
		while (listaLogCreditos.Count > 0) {
			CreditLog atual = listaLogCreditos[0];
			// tentativas lives only in memory; notes restored from PlayerPrefs start again at
			// zero.
			atual.tentativas++;
			envioDesde = Time.realtimeSinceStartup;
			LogCredito.Reg(atual.tentativas > 1 ? "REENVIO" : "ENVIO", "seq=" + atual.seq + " tentativa=" + atual.tentativas + " fila=" + listaLogCreditos.Count + " url=" + atual.Url);

			HTTPRequest rqst = new HTTPRequest(new Uri(atual.Url));
			// The 6-second limit applies to the connection phase.
			rqst.ConnectTimeout = TimeSpan.FromSeconds(6);
			yield return rqst.Send();

			// No response: the note stays at the front and the loop stops until the watchdog
			// starts another attempt.
			if (rqst.Response == null) {
				Debug.Log("WWW Error: "+atual.Url);
				LogCredito.Reg("SEM_RESPOSTA", "seq=" + atual.seq + " — fica na fila; se o servidor tiver registrado, o reenvio duplica");
				break;
			} else if (!rqst.Response.DataAsText.Trim().StartsWith("{")) {
				Debug.LogError("Temos internet, porem servidor retornou algo diferente de JSON, Retorno: " + rqst.Response.DataAsText.Trim() + "\nde: " + atual.Url);
				LogCredito.Reg("RESPOSTA_INVALIDA", "seq=" + atual.seq + " texto=" + ResumoResposta(rqst.Response.DataAsText));
				break;
			} else if (rqst.Response.DataAsText.Trim().StartsWith("{")) {
				JSON jsonRetorno = JSON.ParseString(rqst.Response.DataAsText.Trim());
				// A JSON reply without a success key removes nothing, so the front-note check
				// below stops the loop.
				if (jsonRetorno.ContainsKey("success")) {
					if (jsonRetorno.GetInt("success") == 1) {
						Debug.Log("enviado: "+atual.Url);
						LogCredito.Reg("CONFIRMADA", "seq=" + atual.seq + " tentativa=" + atual.tentativas + " resposta=" + ResumoResposta(rqst.Response.DataAsText));
						// The note is removed and the queue is persisted immediately, so a
						// confirmed note is not restored after a restart.
						listaLogCreditos.Remove(atual);
						PersistirFila();
					} else if (rqst.Response.DataAsText.Contains("Parametros Invalidos")) {
						LogCredito.Reg("DESCARTADA", "seq=" + atual.seq + " (invalida) url=" + atual.Url);
						listaLogCreditos.Remove(atual);
						PersistirFila();
					} else {
						// erro momentâneo: fica na fila para nova tentativa
						Debug.Log("ERRO AO ENVIA NOTA: "+atual.Url);
						LogCredito.Reg("RECUSADA", "seq=" + atual.seq + " resposta=" + ResumoResposta(rqst.Response.DataAsText));
						break;
					}
				}
			}

			// a nota da frente não saiu: para aqui; o watchdog tenta de novo depois.
			if (listaLogCreditos.Count > 0 && listaLogCreditos[0] == atual)
				break;
			// Wait one second between consecutive notes.
			if (listaLogCreditos.Count > 0)
				yield return new WaitForSeconds(1f);
		}
		// Reached when the queue empties or a failure breaks the loop; this frees the queue for
		// the next caller.
		enviando = false;
	}

	// Salva as notas pendentes no aparelho, cada uma com o seu nº de sequência.
	public void Persistir () {
		// Public wrapper so other code can force the queue to be saved.
		PersistirFila();
	}

	private void PersistirFila () {
		// Roulette builds and other builds use separate key sets, suffixed with r or k.
		string kind = Configs.Instance.isRoulette ? "r" : "k";
		int lastLogCredit = PlayerPrefs.GetInt("slastLogCredit" + kind, -1);
		// Every slot written last time is cleared before the rewrite, so a shorter queue leaves no
		// stale slots behind.
		if (lastLogCredit > 0) {
			for (int i = 0; i < lastLogCredit; i++) {
				PlayerPrefs.DeleteKey("slogCredit" + kind + i.ToString());
				PlayerPrefs.DeleteKey("slogSeq" + kind + i.ToString());
			}
			lastLogCredit = -1;
			PlayerPrefs.SetInt("slastLogCredit" + kind, lastLogCredit);
			PlayerPrefs.Save();
		}
		// Example: three pending notes in a non-roulette build write slogCreditk0..2 and
		// slogSeqk0..2 and store slastLogCreditk = 3; an empty queue stores -1.
		if (listaLogCreditos.Count > 0) {
			lastLogCredit = listaLogCreditos.Count;
			for (int i = 0; i < listaLogCreditos.Count; i++) {
				PlayerPrefs.SetString("slogCredit" + kind + i.ToString(), listaLogCreditos[i].Url);
				PlayerPrefs.SetInt("slogSeq" + kind + i.ToString(), listaLogCreditos[i].seq);
			}
		}
		PlayerPrefs.SetInt("slastLogCredit" + kind, lastLogCredit);
		PlayerPrefs.Save();
	}

	// Restaura as notas que ficaram por enviar (queda de internet, desligamento...).
	private void RestaurarFila () {
		string kind = Configs.Instance.isRoulette ? "r" : "k";
		int lastLogCredit = PlayerPrefs.GetInt("slastLogCredit" + kind, -1);
		if (lastLogCredit > 0) {
			for (int i = 0; i < lastLogCredit; i++) {
				string logRestore = PlayerPrefs.GetString("slogCredit" + kind + i.ToString(), string.Empty);
				// A missing seq falls back to 1.
				int seqRestore = PlayerPrefs.GetInt("slogSeq" + kind + i.ToString(), 1);

				// Only entries that look like an https note URL are kept. Other entries have their
				// slots deleted, and the saved count is corrected only at the next PersistirFila.
				if (logRestore.Contains("https://") && logRestore.Contains("add_creditos_novo.php")) {
					CreditLog novaNota = new CreditLog();
					novaNota.Url = logRestore;
					novaNota.seq = seqRestore;
					listaLogCreditos.Add(novaNota);
				} else {
					Debug.Log("log descartado: " + logRestore);
					PlayerPrefs.DeleteKey("slogCredit" + kind + i.ToString());
					PlayerPrefs.DeleteKey("slogSeq" + kind + i.ToString());
				}
			}
		}
		// Logs the saved slot count, which may include discarded entries, or -1 when nothing was
		// saved.
		Debug.Log("Notas pendentes: " + lastLogCredit);

		if (listaLogCreditos.Count > 0) {
			string seqs = string.Empty;
			for (int i = 0; i < listaLogCreditos.Count; i++) seqs += (i > 0 ? "," : string.Empty) + listaLogCreditos[i].seq;
			LogCredito.Reg("FILA_RESTAURADA", "n=" + listaLogCreditos.Count + " seq=[" + seqs + "]");
		}
	}

	private void Awake () {
		instance = this;
		// The watchdog runs for as long as this object is alive.
		StartCoroutine(RestaurarFilaQuandoPronto());
		StartCoroutine(WatchdogFila());
	}

	// Restaura a fila e, depois de 1s, começa a enviar.
	private IEnumerator RestaurarFilaQuandoPronto () {
		LogCredito.Sessao("CreditsSender");
		RestaurarFila();
		yield return new WaitForSeconds(1f);
		// The front note is already queued, so JaNaFila finds it and this call only starts sending
		// without adding a duplicate.
		if (listaLogCreditos.Count > 0)
			StartCoroutine(SendLogNota(listaLogCreditos[0].Url, listaLogCreditos[0].seq));
	}

	// Válvula anti-trava: se um envio ficar mais de 120s sem concluir, destrava e segue.
	private IEnumerator WatchdogFila () {
		while (true) {
			yield return new WaitForSeconds(20f);
			// Clearing the flag after 120 seconds lets a new loop start even if the old request
			// never returned.
			if (enviando && Time.realtimeSinceStartup - envioDesde > 120f) {
				LogCredito.Reg("FILA_DESTRAVADA", "envio parado ha mais de 120s");
				enviando = false;
			}
			// Failed sends are retried here: every 20 seconds the front note gets a new attempt
			// while nothing is sending.
			if (listaLogCreditos.Count > 0 && !enviando)
				StartCoroutine(SendLogNota(listaLogCreditos[0].Url, listaLogCreditos[0].seq));
		}
	}

	private void Update () {
	}
}
