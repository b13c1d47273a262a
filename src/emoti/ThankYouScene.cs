using System;

using System.Drawing;

using emoti.Gui;

namespace emoti
{
	/// <summary>
	/// Closing screen that confirms the save and offers an exit button.
	/// </summary>
	class ThankYouScene : AbstractScene
	{
		private Bitmap buffer;
		private Graphics bg;
		private Bitmap bmp_bg;

        private SimpleButton exitButton;

        public ThankYouScene(Emoti parent) : base(parent)        {
			buffer = new Bitmap(800, 600);
			bg = Graphics.FromImage (buffer);
			bmp_bg= new Bitmap("img/screen.bmp");

            exitButton = new ExitButton(350, 450, emoti);
            windows.Add(exitButton);
		}

		public override void processOneStep ()
		{
		}
		
		public override void dispose()
		{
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
            String msg = "File saved!";
            int stringWidth = 20;
            for (int i = 0; i < msg.Length; i++)
            {
                int msgx = (800 - stringWidth * msg.Length) / 2 + i * stringWidth;
                Font msgFont = new Font("Courier New", 20);
                // Each letter's transparency cycles with a period of 20 frames, shifted by its
                // index, which makes a wave run across the text. The 20 added keeps the value from
                // going negative in the first frames, as the message is shorter than 20 letters.
                int alpha = ((frameIndex + 20 - i) % 20 )* 10;
                Brush fontBrush = new SolidBrush(Color.FromArgb(alpha, 0, 0, 255));
                bg.DrawString(msg.Substring(i, 1), msgFont, fontBrush, msgx, 250);
                msgFont.Dispose(); fontBrush.Dispose();

            }
		}
	}

}
