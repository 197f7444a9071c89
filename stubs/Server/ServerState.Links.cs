// Stand-in for the game's servers: the data of the links that run beside every game (machine parameters,
// jackpot locks, crash logs, play logs) and the switch that makes endpoints silent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StubServer
{
    public sealed class CrashLog
    {
        public string DeviceId; public string Platform; public string Version; public string Text;
    }

    public sealed class PlayLog
    {
        public string DeviceId; public int Seq; public string Tipo; public string Jogo;
        public int CreditoInicial; public int Aposta; public int Linhas; public int Premio; public int Credito; public bool Auto; public string Dados;
    }

    public sealed partial class ServerState
    {
        readonly Dictionary<string, Dictionary<string, string>> parametros = new Dictionary<string, Dictionary<string, string>>();
        readonly List<string> travas = new List<string>();
        readonly List<CrashLog> crashLogs = new List<CrashLog>();
        readonly List<PlayLog> playLogs = new List<PlayLog>();
        readonly HashSet<string> silent = new HashSet<string>();

        public IReadOnlyList<CrashLog> CrashLogs { get { lock (Sync) return crashLogs.ToArray(); } }
        public IReadOnlyList<PlayLog> PlayLogs { get { lock (Sync) return playLogs.ToArray(); } }
        /// <summary>Devices whose jackpot lock (travar_acumulado.php) was received, in order.</summary>
        public IReadOnlyList<string> Travas { get { lock (Sync) return travas.ToArray(); } }

        /// <summary>The endpoint (e.g. "add_creditos_novo.php") drops its requests without a response while silent.</summary>
        public void SetSilent(string endpoint, bool isSilent)
        {
            lock (Sync) { if (isSilent) silent.Add(endpoint); else silent.Remove(endpoint); }
        }

        internal bool IsSilent(string endpoint) { return silent.Contains(endpoint); }

        /// <summary>Sets one machine parameter of a listed device (as verificar_parametros_novo.php answers it).</summary>
        public bool SetParam(string id, string key, string value)
        {
            lock (Sync)
            {
                if (FindDevice(id) == null) return false;
                Params(id)[key] = value;
                return true;
            }
        }

        /// <summary>The machine parameters of a device, from the defaults on first use (caller holds the lock).</summary>
        internal Dictionary<string, string> Params(string id)
        {
            Dictionary<string, string> p;
            if (parametros.TryGetValue(id, out p)) return p;
            p = new Dictionary<string, string>
            {
                ["lastversion"] = "1", ["dificuldade"] = "70", ["porcent_acumu"] = "2", ["centavosbingo"] = "10",
                ["matematica_slot"] = "0", ["modo_slot"] = "0", ["rtp_novo"] = "1", ["creditoteclado"] = "1", ["pix_habilitado"] = "0",
                ["zerarleituravirtual"] = "0", ["zerarleituraparcial"] = "0", ["acum5max"] = "5000",
                ["roleta_multi"] = "0", ["id_pais"] = "33", ["roleta_valorcr"] = "1", ["sorteio_terminal_roleta"] = "0",
                ["pleno"] = "20", ["semipleno"] = "40", ["quadra"] = "80", ["chance"] = "100", ["minimochance"] = "5", ["maximoficha"] = "1000",
            };
            for (int i = 1; i <= 10; i++)
            {
                p["acum" + i + "min"] = (10 * i).ToString();
                p["acum" + i + "med"] = (20 * i).ToString();
                p["acum" + i + "max"] = (100 * i).ToString();
            }
            parametros[id] = p;
            return p;
        }

        internal void LogTrava(string id) { travas.Add(id); }
        internal void LogCrash(CrashLog c) { crashLogs.Add(c); }

        /// <summary>Stores the play log unless (device, seq) is already stored; false for a repeat.</summary>
        internal bool LogPlay(PlayLog p)
        {
            if (playLogs.Any(x => x.DeviceId == p.DeviceId && x.Seq == p.Seq)) return false;
            playLogs.Add(p);
            return true;
        }
    }
}
