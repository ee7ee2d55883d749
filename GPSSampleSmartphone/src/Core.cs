using System;
using System.Windows.Forms;


namespace GPSSampleSmartphone
{
    public class Core
    {
        
        /// <summary>
        /// Drops the last four characters of the assembly's path, then everything from the last
        /// directory separator. For example, "\Program Files\App\App.exe" becomes "\Program Files\App\".
        /// </summary>
        public static string RunningDir()
        {
            string s = System.Reflection.Assembly.GetCallingAssembly().Location;
            s = s.Substring(0, s.Length - 4);
            s = s.Substring(0, s.LastIndexOf(System.IO.Path.DirectorySeparatorChar));

            return s + System.IO.Path.DirectorySeparatorChar;
        }

        public static int DPI(Form frm)
        {
            return (int)frm.CurrentAutoScaleDimensions.Width;
            
            
        }

        /// <summary>
        /// Scales a 96-dpi layout value, e.g. 50 at 192 dpi gives 100.
        /// </summary>
        public static int ResolutionScale(int scalevalue, int dpi)
        {
            if (dpi != 96)
                return System.Convert.ToInt32(scalevalue * (dpi / 96.0));
            else
                return scalevalue;
        }
    }
    }
