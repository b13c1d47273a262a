/*
 * Scene that shows one message image over the shared background, with a button supplied by the
 * caller. Each draw composes the background, the base scene's drawing and then the centred message
 * into an 800×600 buffer, so the message lands on top, and copies the buffer to the target.
 */
using System;

using System.Drawing;

using emoti.Gui;

namespace emoti
{
	class GeneralMessageScene : AbstractScene
	{
		private Bitmap buffer;
		private Graphics bg;
		private Bitmap bmp_bg;
        private Bitmap bmp_msg;

		public GeneralMessageScene(Emoti parent,String imgPath, SimpleButton button) : base(parent)
        {
			buffer = new Bitmap(800, 600);
			bg = Graphics.FromImage (buffer);
			bmp_bg= new Bitmap("img/screen.bmp");
            bmp_msg = new Bitmap(imgPath);
            windows.Add(button);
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
			bmp_msg.Dispose();
		}
		
		public override void draw(Graphics g)
		{
			drawBG();
			
			base.draw(bg);
			
            drawMessage();

			g.DrawImageUnscaledAndClipped (buffer, new Rectangle (0, 0, 800, 600));
			// The target Graphics is disposed here, so the caller must hand over one it will not
			// use again.
			g.Dispose();
		}

        private void drawMessage()
        {
            int msgX = (int)((800 - bmp_msg.Width) * 0.5);
            // Centred, then lifted 25 px: a 400×200 image lands at (200, 175).
            int msgY = (int)((600 - bmp_msg.Height) * 0.5) -25;
            bg.DrawImageUnscaledAndClipped(bmp_msg, new Rectangle(msgX, msgY, bmp_msg.Width, bmp_msg.Height));
        }
        
		private void drawBG()
		{
			bg.DrawImageUnscaledAndClipped(bmp_bg, new Rectangle(0, 0, 800, 600));
		}
	}
}
