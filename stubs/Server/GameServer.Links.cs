// Stand-in for the club's game server: the endpoints of the links that run beside every game: the machine
// parameters (verificar_parametros_novo.php), the jackpot lock (travar_acumulado.php), crash logs
// (add_crashlog.php, a multipart POST), play logs (add_logjogada.php) and the checkpoint's signature.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace StubServer
{
    public sealed partial class GameServer
    {
        // The key the program signs its checkpoints, credit notes and readings with.
        static readonly byte[] HmacKey = Encoding.UTF8.GetBytes("YOUR_HMAC_KEY");

        // The device's parameters, every value as text; "dadosroleta" as an object. The one-shot resets
        // (zerarleituravirtual, zerarleituraparcial) are answered once and then cleared.
        Dictionary<string, object> Parametros(string id)
        {
            Device d = State.FindDevice(id);
            if (d == null)
                return new Dictionary<string, object> { ["erro"] = "Dispositivo nao encontrado" };
            Dictionary<string, string> p = State.Params(id);
            Dictionary<string, object> reply = new Dictionary<string, object>();
            string[] roleta = { "roleta_multi", "id_pais", "roleta_valorcr", "sorteio_terminal_roleta", "pleno", "semipleno", "quadra", "chance", "minimochance", "maximoficha" };
            foreach (KeyValuePair<string, string> kv in p)
                if (Array.IndexOf(roleta, kv.Key) < 0) reply[kv.Key] = kv.Value;
            Dictionary<string, object> dadosRoleta = new Dictionary<string, object>();
            foreach (string k in roleta) dadosRoleta[k] = p[k];
            reply["dadosroleta"] = dadosRoleta;
            reply["destrava"] = d.Destrava.ToString();
            reply["destrava2"] = d.Destrava2.ToString();
            reply["pagamento_automatico"] = d.MaxCredit.ToString();
            p["zerarleituravirtual"] = "0";
            p["zerarleituraparcial"] = "0";
            return reply;
        }

        // "OK" once the device's jackpot release is taken back; "ERRO" for an unknown device.
        string Travar(string id)
        {
            Device d = State.FindDevice(id);
            if (d == null) return "ERRO#Dispositivo nao encontrado";
            d.Destrava = 0;
            State.LogTrava(id);
            return "OK";
        }

        // Multipart form: idprod, platform, version, text.
        string CrashLogReply(HttpContext ctx)
        {
            if (!ctx.Request.HasFormContentType) return "ERRO#" + InvalidParams;
            IFormCollection form = ctx.Request.ReadFormAsync().GetAwaiter().GetResult();
            CrashLog c = new CrashLog { DeviceId = form["idprod"], Platform = form["platform"], Version = form["version"], Text = form["text"] };
            if (string.IsNullOrEmpty(c.DeviceId) || string.IsNullOrEmpty(c.Text)) return "ERRO#" + InvalidParams;
            State.LogCrash(c);
            return "OK";
        }

        // "OK" once stored (a repeat of (idprod, seq) is confirmed again, not stored twice).
        string PlayLogReply(IQueryCollection q)
        {
            PlayLog p = new PlayLog { DeviceId = q["idprod"], Tipo = q["tipo"], Jogo = q["jogo"], Dados = q["dados"], Auto = q["auto"] == "1" };
            if (string.IsNullOrEmpty(p.DeviceId) || string.IsNullOrEmpty(p.Tipo) || !Int(q, "seq", out p.Seq) || !Int(q, "aposta", out p.Aposta)
                || !Int(q, "premio", out p.Premio) || !Int(q, "credito", out p.Credito))
                return "ERRO#" + InvalidParams;
            Int(q, "credito_inicial", out p.CreditoInicial);
            Int(q, "linhas", out p.Linhas);
            State.LogPlay(p);
            return "OK";
        }

        /// <summary>HMAC-SHA256 (lower-case hex) of the checkpoint's fields, as the program signs them.</summary>
        static bool CheckpointSigned(Checkpoint c)
        {
            string payload = c.DeviceId + "|" + c.Credito + "|" + c.Apostado + "|" + c.Premiado + "|" + c.Seq + "|" + c.Ts;
            using (HMACSHA256 hmac = new HMACSHA256(HmacKey))
                return string.Equals(Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(payload))), c.Sig ?? "", StringComparison.OrdinalIgnoreCase);
        }
    }
}
