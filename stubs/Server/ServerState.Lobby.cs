// Stand-in for the game's servers: the data of the lobby (the club's game list and the cash-outs asked through cobrar.php).
using System.Collections.Generic;

namespace StubServer
{
    public sealed class Cobranca
    {
        public string DeviceId; public int Tipo;
    }

    public sealed partial class ServerState
    {
        readonly List<Cobranca> cobrancas = new List<Cobranca>();
        int jogosDoClube = 24;

        /// <summary>Games in the club's list (get_jogos_habilitados.php answers one entry each; a device's Games enable them).</summary>
        public int JogosDoClube { get { lock (Sync) return jogosDoClube; } set { lock (Sync) jogosDoClube = value; } }

        /// <summary>The cash-outs received (tipo 0 asks, tipo 1 confirms), in order.</summary>
        public IReadOnlyList<Cobranca> Cobrancas { get { lock (Sync) return cobrancas.ToArray(); } }

        internal void LogCobranca(Cobranca c) { cobrancas.Add(c); }
    }
}
