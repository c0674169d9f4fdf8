// Replacement for the Unity socket.io client the scripts use (SocketIOComponent, SocketIOEvent,
// JSONObject), handing on to the NuGet package SocketIOClient over websocket. It connects in the
// background, sends what was emitted before the connection once it is up, and hands each received
// event to the handlers registered with On at the end of a frame, on the frame's thread.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SocketIOClient;
using SocketIOClient.Common;
using UnityEngine;

namespace SocketIO
{
    public class SocketIOComponent : MonoBehaviour
    {
        public string url = "ws://127.0.0.1:4567/socket.io/?EIO=4&transport=websocket";
        readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
        SocketIOClient.SocketIO socket;
        Task sending;

        void Awake()
        {
            Uri uri = new Uri(url);
            socket = new SocketIOClient.SocketIO(new Uri("http://" + uri.Authority), new SocketIOOptions
            {
                Path = uri.AbsolutePath.TrimEnd('/'),
                Transport = TransportProtocol.WebSocket
            });
            socket.OnAny((name, context) =>
            {
                JsonArray packet = JsonNode.Parse(context.RawText).AsArray();
                JSONObject data = new JSONObject(packet.Count > 1 ? packet[1] : null);
                Engine.Post(() => Dispatch(name, data));
                return Task.CompletedTask;
            });
            sending = socket.ConnectAsync();
        }

        void OnDestroy()
        {
            handlers.Clear();
            sending = sending.ContinueWith(_ => socket.DisconnectAsync()).Unwrap();
            sending.Wait(1000);
        }

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (!handlers.ContainsKey(ev))
            {
                handlers[ev] = new List<Action<SocketIOEvent>>();
            }
            handlers[ev].Add(callback);
        }

        public void Emit(string ev)
        {
            sending = sending.ContinueWith(_ => socket.EmitAsync(ev)).Unwrap();
        }

        public void Emit(string ev, JSONObject data)
        {
            sending = sending.ContinueWith(_ => socket.EmitAsync(ev, new object[] { data.node })).Unwrap();
        }

        void Dispatch(string name, JSONObject data)
        {
            List<Action<SocketIOEvent>> callbacks;
            if (handlers.TryGetValue(name, out callbacks))
            {
                foreach (Action<SocketIOEvent> callback in callbacks)
                {
                    callback(new SocketIOEvent { data = data });
                }
            }
        }
    }

    public class SocketIOEvent
    {
        public JSONObject data;
    }

    /// <summary>JSON data of an event; ToString gives JSON text, so a string keeps its quotes.</summary>
    public class JSONObject
    {
        static readonly JsonSerializerOptions text = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        internal readonly JsonNode node;

        public JSONObject(Dictionary<string, string> data)
        {
            node = JsonSerializer.SerializeToNode(data);
        }

        internal JSONObject(JsonNode node)
        {
            this.node = node;
        }

        public JSONObject GetField(string name)
        {
            JsonNode field = node[name];
            return field == null ? null : new JSONObject(field);
        }

        public override string ToString()
        {
            return node == null ? "null" : node.ToJsonString(text);
        }
    }
}
