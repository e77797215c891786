/*
 * Stands in for the server connection of the video-management vendor's client SDK. A GngServer
 * connects to the stand-in server (GngStandInServer) that exists at this machine's addresses
 * only, checks the account and creates the PLC, data sets, data packets, registry and live
 * streams over that connection.
 */
using System;
using System.Text;

namespace ALVEZO.Ellevia.Wrapper.DBI
{
    public static class DBIHelperFunctions
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("GngDBI");

        /// <summary>
        /// Encodes a password for the connect parameters; the server decodes it with DecodePassword.
        /// </summary>
        public static string EncodePassword(string password)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(password ?? string.Empty);
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] ^= Key[i % Key.Length];
            }
            return Convert.ToBase64String(bytes);
        }

        internal static string DecodePassword(string encodedPassword)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(encodedPassword ?? string.Empty);
                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[i] ^= Key[i % Key.Length];
                }
                return Encoding.UTF8.GetString(bytes);
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }

    public class GngServer : IDisposable
    {
        private string _address;
        private string _userName;
        private string _encodedPassword;

        internal GngStandInServer StandIn { get; private set; }

        internal bool IsConnected => this.StandIn != null;

        internal string UserName => this._userName;

        public void SetConnectParams(GngServerConnectParams connectParams)
        {
            this._address = connectParams.Address;
            this._userName = connectParams.Username;
            this._encodedPassword = connectParams.Password;
        }

        public GngServerConnectResult Connect()
        {
            if (this.StandIn != null)
            {
                return GngServerConnectResult.connectAlreadyLoggedIn;
            }
            GngStandInServer server = GngStandInServer.Find(this._address);
            if (server == null)
            {
                return GngServerConnectResult.connectRemoteTcpError;
            }
            GngServerConnectResult result = server.Login(this._userName, DBIHelperFunctions.DecodePassword(this._encodedPassword));
            if (result == GngServerConnectResult.connectOk)
            {
                this.StandIn = server;
            }
            return result;
        }

        public void Disconnect(int timeout)
        {
            this.StandIn = null;
        }

        public GngPLCWrapper CreatePLC()
        {
            return new GngPLCWrapper(this);
        }

        public GngDataSet CreateDataSet()
        {
            return new GngDataSet(this);
        }

        public GngDataPacket CreateDataPacket()
        {
            return new GngDataPacket();
        }

        public GngRegistry CreateRegistry()
        {
            return this.StandIn == null ? null : new GngRegistry(this);
        }

        public GngLiveStreamWrapper CreateLiveStream()
        {
            return new GngLiveStreamWrapper(this);
        }

        public void Dispose()
        {
            this.Disconnect(0);
        }
    }
}
