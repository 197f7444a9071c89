// Stand-in for the club's game server: the endpoints of the lobby: the device's game list (get_jogos_habilitados.php,
// with the list's hash in the X-Menu-Hash header) and the cash-out (cobrar.php, tipo 0 then tipo 1).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace StubServer
{
    public sealed partial class GameServer
    {
        // One entry per game of the club's list, in order: habilitado 1 for the device's games, ativo, pos, vrcredito.
        // An unknown device gets an empty list.
        Task JogosHabilitados(HttpContext ctx, string id)
        {
            Device d = State.FindDevice(id);
            List<Dictionary<string, object>> jogos = new List<Dictionary<string, object>>();
            if (d != null)
                for (int i = 0; i < State.JogosDoClube; i++)
                    jogos.Add(new Dictionary<string, object>
                    {
                        ["habilitado"] = d.Games.Contains(i) ? 1 : 0, ["ativo"] = "1", ["pos"] = i.ToString(), ["vrcredito"] = 10,
                    });
            string body = JsonSerializer.Serialize(jogos);
            using (SHA1 sha = SHA1.Create())
                ctx.Response.Headers["X-Menu-Hash"] = Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(body))).Substring(0, 12).ToLowerInvariant();
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(body);
        }

        // tipo 0: {"success":1,"msg":"Descreditado"} (the payout is taken); tipo 1: {"success":1,"msg":"Cobrado"} (paid).
        // A device not listed or OFF, or another tipo: success 0.
        Dictionary<string, object> Cobrar(IQueryCollection q)
        {
            int tipo;
            if (string.IsNullOrEmpty(q["idprod"]) || !Int(q, "tipo", out tipo) || (tipo != 0 && tipo != 1))
                return new Dictionary<string, object> { ["success"] = 0, ["msg"] = InvalidParams };
            Device d = State.FindDevice(q["idprod"]);
            if (d == null || !d.IsOn)
                return new Dictionary<string, object> { ["success"] = 0, ["msg"] = "Dispositivo bloqueado" };
            State.LogCobranca(new Cobranca { DeviceId = d.Id, Tipo = tipo });
            return new Dictionary<string, object> { ["success"] = 1, ["msg"] = tipo == 0 ? "Descreditado" : "Cobrado" };
        }
    }
}
