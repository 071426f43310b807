/*
 * Owns one WebSocketSharp socket at a time and turns its callbacks into connection state, errors
 * and parsed messages. ConnectAsync builds a fresh socket and wires the handlers. The server's
 * connection_established message records SocketId and moves the state to Connected; every other
 * message goes out through MessageRecieved. When the socket closes, it is disposed and, unless
 * Disconnect was called, the connection sleeps for a growing back-off and connects again. Every
 * state change goes through ChangeState, so ConnectionStateChanged listeners see each step.
 */
using System;
using System.Threading;
using WebSocketSharp;

namespace TorneVik.Client.Services
{
    internal class Connection
    {
        private const int MaxBackoffMillis = 10 * 1000; // 10 seconds
        private const int BackOffMillisIncrement = 1 * 1000; // 1 second

        private WebSocket Websocket { get; set; }

        public event ErrorEventHandler Error;
        public event ConnectedEventHandler Connected;
        public event ConnectionStateChangedEventHandler ConnectionStateChanged;
        public event MessageRecievedEventHandler MessageRecieved;

        private readonly string _url;
        private bool AllowReconnect { get; set; }

        /// <summary>
        /// Starts at zero and grows by one second after each close that leads to a reconnect,
        /// capped at MaxBackoffMillis: waits run 0, 1000, 2000 up to 10000, then stay at 10000.
        /// </summary>
        private int BackOffMillis { get; set; }

        public string SocketId { get; private set; }

        public ConnectionState State { get; private set; } = ConnectionState.Initialized;

        public Connection(string url)
        {
            _url = url;
            AllowReconnect = true;
        }

        internal void ConnectAsync()
        {
            Pusher.Logger.Trace($"Connecting to: {_url}");

            ChangeState(ConnectionState.Connecting);
            // Set again here so automatic reconnection is back on after an earlier Disconnect.
            AllowReconnect = true;
            Websocket = new WebSocket(_url);
            Websocket.OnError += WebsocketOnOnError;
            Websocket.OnClose += WebsocketOnOnClose;
            Websocket.OnMessage += WebsocketOnOnMessage;
            Websocket.ConnectAsync();
        }

        internal void Disconnect()
        {
            if (Websocket == null)
            {
                return;
            }

            // Cleared before closing so the resulting close callback disposes the socket without
            // reconnecting.
            AllowReconnect = false;
            Websocket.CloseAsync();
            ChangeState(ConnectionState.Disconnecting);
        }

        internal void SendAsync(string message)
        {
            Websocket.SendAsync(message, null);
        }

        private void ChangeState(ConnectionState state)
        {
            State = state;

            if (ConnectionStateChanged != null)
            {
                ConnectionStateChanged(this, State);
            }
        }

        private void WebsocketOnOnMessage(object sender, MessageEventArgs e)
        {
            var pusherEvt = new PusherEvent(e.Data);

            // Only the connection_established message is consumed here, and its payload is parsed
            // by ConnectionEstablishedEvent.
            if (pusherEvt.Event.StartsWith(PusherEvent.PusherEventPrefix) && pusherEvt.Event == ConnectionEstablishedEvent.EventName)
            {
                var connectionEstablishedEvt = new ConnectionEstablishedEvent(pusherEvt);

                SocketId = connectionEstablishedEvt.SocketId;
                ChangeState(ConnectionState.Connected);

                if (Connected != null)
                {
                    Connected(this);
                }
            }
            else
            {
                if (MessageRecieved != null)
                {
                    MessageRecieved(this, pusherEvt);
                }
            }
        }

        private void WebsocketOnOnClose(object sender, CloseEventArgs e)
        {
            ChangeState(ConnectionState.Disconnected);
            ((IDisposable)Websocket).Dispose();
            Websocket = null;

            if (AllowReconnect)
            {
                ChangeState(ConnectionState.WaitingToReconnect);

                // Sleeps on the thread delivering the close callback, so that thread is held for
                // the whole back-off.
                Thread.Sleep(BackOffMillis);

                BackOffMillis = Math.Min(MaxBackoffMillis,
                                         BackOffMillis + BackOffMillisIncrement);
                ChangeState(ConnectionState.Connecting);
                ConnectAsync();
            }
        }

        private void WebsocketOnOnError(object sender, ErrorEventArgs e)
        {
            if (Error != null)
            {
                Error(this, new PusherException(e.Message, ErrorCode.Unkown));
            }
        }
    }
}
