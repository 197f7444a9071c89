// Stand-in for the game's servers: the update/club portal under /apk/ and the club's game server at the root, on 127.0.0.1 over HTTPS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace StubServer
{
    public sealed partial class GameServer : IDisposable
    {
        const string InvalidParams = "Parametros Invalidos";

        WebApplication app;

        public ServerState State { get; } = new ServerState();
        public int Port { get; private set; }
        public string Host { get { return "127.0.0.1:" + Port; } }
        public string PortalUrl { get { return "https://" + Host + "/apk/"; } }
        public string ClubUrl { get { return "https://" + Host + "/"; } }

        GameServer() { }

        /// <summary>Loads the seed (default: data.json beside this assembly) and listens on a free loopback port.</summary>
        public static GameServer Start(string dataPath = null)
        {
            if (dataPath == null)
                dataPath = Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "data.json");
            GameServer server = new GameServer();
            server.State.Load(JsonSerializer.Deserialize<Seed>(File.ReadAllText(dataPath)));

            X509Certificate2 cert = MakeCertificate();
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(cert)));
            server.app = builder.Build();
            server.app.Run(server.Handle);
            server.app.StartAsync().GetAwaiter().GetResult();

            string address = server.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            server.Port = new Uri(address).Port;
            return server;
        }

        public void Dispose()
        {
            if (app == null) return;
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
            app = null;
        }

        static X509Certificate2 MakeCertificate()
        {
            using (RSA rsa = RSA.Create(2048))
            {
                CertificateRequest req = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder san = new SubjectAlternativeNameBuilder();
                san.AddIpAddress(IPAddress.Loopback);
                req.CertificateExtensions.Add(san.Build());
                req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                using (X509Certificate2 made = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1)))
                    return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
            }
        }

        Task Handle(HttpContext ctx)
        {
            string path = ctx.Request.Path.Value ?? "/";
            IQueryCollection q = ctx.Request.Query;
            bool portal = path.StartsWith("/apk/", StringComparison.Ordinal);
            string name = portal ? path.Substring(5) : path.TrimStart('/');

            lock (State.Sync)
            {
                State.LogRequest(path + ctx.Request.QueryString.Value);
                if (portal && !State.PortalOnline)
                {
                    ctx.Abort();
                    return Task.CompletedTask;
                }

                if (!portal && State.IsSilent(name)) { ctx.Abort(); return Task.CompletedTask; }
                switch (portal ? "apk/" + name : name)
                {
                    case "apk/UpdateKioski2017.php":
                    case "apk/UpdateKioski2017windows.php":
                    case "UpdateKioski2017.php":
                    case "UpdateKioski2017windows.php":
                        return Text(ctx, UpdateCheck(name, q));
                    case "apk/getClub8.php":
                        return Json(ctx, GetClub(q));
                    case "versao_servidor.php":
                        return Json(ctx, new Dictionary<string, object> { ["protocolo"] = State.Protocolo });
                    case "verificar_status.php":
                        return Text(ctx, Status(q["idprod"], q["dono"]));
                    case "sendleiturarealtime.php":
                        return Text(ctx, Leitura(q));
                    case "sendleiturarealtime_dbsync.php":
                        return Text(ctx, DbSyncReading(q));
                    case "verificar_realtime_novo.php":
                        return Json(ctx, Realtime(q["idprod"]));
                    case "add_creditos_novo.php":
                        return Json(ctx, CreditNoteReply(q));
                    case "set_leitura.php":
                        return SetLeitura(ctx, q);
                    case "credito_checkpoint.php":
                        return Json(ctx, CheckpointReply(q));
                    case "site/index.html": case "site/jogos.html": return Site(ctx, name.Substring(5), q);
                    case "verificar_parametros_novo.php": return Json(ctx, Parametros(q["idprod"]));
                    case "travar_acumulado.php": return Text(ctx, Travar(q["idprod"]));
                    case "get_jogos_habilitados.php": return JogosHabilitados(ctx, q["id"]);
                    case "cobrar.php": return Json(ctx, Cobrar(q));
                    case "add_crashlog.php": return Text(ctx, CrashLogReply(ctx));
                    case "add_logjogada.php": return Text(ctx, PlayLogReply(q));
                    case "rotinas_987/identificaCliente.php": return Text(ctx, IdentificaCliente(q));
                    case "roleta_rodada.php": return Json(ctx, RoletaRodadaReply(q["idprod"]));
                    case "roleta_resultado.php": return Json(ctx, RoletaResultadoReply(q));
                    default:
                        ctx.Response.StatusCode = 404;
                        return ctx.Response.WriteAsync("Not Found");
                }
            }
        }

        static Task Text(HttpContext ctx, string body)
        {
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            return ctx.Response.WriteAsync(body);
        }

        static Task Json(HttpContext ctx, Dictionary<string, object> body)
        {
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(JsonSerializer.Serialize(body));
        }

        static bool Int(IQueryCollection q, string key, out int value)
        {
            return int.TryParse(q[key].ToString(), out value);
        }

        // "Atualizado!;<version>;<limit>" when the version sent is the current one (or newer),
        // else "Desatualizado;<package path, relative to the server>;<limit>".
        string UpdateCheck(string name, IQueryCollection q)
        {
            int sent;
            Int(q, "version", out sent);
            if (sent >= State.Version)
                return "Atualizado!;" + State.Version + ";" + State.UpdateLimit;
            string package = name == "UpdateKioski2017windows.php"
                ? "apk/kiosk-" + State.Version + "-windows-" + (string.IsNullOrEmpty(q["arch"]) ? "x86_64" : q["arch"].ToString()) + ".zip"
                : "apk/kiosk-" + State.Version + ".apk";
            return "Desatualizado;" + package + ";" + State.UpdateLimit;
        }

        Dictionary<string, object> GetClub(IQueryCollection q)
        {
            string s = q["s"];
            if (s != "7" && s != "8")
                return new Dictionary<string, object> { ["error"] = 1, ["data"] = InvalidParams };
            Club club = State.FindClub(q["name"]);
            if (club == null)
                return new Dictionary<string, object> { ["error"] = 1, ["data"] = "Clube nao encontrado" };
            Dictionary<string, object> data = new Dictionary<string, object> { ["name"] = club.Name, ["url"] = club.Url ?? Host };
            if (s == "8" && !string.IsNullOrEmpty(club.UrlKiosk))
                data["url_kiosk"] = club.UrlKiosk;
            return new Dictionary<string, object> { ["error"] = 0, ["data"] = data };
        }

        // "ON#password#limit#maxCredit" for a listed device that is ON, else "OFF".
        // An unknown id is registered with its owner as OFF, awaiting the operator.
        string Status(string id, string owner)
        {
            if (string.IsNullOrEmpty(id)) return "OFF";
            Device d = State.FindDevice(id);
            if (d == null)
            {
                State.RegisterDevice(id, owner);
                return "OFF";
            }
            return d.IsOn ? "ON#" + d.Password + "#" + d.Limit + "#" + d.MaxCredit : "OFF";
        }

        string Leitura(IQueryCollection q)
        {
            Reading r = new Reading { DeviceId = q["idprod"], Seq = q["seq"], Inst = q["inst"], Sig = q["sig"] };
            if (string.IsNullOrEmpty(r.DeviceId) || !Int(q, "entrada", out r.Entrada) || !Int(q, "saida", out r.Saida)
                || !Int(q, "entrada_virtual", out r.EntradaVirtual) || !Int(q, "saida_virtual", out r.SaidaVirtual))
                return "ERRO#" + InvalidParams;
            State.LogReading(r);
            // zeroed virtual readings answer the server's request to zero them
            Device d = State.FindDevice(r.DeviceId);
            if (d != null && r.EntradaVirtual == 0 && r.SaidaVirtual == 0)
                d.ZerarLeituraVirtual = false;
            return "OK";
        }

        string DbSyncReading(IQueryCollection q)
        {
            DbSync s = new DbSync { DeviceId = q["idprod"], Creditos = q["creditos"] };
            if (string.IsNullOrEmpty(s.DeviceId) || !Int(q, "apostado", out s.Apostado) || !Int(q, "premiado", out s.Premiado))
                return "ERRO#" + InvalidParams;
            State.LogDbSync(s);
            return "OK";
        }

        Dictionary<string, object> Realtime(string id)
        {
            Device d = State.FindDevice(id) ?? new Device();
            string creditos = "SC";
            if (d.IsOn && d.Credits.Count > 0)
            {
                creditos = d.Credits[0].ToString();
                d.Credits.RemoveAt(0);
            }
            return new Dictionary<string, object>
            {
                ["limiteNegativo"] = d.Limit,
                ["pagamentoAutomatico"] = d.MaxCredit,
                ["codigoLiberacao"] = d.Password ?? "",
                ["servidor"] = d.IsOn ? "ON" : "OFF",
                ["destrava"] = d.Destrava.ToString(),
                ["destrava2"] = d.Destrava2.ToString(),
                ["zerarLeituraVirtual"] = d.ZerarLeituraVirtual ? "1" : "0",
                ["enviar_leitura"] = d.EnviarLeitura ? "1" : "0",
                ["credito_bloqueado"] = d.CreditoBloqueado ? "1" : "0",
                ["creditos"] = creditos,
            };
        }

        // {"success":1,"msg":"OK"} once stored (a repeat of (idprod, seq) is confirmed again, not stored twice);
        // {"success":0,"msg":"Parametros Invalidos"} for bad or missing parameters.
        Dictionary<string, object> CreditNoteReply(IQueryCollection q)
        {
            CreditNote n = new CreditNote { DeviceId = q["idprod"], Jogo = q["jogo"], Origem = q["origem"], Inst = q["inst"], Sig = q["sig"] };
            if (string.IsNullOrEmpty(n.DeviceId) || !Int(q, "valor", out n.Valor) || !Int(q, "tipo", out n.Tipo) || !Int(q, "seq", out n.Seq))
                return new Dictionary<string, object> { ["success"] = 0, ["msg"] = InvalidParams };
            bool fresh = State.LogCreditNote(n);
            return new Dictionary<string, object> { ["success"] = 1, ["msg"] = fresh ? "OK" : "Duplicada" };
        }

        // "OK" after storing the panel state; 400 "Parametros Invalidos" or 404 for an unknown device.
        Task SetLeitura(HttpContext ctx, IQueryCollection q)
        {
            string valor = q["valor"];
            if (string.IsNullOrEmpty(q["idprod"]) || (valor != "0" && valor != "1"))
            {
                ctx.Response.StatusCode = 400;
                return Text(ctx, InvalidParams);
            }
            Device d = State.FindDevice(q["idprod"]);
            if (d == null)
            {
                ctx.Response.StatusCode = 404;
                return Text(ctx, "Dispositivo nao encontrado");
            }
            d.EnviarLeitura = valor == "1";
            return Text(ctx, "OK");
        }

        // {"aceito":bool,"bloqueado":bool[,"motivo":text]}
        Dictionary<string, object> CheckpointReply(IQueryCollection q)
        {
            Checkpoint c = new Checkpoint { DeviceId = q["idprod"], Sig = q["sig"] };
            if (string.IsNullOrEmpty(c.DeviceId) || !Int(q, "credito", out c.Credito) || !Int(q, "apostado", out c.Apostado)
                || !Int(q, "premiado", out c.Premiado) || !Int(q, "seq", out c.Seq) || !long.TryParse(q["ts"].ToString(), out c.Ts))
                return new Dictionary<string, object> { ["aceito"] = false, ["bloqueado"] = false, ["motivo"] = InvalidParams };
            if (!CheckpointSigned(c))
                return new Dictionary<string, object> { ["aceito"] = false, ["bloqueado"] = false, ["motivo"] = "Assinatura invalida" };
            State.LogCheckpoint(c);
            Device d = State.FindDevice(c.DeviceId);
            Dictionary<string, object> reply = new Dictionary<string, object> { ["aceito"] = true, ["bloqueado"] = d != null && d.CreditoBloqueado };
            if (d != null && d.CreditoBloqueado)
                reply["motivo"] = "Tablet bloqueado pelo servidor.";
            return reply;
        }
    }
}
