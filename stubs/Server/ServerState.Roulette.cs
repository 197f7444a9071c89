// Stand-in for the game's servers: the roulette's rounds, one sequence for the whole club. A round is open for bets
// until a terminal asks for its number (roleta_resultado.php): then it is drawn, kept, and the next one opens.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StubServer
{
    public sealed class RoletaRodada
    {
        public int Rodada; public int[] Pendulos; public int[] Premios; public bool[] Ativos; public int Numero = -1;
    }

    public sealed partial class ServerState
    {
        static readonly int[] RoletaMultiplicadores = { 50, 100, 150, 200, 300, 500 };

        readonly Dictionary<int, RoletaRodada> roletaRodadas = new Dictionary<int, RoletaRodada>();
        readonly Queue<int> roletaProximos = new Queue<int>();
        readonly Random roletaRng = new Random();
        int roletaAberta = 1;
        int roletaTempo = 20;
        int[] roletaPendulosFixos;
        int[] roletaPremiosFixos;

        /// <summary>The round open for bets.</summary>
        public int RoletaAberta { get { lock (Sync) return roletaAberta; } }

        /// <summary>Seconds of betting a round gives (roleta_rodada.php's "tempo").</summary>
        public int RoletaTempo { get { lock (Sync) return roletaTempo; } set { lock (Sync) roletaTempo = value; } }

        /// <summary>The numbers the next rounds draw, in order (after them, random ones).</summary>
        public void RoletaSortear(params int[] numeros)
        {
            lock (Sync) foreach (int n in numeros) roletaProximos.Enqueue(n);
        }

        /// <summary>The five pendulums (numbers and multipliers, all on) of the rounds that open from now on; null for random ones.</summary>
        public void RoletaPendulos(int[] numeros, int[] premios)
        {
            lock (Sync) { roletaPendulosFixos = numeros; roletaPremiosFixos = premios; }
        }

        /// <summary>The number drawn in a round, -1 while it is open.</summary>
        public int RoletaNumero(int rodada)
        {
            lock (Sync) return roletaRodadas.TryGetValue(rodada, out RoletaRodada r) ? r.Numero : -1;
        }

        /// <summary>The open round, made with its pendulums on first use (caller holds the lock).</summary>
        internal RoletaRodada RoletaAbertaAgora()
        {
            if (roletaRodadas.TryGetValue(roletaAberta, out RoletaRodada r)) return r;
            r = new RoletaRodada { Rodada = roletaAberta, Ativos = new[] { true, true, true, true, true } };
            if (roletaPendulosFixos != null)
            {
                r.Pendulos = (int[])roletaPendulosFixos.Clone();
                r.Premios = (int[])roletaPremiosFixos.Clone();
            }
            else
            {
                r.Pendulos = Enumerable.Range(0, 37).OrderBy(_ => roletaRng.Next()).Take(5).ToArray();
                r.Premios = r.Pendulos.Select(_ => RoletaMultiplicadores[roletaRng.Next(RoletaMultiplicadores.Length)]).ToArray();
            }
            roletaRodadas[roletaAberta] = r;
            return r;
        }

        /// <summary>The number of a round: the open one is drawn now and the next one opens; -1 for a round not yet open (caller holds the lock).</summary>
        internal int RoletaFecha(int rodada)
        {
            if (roletaRodadas.TryGetValue(rodada, out RoletaRodada r) && r.Numero >= 0) return r.Numero;
            if (rodada != roletaAberta) return -1;
            r = RoletaAbertaAgora();
            r.Numero = roletaProximos.Count > 0 ? roletaProximos.Dequeue() : roletaRng.Next(37);
            roletaAberta++;
            return r.Numero;
        }

        /// <summary>A round already opened, or null (caller holds the lock).</summary>
        internal RoletaRodada RoletaDa(int rodada)
        {
            return roletaRodadas.TryGetValue(rodada, out RoletaRodada r) ? r : null;
        }

        /// <summary>The five numbers drawn most and least often in the last 100 rounds (caller holds the lock).</summary>
        internal (int[] quentes, int[] frios) RoletaQuentesFrios()
        {
            List<int> ultimos = roletaRodadas.Values.Where(x => x.Numero >= 0).OrderByDescending(x => x.Rodada).Take(100).Select(x => x.Numero).ToList();
            if (ultimos.Count == 0) return (new int[0], new int[0]);
            var contagem = Enumerable.Range(0, 37).Select(n => (n, c: ultimos.Count(x => x == n))).ToList();
            int[] quentes = contagem.Where(x => x.c > 0).OrderByDescending(x => x.c).ThenBy(x => x.n).Take(5).Select(x => x.n).ToArray();
            int[] frios = contagem.OrderBy(x => x.c).ThenBy(x => x.n).Take(5).Select(x => x.n).ToArray();
            return (quentes, frios);
        }
    }
}
