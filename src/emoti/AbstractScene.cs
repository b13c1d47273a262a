using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using emoti.Gui;

namespace emoti
{
    /// <summary>
    /// Base of every scene. It holds the scene's buttons, draws them, and hands a click to the
    /// button under the cursor.
    /// </summary>
    public abstract class AbstractScene
    {
        protected Emoti emoti;
        protected List<SimpleButton> windows = new List<SimpleButton>();
        protected int frameIndex;

        public AbstractScene(Emoti parent)
        {
            emoti = parent;
        }

        public void setFrameIndex(int frameIndex)
        {
            this.frameIndex = frameIndex;
        }

        public abstract void processOneStep();

        public abstract void dispose();

        public virtual void draw(Graphics g)
        {
            foreach (SimpleButton window in windows)
            {
                window.draw(g);
            }
        }

        /// <summary>
        /// Disposes the buttons and empties the list, so a second call does nothing.
        /// </summary>
        public void disposeAllGUIs()
        {
            foreach (SimpleButton window in windows)
            {
                window.dispose();
            }
            windows.Clear();
        }

        public virtual void onMouseDown(object sender, MouseEventArgs e)
        {
            foreach (SimpleButton window in windows)
            {
                if (window.contains(e.X, e.Y))
                {
                    window.onMouseDown(sender, e);
                    return;
                }
            }
        }

        public virtual void onMouseMove(object sender, MouseEventArgs e)
        {
        }

        public virtual void onMouseUp(object sender, MouseEventArgs e)
        {
        }
    }
}
