/*
 * A 100×100 image button that ends the application through the parent Emoti as soon as it is
 * pressed.
 */
using System.Windows.Forms;

namespace emoti.Gui
{
    class ExitButton : SimpleButton
    {
        public ExitButton(int x, int y, Emoti parent)
            : base(x, y, 100, 100, "img/exitbutton.bmp", parent)
        {
        }

        public override void onMouseDown(object sender, MouseEventArgs e)
        {
            emoti.exit();
        }
    }
}
