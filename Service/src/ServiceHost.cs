using System.ServiceProcess;


internal static class ServiceHost
{

    private static void Main()
    {
        System.ServiceProcess.ServiceBase[] array = new System.ServiceProcess.ServiceBase[]
        {
            new AgentContext()
        };
        // Blocks until the service control manager stops every service in the array.
        System.ServiceProcess.ServiceBase.Run(array);
    }
}
