// Plays the COM caller: creates KNmCetil, connects it to the application server named by the
// arguments (server, port) and runs each job once, printing what came back. The third argument
// is the stand-in server's AppServer.exe: the example starts it on the port, and restarts it to
// show a dropped session.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using KNmCetilBD;

class Program
{
    /// <summary>
    /// Arrays print as their elements joined in braces, not nested. DBNull is named because
    /// Convert.ToString gives an empty text for it, which would print nothing.
    /// </summary>
    static string Show(object value)
    {
        if (value is object[]) return "{" + string.Join(", ", (object[])value) + "}";
        return value is DBNull ? "DBNull" : Convert.ToString(value);
    }

    static Process StartServer(string[] args)
    {
        // Output is redirected so that StartServer can read the server's first line.
        Process host = Process.Start(new ProcessStartInfo(Path.GetFullPath(args[2]), args[1]) { UseShellExecute = false, RedirectStandardOutput = true });
        Console.WriteLine(host.StandardOutput.ReadLine());
        return host;
    }

    static void Main(string[] args)
    {
        Process host = StartServer(args);
        KNmCetil server = new KNmCetil();
        // Server name and port come from the arguments. The port is the same one handed to the
        // started host.
        server.Set_Appserver(args[0], args[1]);
        object data, owner = "example", parms = DBNull.Value;
        string error;
        int count;
        try { server.BuscarFechaServidor(); }
        catch (COMException e) { Console.WriteLine("Before login: " + e.Message); }
        Console.WriteLine("ProgramLogin, no password: " + server.ProgramLogin(new object[] { "ana", "" }, out data, out error) + " " + error);
        Console.WriteLine("ProgramLogin: " + server.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error) + " " + Show(data));
        server.AsignaEmpresa(new object[] { "ACME" });
        // DBNull Params reach the server as a one-element array, so RecsOut is min(10, 1) = 1.
        Console.WriteLine("AS_GetRecords: " + server.AS_GetRecords("clientes", 10, out count, 0, null, ref parms, ref owner) + ", RecsOut " + count);
        object updated = null;
        Console.WriteLine("AS_ApplyUpdates: " + Show(server.AS_ApplyUpdates("clientes", new byte[] { 1, 2, 3 }, 2, out count, ref updated)) + ", ErrorCount " + count + ", OwnerData " + updated);
        Console.WriteLine("AS_DataRequest: " + server.AS_DataRequest("clientes", DBNull.Value));
        Console.WriteLine("AS_GetProviderNames: " + server.AS_GetProviderNames());
        Console.WriteLine("AS_GetParams: " + server.AS_GetParams("clientes", ref owner));
        Console.WriteLine("AS_RowRequest: " + server.AS_RowRequest("clientes", "fila 4", 1, ref owner));
        parms = "codigo = 7";
        server.AS_Execute("clientes", "recalcular", ref parms, ref owner);
        Console.WriteLine("AS_Execute: " + parms);
        Console.WriteLine("Generic: " + server.Generic(new object[] { "saldo", 7 }, out data) + " " + Show(data));
        Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
        server.ActualizarSalidas("NOMINA");
        Console.WriteLine("ActualizarSalidas: NOMINA recorded");
        // One entry comes back for each program named, so data holds two entries.
        server.BuscarPathProgramaArreglo(new object[] { "NOMINA", "VACACIONES" }, "-v", "A", "ana", out data);
        Console.WriteLine("BuscarPathProgramaArreglo: " + Show(data));
        Console.WriteLine("GenerarRMT: " + server.GenerarRMT(new object[] { 2026, 12 }));
        Console.WriteLine("EjecutarSQL: " + server.EjecutarSQL(new object[] { "SELECT nombre FROM empleados WHERE codigo = @codigo", 7 }, out data, out error) + " " + Show(data) + " " + error);
        Console.WriteLine("Procesar: " + server.Procesar(new object[] { "liquidacion" }, out data, out error) + " " + Show(data) + " " + error);
        Console.WriteLine("Progreso: " + server.Progreso(new object[] { "liquidacion" }, out data, out error) + " " + Show(data) + " " + error);

        // A restarted server has dropped the session: the next call rebuilds the channel and
        // replays the login before it is retried.
        host.Kill();
        // Waiting for the exit makes the port free before the new host binds it.
        host.WaitForExit();
        host = StartServer(args);
        parms = new object[] { "bogota" };
        // One element in Params gives RecsOut 1 once the retried call goes through.
        Console.WriteLine("AS_GetRecords, session dropped: " + server.AS_GetRecords("clientes", 10, out count, 0, "ciudad = ?", ref parms, ref owner));

        server.Dispose();
        try { server.AS_GetProviderNames(); }
        catch (COMException e) { Console.WriteLine("After Dispose: " + e.Message); }
        host.Kill();
    }
}
