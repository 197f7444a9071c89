/*
 * Keeps a rolling buffer of recent Unity log messages and uploads it to the crash-log endpoint
 * when an exception is logged. Awake makes one instance the shared exe and hooks HandleLog into
 * Application.logMessageReceived. HandleLog appends entries and starts SendLog on exceptions, and
 * SendLog posts the joined buffer as a multipart form and then empties it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Assets.Scripts
{
	public class LogSaver : MonoBehaviour {
		private static LogSaver exe;
		private List<string> LogList;
		/// <summary>
		/// Each message adds four entries, so the cap holds roughly the last 1250 messages.
		/// </summary>
		private const int LogMaxEntries = 5000; // mantém só as mais recentes

		void Awake()
		{
			// A second copy removes only its own component and skips the subscription.
			if (exe != null && exe != this)
			{
				Destroy(this);
				return;
			}
			exe = this;

			if (LogList == null)
			{
				LogList = new List<string>();
			}

			// Removing before adding keeps at most one subscription of this handler.
			Application.logMessageReceived -= HandleLog;
			Application.logMessageReceived += HandleLog;
		}

		void OnDestroy()
		{
			Application.logMessageReceived -= HandleLog;
			if (exe == this) exe = null;
			if (LogList != null) LogList.Clear();
		}
			
		private void HandleLog(string condition, string stackTrace, LogType type)
		{
			AddToList("Type: " + type.ToString ());
			AddToList(condition);
			AddToList(stackTrace);
			AddToList("___");

			if (type == LogType.Exception  && exe) {
				StartCoroutine (SendLog ());
			}
		}

		IEnumerator SendLog()
		{
			string url = Configs.Instance.Server.Address + "add_crashlog.php";

			string idprod = GlobalDatabase.Instance.DeviceID;
			string platform = SystemInfo.operatingSystem;
			string version = Application.version;

			var sb = new System.Text.StringBuilder();
			LogList.ForEach(item=>{ sb.AppendLine(item); });
			string text = sb.ToString();
		
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
			formData.Add(new MultipartFormDataSection("idprod", idprod));
			formData.Add(new MultipartFormDataSection("platform", platform));
			formData.Add(new MultipartFormDataSection("version", version));
			formData.Add(new MultipartFormDataSection("text", text));

			using(UnityWebRequest request = UnityWebRequest.Post(url, formData))
			{
				yield return request.SendWebRequest();

				if (request.isNetworkError || request.isHttpError )
				{
					Debug.Log("Error: " + request.error);
				}
				else
				{
					Debug.Log("Result: " + request.downloadHandler.text);
				}
			}

			// The buffer is emptied whether or not the upload succeeded, including the line just
			// logged about the result.
			LogList.Clear();
		}

		private void AddToList(string item)
		{
			LogList.Add(item);
			// Dropping index 0 removes the oldest entry once the count passes 5000.
			if (LogList.Count > LogMaxEntries) LogList.RemoveAt(0);
		}
	}	
}
