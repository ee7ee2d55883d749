using System;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Configuration;

namespace GPSdClient
{
    public class Runner
    {
        private Socket server = null;
        private Thread clientthread = null;

        private bool running = false;
        private string readbuffer = "";

        // An Event someone can register for.
        public event GPSEventHandler GPSChanged;

        // The individual event handler method. (Delegate)
        public delegate void GPSEventHandler(object sender, string message);

        // Simple method to stop the client!
        public void Stop()
        {
            running = false;
        }

        // Start the client!
        public void Start()
        {
            // A background thread, so the process can exit after Main returns even while Receive
            // is blocked.
            clientthread = new Thread(run);
            clientthread.Name = "Socket Client";
            clientthread.IsBackground = true;
            clientthread.Start();
        }

        private void run()
        {
            // We are running!
            running = true;

            // Fetch the server details from the app.config (which uses config/xml);
            int port = Convert.ToInt32(ConfigurationSettings.AppSettings["tcpport"]);
            string address = ConfigurationSettings.AppSettings["tcpaddress"];

            // Output some state.
            Console.WriteLine("Connecting To " + address + ":" + port);

            // Create a TCP endpoint for the server.
            IPEndPoint serverEP = new IPEndPoint(IPAddress.Parse(address), port);

            // Create our TCP connection.
            server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            // Just incase
            readbuffer = "";

            // Try to connect!
            try
            {
                server.Connect(serverEP);
            }
            catch (SocketException e)
            {
                // Just incase we cant connect.
                Console.WriteLine("Unable to connect to server.");
                Console.WriteLine(e.ToString());
                // Failing to connect ends the thread; Main still waits for Enter.
                running = false;
                return;
            }

            // Running means loop loop loop!
            while (running)
            {
                // Setup a buffer for read bytes.
                byte[] readdata = new byte[1024];

                // Setup a variable for the bytes read.
                int dataread = -1;

                // Try and read some bytes.
                try
                {
                    // Receive blocks, so Stop takes effect only after the next read returns or
                    // fails.
                    dataread = server.Receive(readdata);
                }
                catch(Exception e)
                {
                    // This avoids problems when we stop and we are receiving
                }

                // If none, we probably have a connection issue!
                if (dataread <= 0)
                {
                    // Zero means the server closed the connection; -1 means Receive threw. Both
                    // end the loop.
                    Console.WriteLine("Disconencted");
                    running = false;
                    break;
                }

                // Convert the incoming bytes to something readable!
                string AsciiString = Encoding.ASCII.GetString(readdata, 0, dataread);

                // Add it to a buffer
                readbuffer += AsciiString;

                // Find the begining of the sentence
                int begin = readbuffer.IndexOf("$");
                // A partial sentence stays in the buffer until a later read brings its "\r\n"
                // terminator.
                while (begin > -1)
                {
                    // Find the end of the sentence.
                    int end = readbuffer.IndexOf("\r\n", begin);
                    // Each complete sentence is raised in turn; what follows its "\r\n" stays in
                    // the buffer, so later sentences of the same read and the start of a split
                    // one are kept.
                    if (end == -1)
                        break;
                    // Get it.
                    string sentence = readbuffer.Substring(begin, end - begin);
                    // Keep the rest of the buffer
                    readbuffer = readbuffer.Substring(end + 2);
                    // Fire an event to anything registered for it.
                    GPSChanged(this,sentence);
                    begin = readbuffer.IndexOf("$");
                }
            }

            // Close the connection.
            server.Shutdown(SocketShutdown.Both);
            server.Close();
            Console.WriteLine("Disconnecting from server...");
        }

        // Just some helper stuff. (Not needed but good for troubleshooting!);
        private bool processstring(string instring)
        {
            // Zero be does not send a single sentence.
            // We may have to mess about a bit to get everything to a useable format.
            // Trimming off the WS, just incase :P
            int end = instring.IndexOf("\r\n");
            // Without a "\r\n" nothing is raised and false is returned.
            if (end == -1) return false;
            string sentence = instring.Substring(0,end);

            // Check the result
            if(IsValid("$" + sentence)) GPSChanged(this,"$"+sentence);
            return true;
        }

        private bool IsValid( string sentence )
        {
            // Compares the text after the first "*" with the computed checksum; with no "*"
            // IndexOf gives -1, so the whole sentence is compared and the check fails.
            return ( sentence.Substring( sentence.IndexOf( "*" ) + 1) == GetChecksum( sentence ) );
        }

        /// <summary>
        /// XOR of every character between "$" and "*", as two uppercase hex digits. For "$AB*" that
        /// is 0x41 ^ 0x42 = 0x03, giving "03".
        /// </summary>
        private string GetChecksum( string sentence )
        {
            // XOR with 0 leaves a value unchanged, so the first-character branch gives the same
            // result as XOR alone.
            byte checksum = 0;

            foreach( char Character in sentence )
            {
                if ( Character == '$' )
                {
                    // Ignore the dollar sign
                }
                else if ( Character == '*' )
                {
                    // Stop processing before the asterisk
                    break;
                }
                else
                {
                    // Is this the first value for the checksum?
                    if ( checksum == 0 )
                    {
                        // Yes. Set the checksum to the value
                        checksum = Convert.ToByte( Character );
                    }
                    else
                    {
                        // No. XOR the checksum with this character's value
                        checksum ^= Convert.ToByte( Character );
                    }
                }
            }

            // Return the checksum formatted as a two-character hexadecimal
                return checksum.ToString( "X2" );
        }
    }
}
