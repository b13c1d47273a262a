/*
 * A 300×100 image button that, on mouse down, replaces the current scene with a new DrawingScene
 * for the same Emoti.
 */
using System.Windows.Forms;

namespace emoti.Gui
{
    class StartButton : SimpleButton
    {
        public StartButton(int x, int y, Emoti parent)
            : base(x, y, 300, 100, "img/startbutton.bmp", parent)
        {
        }

        public override void onMouseDown(object sender, MouseEventArgs e)
        {
            emoti.changeScene(new DrawingScene(emoti));
        }
    }
}
