using System;
using System.Windows.Forms;

namespace GPSSampleSmartphone
{
    enum SyncStatus
    {
        PercentComplete,
        BeginUpload,
        BeginDownload,
        SyncComplete
    }
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Application.Run blocks until this form closes, which ends the application.
            Application.Run(new Form1());
        }
    }
}
