/*
 * A 100x100 image button that sets the Emoti cancel flag when pressed.
 */
namespace emoti.Gui
{
    class CancelButton : SimpleButton
    {
        public CancelButton(int x, int y, Emoti parent)
            : base(x, y, 100, 100,"img/cancelbutton.bmp", parent)
        {

        }

        public override void onMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            emoti.Cancel();
        }
    }
}
