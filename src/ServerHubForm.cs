/*
 * Plain window titled RPS ServerHub; the run test finds it by this title.
 */
using System.Windows.Forms;

namespace RockPaperScissors.ServerHubService
{
    public class ServerHubForm : Form
    {
        public ServerHubForm()
        {
            this.Text = "RPS ServerHub";
        }
    }
}
