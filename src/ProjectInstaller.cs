/*
 * Lets install tools register the program as a Windows service. RunInstaller marks this class for
 * discovery, and the two installers set the LocalSystem account, name and automatic start.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace RockPaperScissors.ServerHubService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            this.Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            // The installer test requires this name to equal RPSServiceHub's own ServiceName.
            this.Installers.Add(new ServiceInstaller { ServiceName = "RPSServiceHub", StartType = ServiceStartMode.Automatic });
        }
    }
}
