using UnityEngine;

/// <summary>
/// One queued note: its signed URL, sequence number and send attempts.
/// </summary>
public class CreditLog {
    int _seq = 0;  // nº de sequência da nota
    public int seq {
        get { return _seq; }
        set { _seq = value; }
    }

	string _url;
	public string Url {
		get { return _url; }
		set { _url = value; }
	}

	// tentativas de envio
	public int tentativas = 0;
}
