// Stand-in for the roulette's server: the open round (roleta_rodada.php) and a round's number (roleta_resultado.php),
// with the round's pendulums, every value as text and lists as "a,b,c", for a listed device.
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;

namespace StubServer
{
    public sealed partial class GameServer
    {
        Dictionary<string, object> RoletaRodadaReply(string id)
        {
            if (State.FindDevice(id) == null)
                return new Dictionary<string, object> { ["erro"] = "Dispositivo nao encontrado" };
            RoletaRodada r = State.RoletaAbertaAgora();
            var (quentes, frios) = State.RoletaQuentesFrios();
            return new Dictionary<string, object>
            {
                ["rodada"] = r.Rodada.ToString(),
                ["tempo"] = State.RoletaTempo.ToString(),
                ["pendulos"] = string.Join(",", r.Pendulos),
                ["premios"] = string.Join(",", r.Premios),
                ["ativos"] = string.Join(",", r.Ativos.Select(a => a ? "1" : "0")),
                ["quentes"] = string.Join(",", quentes),
                ["frios"] = string.Join(",", frios),
            };
        }

        Dictionary<string, object> RoletaResultadoReply(IQueryCollection q)
        {
            int rodada;
            if (State.FindDevice(q["idprod"]) == null || !Int(q, "rodada", out rodada))
                return new Dictionary<string, object> { ["erro"] = InvalidParams };
            Dictionary<string, object> reply = new Dictionary<string, object> { ["rodada"] = rodada.ToString(), ["numero"] = State.RoletaFecha(rodada).ToString() };
            RoletaRodada r = State.RoletaDa(rodada);
            if (r != null)
            {
                reply["pendulos"] = string.Join(",", r.Pendulos);
                reply["premios"] = string.Join(",", r.Premios);
                reply["ativos"] = string.Join(",", r.Ativos.Select(a => a ? "1" : "0"));
            }
            return reply;
        }
    }
}
