/*
 * Puts a fixed-size image on the screen as a clickable rectangle and answers whether a point lies
 * inside it, so a scene can hand a mouse-down to the first button that contains the point.
 * Subclasses override onMouseDown to act on the click.
 */
using System.Drawing;
using System.Windows.Forms;

namespace emoti.Gui
{
    /// <summary>
    /// A button drawn from its image at (x, y). A click inside it calls onMouseDown.
    /// </summary>
    public class SimpleButton
    {
        private int x, y, width, height;
        private Bitmap image;
        protected Emoti emoti;

        public SimpleButton(int x, int y, int width, int height, string imagePath, Emoti parent)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            image = new Bitmap(imagePath);
            emoti = parent;
        }

        public bool contains(int px, int py)
        {
            // Left and top edges count as inside, right and bottom do not: a 300-wide button at x
            // = 250 takes x from 250 to 549.
            return px >= x && px < x + width && py >= y && py < y + height;
        }

        public virtual void onMouseDown(object sender, MouseEventArgs e)
        {
        }

        public void draw(Graphics g)
        {
            // The image is drawn unscaled and clipped to the button's width and height.
            g.DrawImageUnscaledAndClipped(image, new Rectangle(x, y, width, height));
        }

        public void dispose()
        {
            image.Dispose();
        }
    }
}
