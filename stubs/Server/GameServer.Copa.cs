// Stand-in for the club's client login of the Copa game (rotinas_987/identificaCliente.php): id = the device's
// owner, si = SHA1 of the device's password (the program's salt is empty), v = the program's version, did = the
// device's id without '-' and ':', rv = an optional club (reseller). The reply is "STATUS|player|owner|club|v".
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;

namespace StubServer
{
    public sealed partial class GameServer
    {
        string IdentificaCliente(IQueryCollection q)
        {
            string did = q["did"].ToString();
            Device d = State.Devices.FirstOrDefault(x => x.Id.Replace("-", "").Replace(":", "") == did);
            if (d == null || d.Owner != q["id"].ToString()) return "NOSI|0|||";
            string si = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(d.Password ?? ""))).ToLowerInvariant();
            if (si != q["si"].ToString()) return "NOSH|0|||";
            string rv = q["rv"].ToString();
            if (rv.Length > 0 && State.GetClub(rv) == null) return "NORV|0|||";
            return "OKSI|" + d.Id + "|" + d.Owner + "|" + rv + "|" + q["v"];
        }
    }
}
