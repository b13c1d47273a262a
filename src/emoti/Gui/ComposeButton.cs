using System.Windows.Forms;

using emoti.Data;

namespace emoti.Gui
{
    /// <summary>
    /// Goes to the composing scene with the drawn stroke when clicked.
    /// </summary>
    class ComposeButton : SimpleButton
    {
        private TracePoints points;

        public ComposeButton(int x, int y, TracePoints points, Emoti parent)
            : base(x, y, 300, 100, "img/composebutton.bmp", parent)
        {
            this.points = points;
        }

        public override void onMouseDown(object sender, MouseEventArgs e)
        {
            emoti.changeScene(new RhythmGenScene(points, emoti));
        }
    }
}
