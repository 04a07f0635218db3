/*
 * Starts the WPF client and routes on command-line flags. Main creates the application, sends
 * dispatcher exceptions to the logger, then runs RunUDIDTools and RunView, which handle "-udid"
 * and every other launch respectively. A named mutex tells a first launch from a repeat one.
 * "-upgrade" and "-pin" only update settings and service state. A first plain launch hosts the
 * IAgent pipe service and runs the message loop. A repeat launch tries to bring the "Nix Agent"
 * window forward, then shuts down.
 */
using LoggerdotNET;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Utility.Common;
using Utility.Settings;


namespace Client.Views
{
    /// <summary>
    /// Interaction logic for ClientApplication.xaml
    /// </summary>
    public sealed partial class ClientApplication : Application
    {
        /// <summary>
        /// Holds the named mutex in a static field so it stays referenced while the process runs; a
        /// repeat launch clears it before shutting down.
        /// </summary>
        public static Mutex singleInstanceMutex;

        private ClientApplication()
        {
            InitializeComponent();
        }

        public static IntPtr existingWindowHandle = IntPtr.Zero;

        [STAThread]
        private static void Main(string[] args)
        {
            new ClientApplication();
            Current.Dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(AppDispatcherUnhandledException);
            CheckArgs(args);
        }

        private static void CheckArgs(string[] args)
        {
            // The two calls exclude each other: RunView skips any argument list containing
            // "-udid", and null args make both do nothing.
            RunUDIDTools(args);
            RunView(args);
        }

        private static void RunView(string[] args)
        {
            if (args != null && !args.Contains("-udid"))
            {
                bool isUpgrade = args.Contains("-upgrade");
                bool isFirstInstance = false;
                bool isPinned = args.Contains("-pin");
                // The mutex is created on every non-"-udid" launch, including upgrade and pin
                // runs. isFirstInstance is true only if this call created it.
                singleInstanceMutex = new Mutex(true, "CustomerHelpNCMutex!@#$%^", out isFirstInstance);
                // When both "-upgrade" and "-pin" are given, the upgrade branch wins.
                if (isUpgrade)
                {
                    NixSettings settings = SettingsHelper.Load();
                    settings.EnableNix = true;
                    SettingsHelper.Save(settings);
                    SystemHelper.SetServiceRunning(true);
                }
                else if (isPinned)
                {
                    StartupHandling(SettingsHelper.Load(), args);
                }
                else
                {
                    if (isFirstInstance)
                    {
                        CreateServiceAndRun();
                        // Blocks on the dispatcher loop until the application shuts down.
                        Current.Run();
                    }
                    else
                    {
                        existingWindowHandle = Win32.FindWindow(null, "Nix Agent");
                        // Short-circuits, so SetForegroundWindow is tried only when a window was
                        // found.
                        if (existingWindowHandle == IntPtr.Zero || !Win32.SetForegroundWindow(existingWindowHandle))
                        {
                            // either we couldn't find the other instance or couldn't bring it into foreground
                            Current.Dispatcher.Invoke(() => { System.Windows.MessageBox.Show("Another instance of the app is already running.", "MyApp", MessageBoxButton.OK, MessageBoxImage.Error); });
                        }
                        ClientApplication.singleInstanceMutex = null;
                        Current.Shutdown();
                    }
                }
            }
        }

        private static void StartupHandling(NixSettings settings, string[] args)
        {
            // Needs exactly two arguments and reads args[1] as a bool. "-pin true" enables the
            // service. "-pin false", or text that fails to parse (which leaves false), enables it
            // only if EnableNix was already set.
            if (args.Length == 2)
            {
                bool startView;
                bool.TryParse(args[1], out startView);
                if (settings != null && (settings.EnableNix || startView))
                {
                    settings.EnableNix = true;
                    SettingsHelper.Save(settings);
                    SystemHelper.SetServiceRunning(true);
                }
            }
        }

        private static void CreateServiceAndRun()
        {
            // Opens the pipe host on its own thread so Current.Run starts without waiting for it.
            new Thread(new ThreadStart(delegate
            {
                ServiceHost host = new ServiceHost(typeof(ClientAgent));
                NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);

                host.AddServiceEndpoint(typeof(Utility.Interfaces.IAgent), binding, "Agent");

                host.Open();
            })).Start();
        }

        private static void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.LogException(e.Exception);
        }

        private static void RunUDIDTools(string[] args)
        {
            try
            {
                // Failures from the unblock call are logged rather than thrown.
                if (args != null && args.Contains("-udid"))
                    Utility.UtilityClass.UnblockMobileData();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
