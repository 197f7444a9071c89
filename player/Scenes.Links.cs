// Scene Links: what a game scene holds around ServerGame, until the games are in the build: GlobalDatabase with
// the senders beside it (CreditsSender, LeituraSender, LogSaver), WatchDog, LockCheck, LogJogada and ServerGame.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildLinks()
    {
        ClubServer();

        AddGlobalDatabase();
        Add<WatchDog>("WatchDog");

        AddLockCheck();

        Add<LogJogada>("LogJogada");

        ServerGame server = Add<ServerGame>("ServerGame");
        GameObject cobrar = new GameObject("btnCobrar");
        Label(cobrar.transform, "lblCobrar", "COBRAR");
        server.noPayButtonMode = new[] { cobrar };
    }
}
