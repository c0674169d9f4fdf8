using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using SocketIOClient;
using SocketIOClient.Common;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The scripts keep static singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the example's scene against the stand-in server, started once in this process;
/// requests for the app's own address reach it through the proxy setting.
/// </summary>
public abstract class Stage : IDisposable
{
    protected static readonly GameServer server = StartServer();
    readonly Dictionary<string, string> replies = new Dictionary<string, string>(server.replies);
    readonly List<SocketIOClient.SocketIO> peers = new List<SocketIOClient.SocketIO>();

    protected Stage()
    {
        server.requests.Clear();
        Advertisement.result = ShowResult.Finished;
        PlayerPrefs.Open(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
    }

    public void Dispose()
    {
        Engine.Clear();
        foreach (SocketIOClient.SocketIO peer in peers)
        {
            peer.DisconnectAsync().Wait();
        }
        server.replies.Clear();
        foreach (KeyValuePair<string, string> reply in replies)
        {
            server.replies[reply.Key] = reply.Value;
        }
    }

    static GameServer StartServer()
    {
        GameServer started = GameServer.Start(Path.Combine(AppContext.BaseDirectory, "replies"), 0);
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + started.port, true);
        Host.socketUrl = "ws://127.0.0.1:" + started.port + "/socket.io/?EIO=4&transport=websocket";
        return started;
    }

    /// <summary>Opens the app; with an account stored, its token check opens the main panel.</summary>
    protected static string App(bool account = true)
    {
        if (account)
        {
            PlayerPrefs.SetInt("UID", 7);
            PlayerPrefs.SetString("EMAIL", "user@example.com");
            PlayerPrefs.SetString("TOKEN", "a1b2c3d4");
        }
        return Host.Open(AppScene.Build);
    }

    protected static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Do));
    }

    /// <summary>The form the server last received for a request whose path ends with name.</summary>
    protected static Dictionary<string, string> Sent(string name)
    {
        return server.requests.Last(r => r.path.EndsWith(name)).form;
    }

    /// <summary>How many requests whose path ends with name the server received.</summary>
    protected static int Asked(string name)
    {
        return server.requests.Count(r => r.path.EndsWith(name));
    }

    /// <summary>Runs frames until done holds, for at most ten seconds.</summary>
    protected static void Until(Func<bool> done)
    {
        for (Stopwatch watch = Stopwatch.StartNew(); !done(); Thread.Sleep(5))
        {
            Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
            Engine.Step();
        }
    }

    /// <summary>A plain socket.io client of the stand-in server, recording what it receives.</summary>
    protected SocketIOClient.SocketIO Peer(ConcurrentQueue<string> received)
    {
        SocketIOClient.SocketIO peer = new SocketIOClient.SocketIO(new Uri("http://127.0.0.1:" + server.port), new SocketIOOptions { Transport = TransportProtocol.WebSocket });
        peer.OnAny((name, context) =>
        {
            received.Enqueue(context.RawText);
            return Task.CompletedTask;
        });
        peer.ConnectAsync().Wait();
        peers.Add(peer);
        return peer;
    }

    protected static void Emit(SocketIOClient.SocketIO peer, string ev, params string[] pairs)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            data[pairs[i]] = pairs[i + 1];
        }
        peer.EmitAsync(ev, new object[] { data }).Wait();
    }
}
