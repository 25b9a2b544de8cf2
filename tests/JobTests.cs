using System;
using System.Runtime.InteropServices;
using KNmCetilBD;
using Xunit;

/// <summary>
/// Each job through KNmCetil, logged in as ana on the stand-in server. Mono's listener can lose a
/// connection that comes while it takes another, so the tests share one session where they can.
/// </summary>
public class JobTests : IClassFixture<LoggedInServer>
{
    private readonly Server server;
    private readonly KNmCetil client;
    private object data, owner;
    private string error;
    private int count;

    public JobTests(LoggedInServer server)
    {
        this.server = server;
        client = server.Client;
    }

    [Fact]
    public void Set_Appserver_and_ProgramLogin_open_a_session_and_return_what_the_server_answers()
    {
        // A second session without a login, so logging in as luis leaves the shared ana session
        // alone.
        KNmCetil other = server.Connect();
        Assert.Equal(0, other.ProgramLogin(new object[] { "luis", "x" }, out data, out error));
        Assert.Equal(new object[] { "luis" }, data);
        Assert.Equal("", error);
    }

    [Fact]
    public void AS_GetRecords_sends_empty_text_for_null_wraps_Params_and_clears_it()
    {
        object parms = DBNull.Value;
        // A null CommandText arrives as '' and DBNull Params as {''}, so count is min(5, 1) = 1.
        Assert.Equal("AS_GetRecords ana@ {'p',5,0,'',{''},null}", client.AS_GetRecords("p", 5, out count, 0, null, ref parms, ref owner));
        Assert.Equal(1, count);
        // After the call Params comes back as an empty text, not as what was sent.
        Assert.Equal("", parms);
        parms = 7;
        // A single value that is not an array is wrapped, arriving as {7}.
        Assert.Equal("AS_GetRecords ana@ {'p',5,0,'c',{7},null}", client.AS_GetRecords("p", 5, out count, 0, "c", ref parms, ref owner));
        parms = new object[] { "a", 2 };
        // An array goes as it is, so count is min(5, 2) = 2.
        Assert.Equal("AS_GetRecords ana@ {'p',5,1,'c',{'a',2},null}", client.AS_GetRecords("p", 5, out count, 1, "c", ref parms, ref owner));
        Assert.Equal(2, count);
        Assert.Equal("", parms);
    }

