using System.Drawing;

using emoti.Data;
using emoti.Gui;

namespace emoti
{
    /// <summary>
    /// Shows the stroke's analysis in a scope that steps through its layouts, sets the song's
    /// character from the stroke, and offers a button that goes on to composing.
    /// </summary>
    class DesignSongScene : AbstractScene
    {
        private Bitmap buffer;
        private Graphics bg;
        private Bitmap bmp_bg;

        private WaveScope scope;

        public DesignSongScene(TracePoints points, Emoti parent) : base(parent)
        {
            buffer = new Bitmap(800, 600);
            bg = Graphics.FromImage(buffer);
            bmp_bg = new Bitmap("img/screen.bmp");

            scope = new WaveScope(points);

            // A faster stroke gives a faster song, an uneven one more rhythm changes, and a
            // longer one more generations: one more for every 3 seconds (90 frames) drawn.
            SongCharacter sc = new SongCharacter();
            sc.tempo = 60 + (int)(points.getAvrSpeed() * 4);
            sc.rhythm = points.getMaxSpeed() / points.getAvrSpeed();
            sc.generations = 1 + points.getTimeLength() / 90;
            emoti.setSongCharacter(sc);

            windows.Add(new ComposeButton(250, 100, points, emoti));
        }

        public override void processOneStep()
        {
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
            // The scope moves on to the next of its 11 layouts every 30 frames.
            scope.changeScopeType(frameIndex / 30 % 11);

            bg.DrawImageUnscaledAndClipped(bmp_bg, new Rectangle(0, 0, 800, 600));
            scope.draw(bg);

            base.draw(bg);

            g.DrawImageUnscaledAndClipped(buffer, new Rectangle(0, 0, 800, 600));
            g.Dispose();
        }
    }
}
