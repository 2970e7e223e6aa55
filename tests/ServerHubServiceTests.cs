/*
 * Tests the service host by capturing the console lines the hub prints when it starts and stops.
 * Output swaps Console.Out for a StringWriter around each action. Console.Out is shared by the
 * whole process, so the assembly attribute turns off parallel test runs. TestHub exposes the
 * protected service callbacks so that tests call them directly. Other tests cover appending to the
 * log file and the installer's service name.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using GCInterface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RockPaperScissors.ServerHubService
{
    public class ServerHubServiceTests
    {
        const string Started = "ServerHub started\n", Stopped = "ServerHub stopped\n";

        class TestHub : RPSServiceHub
        {
            public void Start() { OnStart(new string[0]); }
            public void StopService() { OnStop(); }
            public void Shutdown() { OnShutdown(); }
            public void Power(PowerBroadcastStatus status) { OnPowerEvent(status); }
        }

        static string Output(Action<StringWriter> action)
        {
            TextWriter console = Console.Out;
            // A NewLine of \n makes WriteLine output match the constants whatever the platform's
            // line ending is.
            var output = new StringWriter { NewLine = "\n" };
            Console.SetOut(output);
            // The finally block restores the original writer even when an assertion inside the
            // action throws, so later tests do not write into this buffer.
            try { action(output); } finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void RunKeepsTheHubWhileTheWindowIsOpen()
        {
            Assert.Equal(Started + Stopped, Output(output =>
            {
                // Main runs on its own thread so that the test can inspect and close the window
                // while Main is still running.
                var main = new Thread(() => Program.Main(new[] { "/Run" }));
                main.Start();
                // Polls up to 100 times at 100 ms intervals, about ten seconds, until a form is
                // open.
                for (int i = 0; i < 100 && Application.OpenForms.Count == 0; i++) { Thread.Sleep(100); }
                Form form = Application.OpenForms[0];
                Assert.Equal("RPS ServerHub", form.Text);
                Assert.Equal(Started, output.ToString());
                // Close must run on the form's UI thread, so it is marshalled there through
                // Invoke.
                form.Invoke(new Action(form.Close));
                // A true result within 10 s shows that Main returns once the window closes, after
                // printing the stop line.
                Assert.True(main.Join(10000));
            }));
        }

        [Fact]
        public void ServiceStartsOneHubAndStopsIt()
        {
            var hub = new TestHub();
            Assert.Equal(Started + Stopped, Output(_ => { hub.Start(); hub.StopService(); }));
            // A repeated Start is expected to stop the running hub before starting another, and
            // Shutdown stops it just as OnStop does.
            Assert.Equal(Started + Stopped + Started + Stopped,
                Output(_ => { hub.Start(); hub.Start(); hub.Shutdown(); }));
        }

        [Fact]
        public void PowerEventsStopAndRestartTheHub()
        {
            var hub = new TestHub();
            // Suspend stops the hub, so the later stop prints nothing more.
            Assert.Equal(Started + Stopped, Output(_ => { hub.Start(); hub.Power(PowerBroadcastStatus.Suspend); hub.StopService(); }));
            foreach (var resume in new[] { PowerBroadcastStatus.ResumeSuspend, PowerBroadcastStatus.ResumeAutomatic, PowerBroadcastStatus.ResumeCritical })
            {
                // With no hub running, a resume starts one; a second resume replaces it, printing
                // stop and then start.
                Assert.Equal(Started, Output(_ => hub.Power(resume)));
                Assert.Equal(Stopped + Started, Output(_ => hub.Power(resume)));
                Assert.Equal(Stopped, Output(_ => hub.StopService()));
            }
            // Any other status, here BatteryLow, leaves the hub running.
            Assert.Equal(Started + Stopped, Output(_ => { hub.Start(); hub.Power(PowerBroadcastStatus.BatteryLow); hub.StopService(); }));
        }

        [Fact]
        public void LogExceptionAppendsToTheLog()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GCInterface.log");
            // Overwriting the file first gives a known prefix, which proves that the logger
            // appends rather than replaces.
            File.WriteAllText(path, "earlier\n");
            Logger.InstanceData().LogException(new InvalidOperationException("hub failed"));
            string log = File.ReadAllText(path);
            Assert.StartsWith("earlier\n", log);
            Assert.Contains("System.InvalidOperationException: hub failed", log);
        }

        [Fact]
        public void InstallerRegistersTheServiceUnderItsOwnName()
        {
            var service = Assert.Single(new ProjectInstaller().Installers.OfType<ServiceInstaller>());
            Assert.Equal(new RPSServiceHub().ServiceName, service.ServiceName);
        }
    }
}
