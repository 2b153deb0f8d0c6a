using System.Drawing;
using System.Windows.Forms;

namespace CybeNex
{
    /// <summary>
    /// Window shown while the game control builds its screen objects; SetProcent shows how far
    /// the building has come.
    /// </summary>
    public class LoadingForm : Form
    {
        ProgressBar progress;

        public LoadingForm(int width, int height)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(width, height);
            progress = new ProgressBar();
            progress.SetBounds(10, height / 2 - 10, width - 20, 20);
            Controls.Add(progress);
        }

        public void SetProcent(int procent)
        {
            progress.Value = procent;
            progress.Refresh();
        }
    }
}
