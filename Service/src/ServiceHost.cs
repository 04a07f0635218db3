/*
 * Starts the process as a Windows service that runs one AgentContext instance.
 */
using System.ServiceProcess;


internal static class ServiceHost
{

    private static void Main()
    {
        ServiceBase[] servicesToRun = new ServiceBase[]
        {
            new AgentContext()
        };
        // Blocks until the service stops.
        ServiceBase.Run(servicesToRun);
    }
}
