using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmCetilBD;
using Xunit;

/// <summary>Sessions dropped by killing the stand-in server and starting it again.</summary>
public class ReconnectTests : IClassFixture<Server>
{
    private readonly Server server;
    private object data, owner, parms = "x";
    private string error;
    private int count;

    public ReconnectTests(Server server)
    {
        this.server = server;
    }

    private void Restart()
    {
        server.Stop();
        server.Start();
    }

    [Fact]
    public void A_retrying_call_rebuilds_the_channel_and_replays_the_login()
    {
        KNmCetil client = server.Connect("ana", "clave");
        // Keeps the old channel through the private field com so the test can check that it was
        // closed.
        ICommunicationObject dropped = (ICommunicationObject)typeof(KNmCetil).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
        Restart();
        Assert.Equal("AS_GetRecords ana@ {'p',1,0,'c',{'x'},null}", client.AS_GetRecords("p", 1, out count, 0, "c", ref parms, ref owner));
        Assert.Equal(CommunicationState.Closed, dropped.State);
    }

    [Fact]
    public void A_call_that_does_not_retry_raises_the_inactivity_text()
    {
        KNmCetil client = server.Connect("ana", "clave");
        Restart();
        Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
    }

    [Fact]
    public void A_replayed_login_that_is_refused_raises_the_servers_text()
    {
        // Logging in with an empty password is refused, so the replay after the restart is refused
        // too.
        KNmCetil client = server.Connect("ana", "");
        Restart();
        Assert.Equal("ProgramLogin: the user or the password is empty", Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "x" }, out data, out error)).Message);
    }

    [Fact]
    public void ProgramLogin_returns_0_and_the_error_when_the_server_has_gone()
    {
        KNmCetil client = server.Connect("ana", "clave");
        server.Stop();
        try
        {
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "clave" }, out data, out error));
            Assert.NotEmpty(error);
        }
        finally
        {
            // Restarts the server even if an assertion fails, so later tests have one.
            server.Start();
        }
    }
}
