using System.Drawing;
using System.Windows.Forms;

namespace emoti
{
    /// <summary>
    /// The window: an 800x600 client area that the scenes paint, whose mouse events go to Emoti.
    /// It holds the progress bar tagged "Gen" that RhythmGenScene shows while composing.
    /// </summary>
    public class frmMain : Form
    {
        private Emoti emoti;
        private ProgressBar progressBar;

        public frmMain()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            progressBar = new ProgressBar();
            progressBar.SetBounds(200, 330, 400, 30);
            // RhythmGenScene finds the bar by this tag.
            progressBar.Tag = "Gen";
            progressBar.Visible = false;

            this.ClientSize = new Size(800, 600);
            this.Text = "emoti";
            this.Controls.Add(progressBar);
            this.MouseDown += new MouseEventHandler(this.frmMain_MouseDown);
            this.MouseMove += new MouseEventHandler(this.frmMain_MouseMove);
            this.MouseUp += new MouseEventHandler(this.frmMain_MouseUp);
        }

        public void setEmoti(Emoti emoti)
        {
            this.emoti = emoti;
        }

        private void frmMain_MouseDown(object sender, MouseEventArgs e)
        {
            emoti.onMouseDown(sender, e);
        }

        private void frmMain_MouseMove(object sender, MouseEventArgs e)
        {
            emoti.onMouseMove(sender, e);
        }

        private void frmMain_MouseUp(object sender, MouseEventArgs e)
        {
            emoti.onMouseUp(sender, e);
        }
    }
}
