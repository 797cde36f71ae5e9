/*
 * The constructor runs once before the first test of the collection below, and Dispose runs after
 * its last test. The started flag records whether this run launched the backend, so a backend that
 * was already answering is left running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using Xunit;

/// <summary>
/// The backend for the tests that need it: one that answers at the host's address is reused; else
/// stubs/parse-server/backend.sh starts it, and stops it after those tests.
/// </summary>
public sealed class Backend : IDisposable
{
    readonly bool started;

    public Backend()
    {
        if (Healthy()) return;
        Script("start");
        started = true;
        Assert.True(Healthy(), "the backend does not answer at " + GameHost.Online);
    }

    public void Dispose()
    {
        if (started) Script("stop");
    }

    static bool Healthy()
    {
        using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
        {
            // Any failure counts as unhealthy, including the 5 s timeout or a refused connection;
            // otherwise the body must contain the quoted ok.
            try { return client.GetStringAsync(GameHost.Online + "health").Result.Contains("\"ok\""); }
            catch (Exception) { return false; }
        }
    }

    static void Script(string command)
    {
        // Walks up from the test binaries to the folder holding Athletics.slnx to find the script.
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Athletics.slnx"))) root = Path.GetDirectoryName(root);
        using (Process p = Process.Start("bash", new[] { Path.Combine(root, "stubs", "parse-server", "backend.sh"), command }))
        {
            // After three minutes the script and its child processes are killed, and the call
            // throws.
            if (!p.WaitForExit(180000)) { p.Kill(true); throw new TimeoutException("backend.sh " + command); }
            if (p.ExitCode != 0) throw new Exception("backend.sh " + command + " exited with " + p.ExitCode);
        }
    }
}

[CollectionDefinition("Backend")]
public class BackendCollection : ICollectionFixture<Backend> { }
