// Stand-in for the club's web site, which the kiosk's browser shows: a home page and a games page for each club
// listed in the data (site/index.html?clube=NAME, site/jogos.html?clube=NAME); an unknown club is not found.
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace StubServer
{
    public sealed partial class GameServer
    {
        Task Site(HttpContext ctx, string page, IQueryCollection q)
        {
            Club club = State.FindClub(q["clube"]);
            if (club == null)
            {
                ctx.Response.StatusCode = 404;
                return ctx.Response.WriteAsync("Clube nao encontrado");
            }
            string name = WebUtility.HtmlEncode(club.Name);
            string link = "?clube=" + WebUtility.UrlEncode(club.Name);
            string body = page == "jogos.html"
                ? "<h1>Jogos do " + name + "</h1><a href=\"index.html" + link + "\">Inicio</a>"
                : "<h1>" + name + "</h1><a href=\"jogos.html" + link + "\">Jogos</a>";
            ctx.Response.ContentType = "text/html; charset=utf-8";
            return ctx.Response.WriteAsync("<html><head><title>" + name + "</title></head><body>" + body + "</body></html>");
        }
    }
}
