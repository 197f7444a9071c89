// Credits in and out as the bingos with a COBRAR button take them: the same keys, server calls and pay screen, each game
// naming its script class and the label that shows its credits.
using System.Linq;
using Xunit;
using static Tela;

public static class Caixa
{
    const string Dev = "dev-on";

    /// <summary>
    /// With the game open and Pix enabled: 100 credits from the keyboard, the site's 2,00 at 10 cents a credit (the
    /// screen shows it as <paramref name="site300"/>) and 30 by Pix.
    /// </summary>
    public static void Entram(Kiosk k, string classe, string rotulo, string site300)
    {
        k.Send("key P");
        k.Send("wait 2");
        Assert.Equal(100, Valor(k.Show(), rotulo));
        k.Server.State.AddSiteCredit(Dev, 2);
        Assert.Equal(300, Valor(k.WaitFor(site300, 12), rotulo));
        k.Send("call " + classe + ".goToPix");
        k.Send("call PixManager.PixRecebido 30");
        k.Send("wait 0.2");
        Assert.Equal(330, Valor(k.Show(), rotulo));
    }

    /// <summary>
    /// The <paramref name="total"/> credits go out by three clicks on COBRAR and key R (the server told of both steps),
    /// then 100 more by the manual password with the pay screen open, and 100 more by the site's -7.
    /// </summary>
    public static void Saem(Kiosk k, string classe, string rotulo, int total)
    {
        // Three clicks on COBRAR open the pay screen, key R pays.
        for (int i = 0; i < 3; i++) k.Send("call Button.OnSubmit");
        Assert.Contains("pgtCredito: Créditos: " + total, k.Show());
        k.Send("wait 0.5");
        k.Send("key R");
        k.Send("wait 1");
        Assert.Equal(0, Valor(k.Show(), rotulo));
        Assert.Equal(0, k.ReadPrefs().GetProperty("Credits").GetInt32());
        // the server's answer may take longer than a loaded machine's second
        k.WaitUntil(() => k.Server.State.Cobrancas.Count(c => c.DeviceId == Dev) >= 2);
        Assert.Equal(new[] { 0, 1 }, k.Server.State.Cobrancas.Where(c => c.DeviceId == Dev).Select(c => c.Tipo).ToArray());

        // The manual password pays with the screen open.
        k.Send("key P");
        k.Send("wait 2");
        k.Send("key R");
        for (int i = 0; i < 3; i++) k.Send("call " + classe + ".showPass");
        k.Send("type " + classe + ".pgPass 1234");
        k.Send("call " + classe + ".pagamentoManual");
        k.Send("wait 1");
        Assert.Equal(0, Valor(k.Show(), rotulo));

        // The site's -7 opens the pay screen; R pays.
        k.Send("key P");
        k.Send("wait 2");
        k.Server.State.AddSiteCredit(Dev, -7);
        Assert.Contains("pgtCredito: Créditos: 100", k.WaitFor("pgtCredito:", 12));
        k.Send("key R");
        k.Send("wait 1");
        Assert.Equal(0, Valor(k.Show(), rotulo));
        k.WaitUntil(() => k.Server.State.Cobrancas.Count(c => c.DeviceId == Dev) >= 6);
        Assert.Equal(6, k.Server.State.Cobrancas.Count(c => c.DeviceId == Dev));

        // Clicks on COBRAR with no credit open nothing and leave it working once credit comes in.
        for (int i = 0; i < 3; i++) k.Send("call Button.OnSubmit");
        Assert.DoesNotContain("pgtCredito:", k.Show());
        k.Send("key P");
        k.Send("wait 2");
        for (int i = 0; i < 3 && !k.Show().Contains("pgtCredito:"); i++) k.Send("call Button.OnSubmit");
        Assert.Contains("pgtCredito: Créditos: 100", k.Show());
        k.Send("key R");
        k.Send("wait 1");
        Assert.Equal(0, Valor(k.Show(), rotulo));
    }
}
