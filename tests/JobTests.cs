using KNmCetilBD;
using Xunit;

/// <summary>Each job through KNmCetil on the stand-in server.</summary>
public class JobTests : IClassFixture<Server>
{
    private readonly Server server;
    private object data;
    private string error;

    public JobTests(Server server)
    {
        this.server = server;
    }

    [Fact]
    public void Set_Appserver_and_ProgramLogin_open_a_session_and_return_what_the_server_answers()
    {
        KNmCetil other = server.Connect();
        Assert.Equal(0, other.ProgramLogin(new object[] { "luis", "x" }, out data, out error));
        Assert.Equal(new object[] { "luis" }, data);
        Assert.Equal("", error);
    }
}
