/*
 * Entry point that runs the server as a console program under a debugger, and otherwise as the
 * Service1 Windows service.
 */
using System.ServiceProcess;

namespace GPSd
{
  static class Program
  {

    static void Main()
    {
      if (System.Diagnostics.Debugger.IsAttached)
      {
        Runner runner = new Runner();
        runner.Run();
      }
      else
      {
        ServiceBase[] ServicesToRun = new ServiceBase[] { new Service1()};
        ServiceBase.Run(ServicesToRun);
      }
    }
  }
}
