// Stand-in for the Mirasys client SDK's connection to a gateway (see GatewaySite.cs): it answers
// only for the site's address and port, and logs in on its own thread as a gateway would.
using System;
using System.Threading;
using Mirasys.Clients.Gateway.SDK.Core;
using Mirasys.Clients.Gateway.SDK.Events;

namespace Mirasys.Clients.Gateway.SDK
{
    public enum ConnectionStatus { DISCONNECTED, CONNECTING, CONNECTED, RECONNECTING }

    public class GatewayConnection
    {
        readonly string m_ip, m_user, m_password;
        readonly int m_port;

        public event EventHandler<ConnectionEventArgs> ConnectionEvent;

        public ConnectionStatus Status { get; private set; }
        public SessionContext SessionContext { get; } = new SessionContext();

        public GatewayConnection(string ip, int port, string user, string password)
        {
            m_ip = ip;
            m_port = port;
            m_user = user;
            m_password = password;
        }

        // False at once when no gateway answers there; else CONNECTING until the login ends.
        public bool Connect()
        {
            if (m_ip != GatewaySite.Address || m_port != GatewaySite.Port)
                return false;
            SetStatus(ConnectionStatus.CONNECTING);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Thread.Sleep(100);
                lock (this)
                {
                    if (Status != ConnectionStatus.CONNECTING)
                        return;
                    if (m_user == GatewaySite.User && m_password == GatewaySite.Password)
                    {
                        SessionContext.ProfileService.Load(GatewaySite.Profile);
                        SetStatus(ConnectionStatus.CONNECTED);
                    }
                    else
                        SetStatus(ConnectionStatus.DISCONNECTED);
                }
            });
            return true;
        }

        public void Disconnect()
        {
            lock (this)
            {
                SessionContext.RecorderService.VideoStreamingService.Close();
                SessionContext.ProfileService.Load(null);
                SetStatus(ConnectionStatus.DISCONNECTED);
            }
        }

        void SetStatus(ConnectionStatus status)
        {
            Status = status;
            ConnectionEvent?.Invoke(this, new ConnectionEventArgs());
        }
    }
}
