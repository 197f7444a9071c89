// Stand-in for the game's servers: the data they keep (clubs, devices, what the program sent).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace StubServer
{
    public sealed class Club
    {
        [JsonPropertyName("name")] public string Name { get; set; }
        /// <summary>Club server host ("host:port"); null means this server's own Host.</summary>
        [JsonPropertyName("url")] public string Url { get; set; }
        [JsonPropertyName("url_kiosk")] public string UrlKiosk { get; set; }

        public Club Copy() { return (Club)MemberwiseClone(); }
    }

    public sealed class Device
    {
        [JsonPropertyName("id")] public string Id { get; set; }
        [JsonPropertyName("owner")] public string Owner { get; set; }
        /// <summary>"ON" or "OFF".</summary>
        [JsonPropertyName("status")] public string Status { get; set; } = "OFF";
        [JsonPropertyName("password")] public string Password { get; set; } = "";
        /// <summary>Negative credit limit, kept as a positive number.</summary>
        [JsonPropertyName("limit")] public int Limit { get; set; }
        [JsonPropertyName("max_credit")] public int MaxCredit { get; set; }
        /// <summary>Indices of the enabled games.</summary>
        [JsonPropertyName("games")] public List<int> Games { get; set; } = new List<int>();
        /// <summary>Credits sent by the site and not yet handed over (-7 = cash-out request).</summary>
        [JsonPropertyName("credits")] public List<int> Credits { get; set; } = new List<int>();
        [JsonPropertyName("destrava")] public int Destrava { get; set; }
        [JsonPropertyName("destrava2")] public int Destrava2 { get; set; }
        [JsonPropertyName("zerar_leitura_virtual")] public bool ZerarLeituraVirtual { get; set; }
        /// <summary>Operator panel shown (set by set_leitura.php).</summary>
        [JsonPropertyName("enviar_leitura")] public bool EnviarLeitura { get; set; }
        [JsonPropertyName("credito_bloqueado")] public bool CreditoBloqueado { get; set; }

        public bool IsOn { get { return Status == "ON"; } }

        public Device Copy()
        {
            Device d = (Device)MemberwiseClone();
            d.Games = new List<int>(Games ?? new List<int>());
            d.Credits = new List<int>(Credits ?? new List<int>());
            return d;
        }
    }

    public sealed class Reading
    {
        public string DeviceId; public int Entrada; public int Saida; public int EntradaVirtual; public int SaidaVirtual;
        public string Seq; public string Inst; public string Sig;
    }

    public sealed class DbSync
    {
        public string DeviceId; public string Creditos; public int Apostado; public int Premiado;
    }

    public sealed class CreditNote
    {
        public string DeviceId; public int Valor; public int Tipo; public int Seq;
        public string Jogo; public string Origem; public string Inst; public string Sig;
    }

    public sealed class Checkpoint
    {
        public string DeviceId; public int Credito; public int Apostado; public int Premiado; public int Seq; public long Ts; public string Sig;
    }

    /// <summary>The servers' in-memory data. Every member takes the lock.</summary>
    public sealed partial class ServerState
    {
        internal readonly object Sync = new object();
        readonly List<Club> clubs = new List<Club>();
        readonly Dictionary<string, Device> devices = new Dictionary<string, Device>();
        readonly List<string> requests = new List<string>();
        readonly List<Reading> readings = new List<Reading>();
        readonly List<DbSync> dbSyncs = new List<DbSync>();
        readonly List<CreditNote> creditNotes = new List<CreditNote>();
        readonly List<Checkpoint> checkpoints = new List<Checkpoint>();
        bool portalOnline = true;
        int protocolo = 3;
        int version;
        int updateLimit = 400000;

        /// <summary>When false, requests under /apk/ are dropped without a response.</summary>
        public bool PortalOnline { get { lock (Sync) return portalOnline; } set { lock (Sync) portalOnline = value; } }
        /// <summary>Answered by versao_servidor.php.</summary>
        public int Protocolo { get { lock (Sync) return protocolo; } set { lock (Sync) protocolo = value; } }
        /// <summary>Current program version of the update check ("Atualizado!" for this one or newer).</summary>
        public int Version { get { lock (Sync) return version; } set { lock (Sync) version = value; } }
        /// <summary>Negative limit (as a positive number) in the update check's reply.</summary>
        public int UpdateLimit { get { lock (Sync) return updateLimit; } set { lock (Sync) updateLimit = value; } }

        public IReadOnlyList<string> Requests { get { lock (Sync) return requests.ToArray(); } }
        public IReadOnlyList<Reading> Readings { get { lock (Sync) return readings.ToArray(); } }
        public IReadOnlyList<DbSync> DbSyncs { get { lock (Sync) return dbSyncs.ToArray(); } }
        public IReadOnlyList<CreditNote> CreditNotes { get { lock (Sync) return creditNotes.ToArray(); } }
        public IReadOnlyList<Checkpoint> Checkpoints { get { lock (Sync) return checkpoints.ToArray(); } }
        public IReadOnlyList<Club> Clubs { get { lock (Sync) return clubs.Select(c => c.Copy()).ToArray(); } }
        public IReadOnlyList<Device> Devices { get { lock (Sync) return devices.Values.Select(d => d.Copy()).ToArray(); } }

        /// <summary>A copy of the club, or null.</summary>
        public Club GetClub(string name)
        {
            lock (Sync) { Club c = FindClub(name); return c == null ? null : c.Copy(); }
        }

        public void AddClub(string name, string url = null, string urlKiosk = null)
        {
            lock (Sync)
            {
                clubs.RemoveAll(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
                clubs.Add(new Club { Name = name, Url = url, UrlKiosk = urlKiosk });
            }
        }

        public void RemoveClub(string name)
        {
            lock (Sync) clubs.RemoveAll(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A copy of the device, or null.</summary>
        public Device GetDevice(string id)
        {
            lock (Sync) { Device d; return id != null && devices.TryGetValue(id, out d) ? d.Copy() : null; }
        }

        /// <summary>Adds the device, or replaces the one with the same id.</summary>
        public void AddDevice(string id, string owner, string status = "OFF", string password = "", int limit = 400000, int maxCredit = 60000)
        {
            AddDevice(new Device { Id = id, Owner = owner, Status = status, Password = password, Limit = limit, MaxCredit = maxCredit });
        }

        public void AddDevice(Device device)
        {
            lock (Sync) devices[device.Id] = device.Copy();
        }

        public void RemoveDevice(string id)
        {
            lock (Sync) devices.Remove(id);
        }

        /// <summary>"ON" or "OFF".</summary>
        public void SetStatus(string id, string status)
        {
            Update(id, d => d.Status = status);
        }

        /// <summary>Queues a site credit (-7 asks for a cash-out); each is handed over once.</summary>
        public void AddSiteCredit(string id, int amount)
        {
            Update(id, d => d.Credits.Add(amount));
        }

        /// <summary>Changes a listed device under the lock; false if it is not listed.</summary>
        public bool Update(string id, Action<Device> change)
        {
            lock (Sync)
            {
                Device d;
                if (id == null || !devices.TryGetValue(id, out d)) return false;
                change(d);
                return true;
            }
        }

        // ---- used by the endpoints, caller holds the lock ----

        internal Club FindClub(string name)
        {
            return clubs.FirstOrDefault(c => string.Equals(c.Name, (name ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
        }

        internal Device FindDevice(string id)
        {
            Device d;
            return id != null && devices.TryGetValue(id, out d) ? d : null;
        }

        internal void RegisterDevice(string id, string owner)
        {
            devices[id] = new Device { Id = id, Owner = owner, Status = "OFF" };
        }

        internal void LogRequest(string pathAndQuery) { requests.Add(pathAndQuery); }
        internal void LogReading(Reading r) { readings.Add(r); }
        internal void LogDbSync(DbSync s) { dbSyncs.Add(s); }
        internal void LogCheckpoint(Checkpoint c) { checkpoints.Add(c); }

        /// <summary>Stores the note unless (device, seq) is already stored; false for a repeat.</summary>
        internal bool LogCreditNote(CreditNote n)
        {
            if (creditNotes.Any(x => x.DeviceId == n.DeviceId && x.Seq == n.Seq)) return false;
            creditNotes.Add(n);
            return true;
        }

        internal void Load(Seed seed)
        {
            lock (Sync)
            {
                protocolo = seed.Protocolo;
                version = seed.Version;
                updateLimit = seed.UpdateLimit;
                foreach (Club c in seed.Clubs ?? new List<Club>()) clubs.Add(c);
                foreach (Device d in seed.Devices ?? new List<Device>()) if (d.Id != null) devices[d.Id] = d.Copy();
            }
        }
    }

    /// <summary>The shape of data.json.</summary>
    internal sealed class Seed
    {
        [JsonPropertyName("protocolo")] public int Protocolo { get; set; } = 3;
        [JsonPropertyName("version")] public int Version { get; set; }
        [JsonPropertyName("update_limit")] public int UpdateLimit { get; set; } = 400000;
        [JsonPropertyName("clubs")] public List<Club> Clubs { get; set; }
        [JsonPropertyName("devices")] public List<Device> Devices { get; set; }
    }
}
