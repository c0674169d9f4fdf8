// Stand-in for the game's server. HTTP: a request for .../adpom/api_v3/<path> is answered with the
// reply named by `type` for action.php?type=..., else by the path's last segment (404 and an empty
// body when there is none); proxy requests are accepted. socket.io (Engine.IO 4 over websocket) at
// /socket.io/: relays Chat to the other clients, and PLAY, MOVE and a disconnect to the other players.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class GameServer
{
    /// <summary>Reply bodies by name, read from the replies folder; tests may set their own.</summary>
    public readonly ConcurrentDictionary<string, string> replies = new ConcurrentDictionary<string, string>();
    public readonly ConcurrentQueue<Request> requests = new ConcurrentQueue<Request>();
    readonly ConcurrentDictionary<Client, bool> clients = new ConcurrentDictionary<Client, bool>();
    WebApplication app;
    public int port;

    public static GameServer Start(string folder, int port)
    {
        GameServer server = new GameServer();
        foreach (string file in Directory.GetFiles(folder))
        {
            server.replies[Path.GetFileName(file)] = File.ReadAllText(file);
        }
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        server.app = builder.Build();
        server.app.UseWebSockets();
        server.app.Map("/adpom/api_v3/{**path}", server.Answer);
        server.app.Map("/socket.io", server.Connect);
        server.app.StartAsync().Wait();
        server.port = new Uri(server.app.Urls.First()).Port;
        return server;
    }

    public void WaitForShutdown()
    {
        app.WaitForShutdown();
    }

    async Task Answer(HttpContext context)
    {
        HttpRequest request = context.Request;
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (string field in (await new StreamReader(request.Body).ReadToEndAsync()).Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] pair = field.Split('=', 2);
            form[WebUtility.UrlDecode(pair[0])] = pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : string.Empty;
        }
        string path = request.Path.Value;
        string name = request.Query.ContainsKey("type") ? request.Query["type"].ToString() : path.Substring(path.LastIndexOf('/') + 1);
        requests.Enqueue(new Request(request.Method, path + request.QueryString, form));
        Console.WriteLine(request.Method + " " + path + request.QueryString + " " + string.Join(" ", form.Select(f => f.Key + "=" + f.Value)));
        string reply;
        if (replies.TryGetValue(name, out reply))
        {
            await context.Response.WriteAsync(reply);
        }
        else
        {
            context.Response.StatusCode = 404;
        }
    }

    async Task Connect(HttpContext context)
    {
        if (!context.WebSockets.IsWebSocketRequest)
        {
            context.Response.StatusCode = 400;
            return;
        }
        Client me = new Client { socket = await context.WebSockets.AcceptWebSocketAsync() };
        string sid = Guid.NewGuid().ToString("N");
        await me.Send("0{\"sid\":\"" + sid + "\",\"upgrades\":[],\"pingInterval\":25000,\"pingTimeout\":20000,\"maxPayload\":1000000}");
        clients[me] = true;
        // Pings every 25 seconds as announced, but never checks for the client's "3" reply, unlike
        // a socket.io server, which drops a client that misses pingTimeout.
        using (Timer ping = new Timer(_ => _ = me.Send("2"), null, 25000, 25000))
        {
            string packet;
            while ((packet = await me.Receive()) != null && packet != "41")
            {
                if (packet.StartsWith("40"))
                {
                    await me.Send("40{\"sid\":\"" + sid + "\"}");
                }
                else if (packet.StartsWith("42"))
                {
                    JsonArray message = JsonNode.Parse(packet.Substring(2)).AsArray();
                    Handle(me, message[0].ToString(), message.Count > 1 ? message[1] as JsonObject : null);
                }
            }
        }
        clients.TryRemove(me, out _);
        if (me.uid != null)
        {
            ToOthers(me, "USER_DISCONNECTED", new JsonObject { ["uid"] = me.uid }, true);
        }
    }

    void Handle(Client me, string ev, JsonObject data)
    {
        if (ev == "Chat")
        {
            ToOthers(me, "Chat", data, false);
        }
        else if (ev == "PLAY")
        {
            me.uid = data["uid"]?.ToString();
            me.position = data["position"]?.ToString();
            ToOthers(me, "USER_CONNECTED", Player(me), true);
            foreach (Client other in clients.Keys.Where(c => c != me && c.uid != null))
            {
                _ = me.Send(Packet("USER_CONNECTED", Player(other)));
            }
        }
        else if (ev == "MOVE")
        {
            me.position = data["position"]?.ToString();
            ToOthers(me, "MOVE", Player(me), true);
        }
    }

    static JsonObject Player(Client client)
    {
        return new JsonObject { ["uid"] = client.uid, ["position"] = client.position };
    }

    /// <summary>Sends to every other client, or only to those who joined the game with PLAY.</summary>
    void ToOthers(Client me, string ev, JsonObject data, bool playersOnly)
    {
        string packet = Packet(ev, data);
        foreach (Client other in clients.Keys.Where(c => c != me && (!playersOnly || c.uid != null)))
        {
            _ = other.Send(packet);
        }
    }

    static string Packet(string ev, JsonObject data)
    {
        return "42" + new JsonArray(ev, data?.DeepClone()).ToJsonString();
    }

    public record Request(string method, string path, Dictionary<string, string> form);

    class Client
    {
        internal WebSocket socket;
        internal string uid;
        internal string position;
        readonly SemaphoreSlim sending = new SemaphoreSlim(1);

        internal async Task Send(string packet)
        {
            await sending.WaitAsync();
            try
            {
                await socket.SendAsync(Encoding.UTF8.GetBytes(packet), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception)
            {
                // The client has gone; its receive loop ends it.
            }
            finally
            {
                sending.Release();
            }
        }

        internal async Task<string> Receive()
        {
            byte[] buffer = new byte[8192];
            using (MemoryStream message = new MemoryStream())
            {
                try
                {
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            return null;
                        }
                        message.Write(buffer, 0, result.Count);
                    }
                    while (!result.EndOfMessage);
                }
                catch (Exception)
                {
                    return null;
                }
                return Encoding.UTF8.GetString(message.ToArray());
            }
        }
    }
}
