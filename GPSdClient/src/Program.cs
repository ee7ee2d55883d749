/*
 * Starts a Runner that raises each sentence it reads, prints only those whose first comma field is
 * "$GPRMC", and stops it once a line is entered.
 */
using System;

namespace GPSdClient
{
    class Program
    {
        static void Main(string[] args)
        {
            Runner r=new Runner();
            r.GPSChanged+=new Runner.GPSEventHandler(r_GPSChanged);
            r.Start();
            // Waits for Enter; without this Main would return at once and end the background
            // reader thread.
            Console.ReadLine();
            r.Stop();
        }

        static void r_GPSChanged(object sender, string message)
        {
            string[] sentence = message.Split(',');
            // Split always returns at least one element, so index 0 exists even when the message
            // has no comma.
            switch (sentence[0])
            { 
                // Currently can output GPRMC messages
                case "$GPRMC":
                    Console.WriteLine(message);
                    break;
            }
        }
    }
}
