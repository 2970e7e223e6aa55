// Stand-in for the game's server hub, which is not part of this project: it only prints when
// the hub starts and stops, so that a run shows the hub's life.
using System;

namespace RockPaperScissors.ServerHub
{
    public class ServerHubClass : IDisposable
    {
        public ServerHubClass()
        {
            Console.WriteLine("ServerHub started");
        }
        public void Dispose()
        {
            Console.WriteLine("ServerHub stopped");
        }
    }
}
