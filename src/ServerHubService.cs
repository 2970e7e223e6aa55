/*
 * Hosts the server hub either as a Windows service or, depending on the first command-line
 * argument, as a desktop window or an install step. The service keeps at most one hub instance in
 * a field. It creates the hub on start and on resume, and disposes it on stop, shutdown and
 * suspend. Both creation paths dispose any existing instance first.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;
using System.Diagnostics;
using System.Windows.Forms;

namespace RockPaperScissors.ServerHubService
{
    internal class RPSServiceHub : ServiceBase
    {
        private System.ComponentModel.IContainer components;
        private ServerHub.ServerHubClass mServerHubClass;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.CanHandlePowerEvent = true;
            this.CanShutdown = true;
            this.ServiceName = "RPSServiceHub";
        }
        public RPSServiceHub()
        {
            InitializeComponent();
        }
        protected override void OnStart(string[] args)
        {
            // A second start without a stop in between releases the old hub before replacing it,
            // so two hubs never run at once.
            if (mServerHubClass != null) { mServerHubClass.Dispose(); }
            mServerHubClass = new ServerHub.ServerHubClass();
        }
        protected override void OnStop()
        {
            base.OnStop();
            LocalDispose();
        }
        protected override void OnShutdown()
        {
            base.OnShutdown();
            LocalDispose();
        }
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            // All three resume kinds rebuild the hub after sleep, and Suspend releases it. Any
            // other status changes nothing here and just returns the base result.
            if (powerStatus == PowerBroadcastStatus.ResumeSuspend
                || powerStatus == PowerBroadcastStatus.ResumeAutomatic
                || powerStatus == PowerBroadcastStatus.ResumeCritical)
            { LocalStart(); }
            else if (powerStatus == PowerBroadcastStatus.Suspend)
            { LocalDispose(); }
            return base.OnPowerEvent(powerStatus);
        }

        private void LocalStart()
        {
            if (mServerHubClass != null) {LocalDispose();}
            mServerHubClass = new ServerHub.ServerHubClass();
        }
        /// <summary>
        /// The field is set to null after disposal, so repeated stop, shutdown or suspend calls are
        /// harmless no-ops.
        /// </summary>
        private void LocalDispose()
        {
            if (mServerHubClass != null)
            {
                mServerHubClass.Dispose();
                mServerHubClass = null;
            }
        }
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            try
            {
                // With no arguments the process runs under the service control manager. A first
                // argument other than the two recognised switches does nothing.
                if (args.Length > 0)
                {
                    if (args[0].ToLower() == "/run") // RPS ServerHub /run
                    {
                        ServerHub.ServerHubClass serverHubClass = new ServerHub.ServerHubClass();
                        ServerHubForm serverHubForm = new ServerHubForm();
                        Application.Run(serverHubForm);
                        // The hub lives exactly as long as the window: Run blocks until the form
                        // closes, and then the hub is released.
                        serverHubClass.Dispose();
                    }
                    else if (args[0].ToLower() == "/register")
                    {
                        ManagedInstallerClass.InstallHelper(new string[] { Assembly.GetExecutingAssembly().Location });
                    }
                }
                else
                {
                    System.ServiceProcess.ServiceBase[] ServicesToRun;
                    ServicesToRun = new System.ServiceProcess.ServiceBase[] { new RPSServiceHub() };
                    System.ServiceProcess.ServiceBase.Run(ServicesToRun);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any mode are logged rather than allowed to end the process with
                // an unhandled error.
                GCInterface.Logger logger = GCInterface.Logger.InstanceData();
                logger.LogException(ex);
            }
                
        }
    }
}
