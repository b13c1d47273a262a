/*
 * Title scene with a start button at (250, 250) and an exit button at (700, 500), drawn over the
 * shared background through an off-screen 800×600 buffer that is then copied to the target
 * Graphics, which is disposed afterwards.
 */
using System.Drawing;

using emoti.Gui;

namespace emoti
{
	class OpeningScene : AbstractScene
	{
		private Bitmap buffer;
		private Graphics bg;
		private Bitmap bmp_bg;

        private SimpleButton startButton;
        private SimpleButton exitButton;

        public OpeningScene(Emoti parent) : base(parent)        {
			buffer = new Bitmap(800, 600);
			bg = Graphics.FromImage (buffer);
			bmp_bg= new Bitmap("img/screen.bmp");

            startButton = new StartButton(250, 250, emoti);
            exitButton = new ExitButton(700, 500, emoti);
            windows.Add(startButton);
            windows.Add(exitButton);
		}

		public override void processOneStep ()
		{
		}
		
		public override void dispose()
		{
			// GUI parts are released first, then the buffer's Graphics before the Bitmap it draws
			// into.
			disposeAllGUIs();

			// Graphicsインスタンスを破棄
			bg.Dispose();
			// Bitmapインスタンスを破棄
			buffer.Dispose();
			bmp_bg.Dispose();
		}
		
		public override void draw(Graphics g)
		{
			drawBG();
			
			base.draw(bg);
			
			g.DrawImageUnscaledAndClipped (buffer, new Rectangle (0, 0, 800, 600));
			g.Dispose();
		}

		private void drawBG()
		{
			bg.DrawImageUnscaledAndClipped(bmp_bg, new Rectangle(0, 0, 800, 600));
		}
	}

}