    [Fact]
    public void AS_ApplyUpdates_gives_DBNull_for_a_null_result()
    {
        Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("p", new byte[] { 1, 2, 3 }, 2, out count, ref owner));
        Assert.Equal(2, count);
        // OwnerData becomes the answer text, with the bytes shown as 0x01-02-03.
        Assert.Equal("AS_ApplyUpdates ana@ {'p',0x01-02-03,2,null}", owner);
    }

    [Fact]
    public void AS_DataRequest_sends_an_array_as_it_is_and_DBNull_as_an_empty_text()
    {
        Assert.Equal("AS_DataRequest ana@ {'p',{'a'}}", client.AS_DataRequest("p", new object[] { "a" }));
        Assert.Equal("AS_DataRequest ana@ {'p',{''}}", client.AS_DataRequest("p", DBNull.Value));
    }

    [Fact]
    public void AS_GetProviderNames_returns_the_servers_list()
    {
        Assert.Equal("AS_GetProviderNames ana@ {}", client.AS_GetProviderNames());
    }

    [Fact]
    public void AS_GetParams_returns_the_providers_parameters()
    {
        owner = "o";
        Assert.Equal("AS_GetParams ana@ {'p','o'}", client.AS_GetParams("p", ref owner));
    }

    [Fact]
    public void AS_RowRequest_returns_the_servers_row()
    {
        Assert.Equal("AS_RowRequest ana@ {'p','r',3,null}", client.AS_RowRequest("p", "r", 3, ref owner));
    }

    [Fact]
    public void AS_Execute_hands_back_the_servers_Params()
    {
        object parms = "x";
        client.AS_Execute("p", "c", ref parms, ref owner);
        Assert.Equal("AS_Execute ana@ {'p','c','x',null}", parms);
    }

    [Fact]
    public void Generic_sends_an_array_as_it_is_and_DBNull_as_an_empty_text()
    {
        Assert.Equal(2, client.Generic(new object[] { "a", 1 }, out data));
        Assert.Equal(new object[] { "Generic ana@ {'a',1}" }, data);
        Assert.Equal(1, client.Generic(DBNull.Value, out data));
        Assert.Equal(new object[] { "Generic ana@ {''}" }, data);
    }

    [Fact]
    public void BuscarFechaServidor_returns_the_servers_clock()
    {
        Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidas_reaches_the_server()
    {
        client.ActualizarSalidas("SALIDA7");
        // The job returns nothing, so the test checks the line the server printed. Took polls for
        // up to fifty times 100 ms.
        Assert.True(server.Took("ActualizarSalidas {'SALIDA7'}"));
    }

    [Fact]
    public void BuscarPathProgramaArreglo_returns_a_path_for_each_program()
    {
        client.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "-v", "A", "ana", out data);
        // Each entry is this shared answer followed by one program, in the order sent.
        string answer = "BuscarPathProgramaArreglo ana@ {'-v','A','ana'} ";
        Assert.Equal(new object[] { answer + "'P1'", answer + "'P2'" }, data);
    }

    [Fact]
    public void GenerarRMT_returns_the_servers_code()
    {
        Assert.Equal(2, client.GenerarRMT(new object[] { 2026, 12 }));
    }

    [Fact]
    public void AsignaEmpresa_sets_the_sessions_company()
    {
        // A separate session, so the shared ana session keeps no company and the other tests can
        // still expect "ana@".
        KNmCetil other = server.Connect("luis", "x");
        other.AsignaEmpresa(new object[] { "ACME" });
        Assert.Equal("AS_GetProviderNames luis@ACME {}", other.AS_GetProviderNames());
    }

    [Fact]
    public void EjecutarSQL_returns_the_servers_code_data_and_error()
    {
        Assert.Equal(2, client.EjecutarSQL(new object[] { "SELECT nombre FROM empleados WHERE codigo = @codigo", 7 }, out data, out error));
        Assert.Equal(new object[] { "EjecutarSQL ana@ {'SELECT nombre FROM empleados WHERE codigo = @codigo',7}" }, data);
        Assert.Equal("", error);
    }

    [Fact]
    public void Procesar_returns_the_servers_code_data_and_error()
    {
        Assert.Equal(1, client.Procesar(new object[] { "nomina" }, out data, out error));
        Assert.Equal(new object[] { "Procesar ana@ {'nomina'}" }, data);
        Assert.Equal("", error);
    }

    [Fact]
    public void Progreso_returns_the_servers_code_data_and_error()
    {
        Assert.Equal(1, client.Progreso(new object[] { "nomina" }, out data, out error));
        Assert.Equal(new object[] { "Progreso ana@ {'nomina'}" }, data);
        Assert.Equal("", error);
    }

    [Fact]
    public void A_server_fault_reaches_the_caller_as_COMException_with_its_text()
    {
        KNmCetil other = server.Connect();
        Assert.Equal("AS_GetProviderNames: the session has no login", Assert.Throws<COMException>(() => other.AS_GetProviderNames()).Message);
    }
}

/// <summary>On its own server, so that no later session comes while this one closes.</summary>
public class DisposeTests
{
    [Fact]
    public void After_Dispose_a_call_raises_COMException()
    {
        // Disposing the Server kills its process at the end of the test.
        using (Server server = new Server())
        {
            KNmCetil client = server.Connect("ana", "clave");
            client.Dispose();
            // The message carries the name of the exception type, not only its text.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
        }
    }
}
