/*
 * Wraps one accepted client socket: it records the peer address without its port and sends each
 * GPS text as ASCII. When a send fails, it closes the socket and raises ClientDisconnected so the
 * owner can drop it.
 */
using System;
using System.Text;
using System.Net.Sockets;


namespace GPSd
{
	internal sealed class ProcessClientRequest
	{
    public delegate void DisconnectedEventHandler(object sender);
    public event DisconnectedEventHandler ClientDisconnected;

      
		private Socket m_clientSocket = null;
		string remoteip = "";
    public Guid ID = Guid.NewGuid(); 

    public string RemoteIP
    {
      get { return remoteip; }
    }


    public ProcessClientRequest(Socket clientSocket)
		{
      m_clientSocket = clientSocket;
			remoteip = m_clientSocket.RemoteEndPoint.ToString();
			// Keeps only the text before the first colon, which drops the port.
			remoteip = remoteip.Substring(0,remoteip.IndexOf(":"));
			Elements.Log(remoteip + " Just Attached");
    }
    public void GPSMessage(string message)
    {
	    try
			{
	  		m_clientSocket.Send(Encoding.ASCII.GetBytes(message));
			}
			catch
			{
				m_clientSocket.Close();
				Elements.Log(remoteip + " Disconnected");
        // Raised without a null check, so a handler must be attached before the first send.
        ClientDisconnected(this);
      }
 
    }

    public void Close()
    {
      m_clientSocket.Close();
    }

  }
}
