// Runs the server stand-in and game processes the way a player would: typed commands in, printed
// lines out.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Finds the repository by walking up from the test binaries to the first folder holding
/// stubs/server/server.js. If no folder does, the walk reaches the root, where GetDirectoryName
/// gives null and Path.Combine throws.
/// </summary>
static class Repo
{
    public static readonly string Root = Find(AppContext.BaseDirectory);
    static string Find(string dir)
    {
        while (!File.Exists(Path.Combine(dir, "stubs", "server", "server.js"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }
    public static string TempDir()
    {
        // A new GUID in N format (32 hex digits) makes each folder unique. A game therefore starts
        // with fresh saved data unless a test passes the same folder again.
        string dir = Path.Combine(Path.GetTempPath(), "brawler-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }
}

/// <summary>
/// Owns one child process with redirected streams. Standard output and error land line by line in
/// one shared buffer, locked because the handlers run on other threads. The wait and show helpers
/// poll that buffer.
/// </summary>
abstract class Proc : IDisposable
{
    protected readonly Process m_Process;
    readonly StringBuilder m_Output = new StringBuilder();

    protected Proc(string file, string args, Dictionary<string, string> env)
    {
        ProcessStartInfo psi = new ProcessStartInfo(file, args)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        foreach (KeyValuePair<string, string> e in env) psi.Environment[e.Key] = e.Value;
        m_Process = Process.Start(psi);
        m_Process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_Output) m_Output.AppendLine(e.Data); };
        m_Process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (m_Output) m_Output.AppendLine(e.Data); };
        m_Process.BeginOutputReadLine();
        m_Process.BeginErrorReadLine();
    }

    public string Output { get { lock (m_Output) return m_Output.ToString(); } }

    public void Type(string lines)
    {
        // Each line is trimmed and written as its own command, so leading spaces and carriage
        // returns from multi-line strings are not sent.
        foreach (string line in lines.Split('\n')) m_Process.StandardInput.WriteLine(line.Trim());
        m_Process.StandardInput.Flush();
    }

    // Waits until the output holds the text (counting from `after` characters on) and returns the output.
    public string WaitFor(string text, int seconds = 40, int after = 0)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            string output = Output;
            // Math.Min keeps the start inside the text, since IndexOf throws for a start past the
            // end. The output is polled every 100 ms until the deadline; the timeout exception
            // then carries the whole output.
            if (output.IndexOf(text, Math.Min(after, output.Length), StringComparison.Ordinal) >= 0) return output;
            Thread.Sleep(100);
        }
        throw new Exception("timed out waiting for \"" + text + "\"; output was:\n" + Output);
    }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree. The exception is swallowed for a process that
        // exits between the check and the kill.
        try { if (!m_Process.HasExited) m_Process.Kill(true); } catch (InvalidOperationException) { }
        m_Process.WaitForExit(5000);
    }
}

sealed class Server : Proc
{
    public readonly int Port;

    Server(int port, Dictionary<string, string> env)
        : base("node", Path.Combine(Repo.Root, "stubs", "server", "server.js"), env)
    {
        Port = port;
        // Construction blocks until the server prints listening, or throws after the default 40
        // seconds.
        WaitFor("listening");
    }

    public static Server Start(params string[] settings)
    {
        // Binding port 0 lets the system choose a free port. The listener is stopped at once so
        // the server can bind that same port through PORT.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Dictionary<string, string> env = new Dictionary<string, string> { ["PORT"] = port.ToString() };
        // A setting splits at its first '=': BOT_BOUND=0.5 sets BOT_BOUND to 0.5, and a value may
        // itself contain '='.
        foreach (string s in settings) env[s.Split('=')[0]] = s.Substring(s.IndexOf('=') + 1);
        return new Server(port, env);
    }
}

sealed class Game : Proc
{
    public readonly string Data;

    Game(string data, Dictionary<string, string> env, string args)
        : base("dotnet", Path.Combine(AppContext.BaseDirectory, "player.dll") + args, env)
    {
        Data = data;
    }

    // One game process against the server, with its own data folder unless one is given; a setting
    // without '=' is a program argument.
    public static Game Start(Server server, string data = null, params string[] settings)
    {
        data = data ?? Repo.TempDir();
        // Web requests and the socket both point at this server's port, so one game talks to one
        // server.
        Dictionary<string, string> env = new Dictionary<string, string>
        {
            ["UNITY_DATA"] = data,
            ["UNITY_RESOURCES"] = Path.Combine(Repo.Root, "player", "Resources"),
            ["UNITY_HTTP_BASE"] = "http://127.0.0.1:" + server.Port,
            ["GAME_SOCKET_URL"] = "http://127.0.0.1:" + server.Port,
        };
        string args = "";
        foreach (string s in settings)
            if (s.Contains('=')) env[s.Split('=')[0]] = s.Substring(s.IndexOf('=') + 1);
            else args += " " + s;
        return new Game(data, env, args);
    }

    // Runs commands, then `show`, and returns what that show printed.
    public string Show(string commands = null)
    {
        // Counting from the current output length keeps the echo of an earlier show from matching.
        int from = Output.Length;
        if (commands != null) Type(commands);
        // wait 0 serves only as a marker: its echo follows everything show printed, so the text
        // between the two echoes is the show's printout.
        Type("show\nwait 0");
        string output = WaitFor("> show", 60, from);
        int start = output.IndexOf("> show", from, StringComparison.Ordinal);
        output = WaitFor("> wait 0", 60, start);
        return output.Substring(start, output.IndexOf("> wait 0", start, StringComparison.Ordinal) - start);
    }
}
