using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using KNmCetilBD;

/// <summary>
/// The stand-in server from stubs/AppServer, run as its own process on a free port. It keeps the
/// lines that the server prints for the calls it takes.
/// </summary>
public class Server : IDisposable
{
    public readonly string Port;
    private readonly List<string> Calls = new List<string>();
    private Process process;

    public Server()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
        listener.Stop();
        Start();
    }

    public void Start()
    {
        Process p = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppServer.exe"), Port) { UseShellExecute = false, RedirectStandardOutput = true });
        p.StandardOutput.ReadLine();
        Task.Run(() => { for (string line; (line = p.StandardOutput.ReadLine()) != null;) lock (Calls) Calls.Add(line); });
        process = p;
    }

    public void Stop()
    {
        process.Kill();
        process.WaitForExit();
    }

    /// <summary>Whether the server printed this call, waiting a little for its output.</summary>
    public bool Took(string call)
    {
        for (int i = 0; i < 50; i++, Thread.Sleep(100))
            lock (Calls)
                if (Calls.Contains(call))
                    return true;
        return false;
    }

    public void Dispose()
    {
        Stop();
    }

    /// <summary>A KNmCetil connected to this server and, with a user and password, logged in.</summary>
    public KNmCetil Connect(params object[] login)
    {
        KNmCetil client = new KNmCetil();
        client.Set_Appserver("localhost", Port);
        object data;
        string error;
        if (login.Length > 0)
            client.ProgramLogin(login, out data, out error);
        return client;
    }
}

/// <summary>The stand-in server with one session logged in as ana, shared by the job tests.</summary>
public sealed class LoggedInServer : Server
{
    public readonly KNmCetil Client;

    public LoggedInServer()
    {
        Client = Connect("ana", "clave");
    }
}
