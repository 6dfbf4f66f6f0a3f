/*
 * Sends banner show and click statistics over a TCP socket that is opened in the constructor. Each
 * packet is: a 2-byte big-endian total length; one byte each of version, command and application
 * ID; a 2-byte big-endian banner ID length; then the banner ID in UTF-16 big-endian. Send builds a
 * packet only while the socket reports connected. SendData sends asynchronously only when the
 * device reports internet reachability. Connection and send errors are logged, not thrown.
 */
using UnityEngine;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace  GALMEZA.CrossPromo.Statistic {
    #region structs
	/// <summary>
	/// The layout attribute does not shape the wire bytes; CreateMemoryStream writes each field by
	/// hand.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct CrossPromoRequestStruct
    {
        public int VersionNum;
        public byte CmdType;
        public int ApplicationID;
        public byte[] CreateData()
        {
            // GetBuffer returns the stream's internal array. Its capacity equals the computed
            // length and exactly that many bytes are written, so the array is the packet with no
            // extra bytes.
            return CreateMemoryStream().GetBuffer();
        }

        public System.IO.MemoryStream CreateMemoryStream()
        {
            byte[] bannerID = System.Text.Encoding.BigEndianUnicode.GetBytes(BannerID);
            // Example: banner ID "ab" encodes to 4 bytes, so the length is 2 + 3 + 4 + 2 = 11.
            // That gives the bytes 00 0B, version, command, app ID, 00 04, 00 61 00 62.
            var lenght = Marshal.SizeOf(typeof(ShortStruct)) + Marshal.SizeOf(typeof(byte)) * 3 + bannerID.Length + Marshal.SizeOf(typeof(ShortStruct));
            System.IO.MemoryStream retStream = new System.IO.MemoryStream(lenght);
            var lenghtStruct = new ShortStruct { Value = (short)lenght };            
            byte[] lenghtData = NetworkConversions.StructToBytes<ShortStruct>(lenghtStruct);
            retStream.Write(lenghtData, 0, Marshal.SizeOf(typeof(ShortStruct)));
            // Version and application ID keep only their low byte, e.g. 300 is sent as 44.
            retStream.WriteByte((byte)VersionNum);
            retStream.WriteByte(CmdType);
            retStream.WriteByte((byte)ApplicationID);
            var bannerIDStruct = new ShortStruct { Value = (short)bannerID.Length };            
            byte[] lenghtBannerData = NetworkConversions.StructToBytes<ShortStruct>(bannerIDStruct);
            retStream.Write(lenghtBannerData, 0, Marshal.SizeOf(typeof(ShortStruct)));
            retStream.Write(bannerID, 0, bannerID.Length);            
            return retStream;
        }


        /// <summary>
        /// A null BannerID makes GetBytes throw when the packet is built.
        /// </summary>
        public string BannerID;
    }
    #endregion
	public class PromoStatistic {

        #region properties
        Socket _socket;
        IPEndPoint _serverEndPoint;    
        bool HasInternetConnection
        {
            get
            {
                return Application.internetReachability != NetworkReachability.NotReachable;
            }
        }        
        #endregion


        /// <summary>
        /// The finalizer closes the socket if the object is collected without CloseConnetion being
        /// called.
        /// </summary>
        ~PromoStatistic()
        {
            CloseConnetion();
        }

        public PromoStatistic(string IPAdress,int port)
        {
            CreateConnection(IPAdress, port);
            // Socket.Connect blocks until it connects or fails. A failure is only logged, leaving
            // the socket unconnected so later sends log a failure.
            Connect(IPAdress, port);
        }        

        public void Connect(string IPAdress,int port) {            
            try
            {
                _socket.Connect(_serverEndPoint);
                Debug.Log("Socket connected " + _socket.Connected);
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }

        public void CreateConnection(string IPAdress,int port) {
             _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // IPAddress.Parse accepts only a literal address; anything else throws out of the
            // constructor.
            _serverEndPoint = new IPEndPoint(IPAddress.Parse(IPAdress), port);
         }

        public void CloseConnetion()
        {
            if (_socket != null)
            {
                try
                {
                    // Shutdown can throw on a socket that never connected. It is caught so Close
                    // still runs and the field is cleared.
                    _socket.Shutdown(SocketShutdown.Both);
                }
                catch (System.Exception ex)
                {
                    Debug.Log(ex.Message);
                }
                _socket.Close();
                _socket = null;
            }
        }
        #region Send

        public void Send(int versionNum,int applicationID,string bannerID,byte cmdType) {
            Debug.Log("Try send for " + bannerID + " " + cmdType);
            if (_socket.Connected)
            {
                CrossPromoRequestStruct outData = new CrossPromoRequestStruct();
                outData.VersionNum = versionNum;
                outData.CmdType = cmdType;
                outData.ApplicationID = applicationID;
                outData.BannerID = bannerID;
                byte[] data = outData.CreateData();
                SendData(data);
            }
            else {
                Debug.Log("Failed to send for " + bannerID + " " + cmdType);
            }
        }

        void SendData(byte[] bytes) {
            if (HasInternetConnection)
            {
                try
                {
                    // BeginSend returns at once; the callback only logs whether the operation
                    // completed.
                    _socket.BeginSend(bytes, 0, bytes.Length, SocketFlags.None, a => Debug.Log("<color=#800000ff>Send is </color> " + a.IsCompleted), null);
                }
                catch (System.Exception ex)
                {
                    Debug.Log("<color=#800000ff>Sending fail : </color> " + ex.Message);
                }                
            }            
        }

        public void SendShow(int versionNum, int applicationID, string bannerID)
        {            
            // Command byte 1 marks a banner show.
            Send(versionNum, applicationID, bannerID, 1);            
        }

        public void SendClick(int versionNum, int applicationID, string bannerID)
        {
            // Command byte 2 marks a banner click.
            Send(versionNum, applicationID, bannerID, 2);            
        }
        #endregion
    }
}
