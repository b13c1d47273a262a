using System.Drawing;
using System.Windows.Forms;

using emoti.Data;
using emoti.Gui;

namespace emoti
{
    /// <summary>
    /// Records the stroke drawn while the mouse button is held, one point a drawn frame, and
    /// goes on to the song design scene when the button is released.
    /// </summary>
    class DrawingScene : AbstractScene
    {
        private Bitmap buffer;
        private Graphics bg;
        private Bitmap bmp_bg;

        private TracePoints points = new TracePoints();
        private bool drawing = false;
        private int startFrame;

        public DrawingScene(Emoti parent) : base(parent)
        {
            buffer = new Bitmap(800, 600);
            bg = Graphics.FromImage(buffer);
            bmp_bg = new Bitmap("img/screen.bmp");
        }

        public override void processOneStep()
        {
        }

        public override void onMouseDown(object sender, MouseEventArgs e)
        {
            drawing = true;
            startFrame = frameIndex;
        }

        public override void onMouseUp(object sender, MouseEventArgs e)
        {
            if (!drawing)
            {
                return;
            }
            drawing = false;

            // A click, or a stroke that never moved, has no motion to analyse.
            if (points.getMoveDistance() == 0)
            {
                emoti.changeScene(new GeneralMessageScene(emoti, "img/shortstroke.bmp", new StartButton(250, 400, emoti)));
            }
            else
            {
                emoti.changeScene(new DesignSongScene(points, emoti));
            }
        }

        public override void dispose()
        {
            disposeAllGUIs();

            bg.Dispose();
            buffer.Dispose();
            bmp_bg.Dispose();
        }

        public override void draw(Graphics g)
        {
            // Points are taken at equal time steps, so TracePoints can read their distances as
            // speed.
            if (drawing)
            {
                points.addPoint(new TracePoint(emoti.cursorX, emoti.cursorY, frameIndex - startFrame));
            }

            bg.DrawImageUnscaledAndClipped(bmp_bg, new Rectangle(0, 0, 800, 600));
            points.draw(bg);

            base.draw(bg);

            g.DrawImageUnscaledAndClipped(buffer, new Rectangle(0, 0, 800, 600));
            g.Dispose();
        }
    }
}
