/*
 * Turns the drawn trace into a rhythm track while showing a Composing message with the percentage
 * and remaining time held by Emoti. After five draws, processOneStep asks for a .wav path, runs
 * RhythmGen with the trace and the current SongCharacter, plays the result from memory and saves
 * it; the next step then moves to ThankYouScene. A set cancel flag at any step clears the flag,
 * hides the progress bar and leads back to DesignSongScene with the same trace.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using test.Data;
using test.Util;
using test.Sound;
using test.Gen;
using emoti.Data;
using emoti.Gui;

namespace emoti
{
    class RhythmGenScene : AbstractScene
    {
        private Bitmap buffer;
        private Graphics bg;
        private Bitmap bmp_bg;

        private TracePoints points;
        private SongCharacter sc;
        private ProgressBar pg;

        /// <summary>
        /// Static, so the pinned handle outlives this scene object while the asynchronous sound may
        /// still be reading the array.
        /// </summary>
        private static GCHandle soundHandle;
        private bool constDone = false;
        /// <summary>
        /// Counts draw calls, not steps; generation starts when it reaches 5, so the Composing
        /// screen has been drawn five times before the blocking work begins.
        /// </summary>
        private int sceneFrameIndex = 0;

        private const int SND_SYNC = 0x0000;  /* play synchronously (default) */
        private const int SND_ASYNC = 0x0001;  /* play asynchronously */
        private const int SND_MEMORY = 0x0004;  /* lpszSoundName points to a memory file */
        private const int SND_LOOP = 0x0008;  /* loop the sound until next sndPlaySound */
        private const int SND_NOSTOP = 0x0010;  /* don't stop any currently playing sound */
        private const int SND_NOWAIT = 0x00002000; /* don't wait if the driver is busy */

        [DllImport("winmm.dll", EntryPoint = "PlaySound")]
        static extern int PlaySound(
        [MarshalAs(UnmanagedType.LPArray)] byte[] pszSound, int hModule, int dwFlags
        );

        public RhythmGenScene(TracePoints points,Emoti parent)
            : base(parent)
        {
            this.points = points;

            CancelButton cancelButton = new CancelButton(350, 480, emoti);
            windows.Add(cancelButton);

            buffer = new Bitmap(800, 600);
            bg = Graphics.FromImage(buffer);
            bmp_bg = new Bitmap("img/screen.bmp");

            // プログレスバーを探す
            Form topLevelForm = emoti.getTopLevelForm();
            // Takes the last control on the top-level form whose Tag equals "Gen"; every control
            // there needs a non-null Tag, as Equals is called on it directly.
            for(int i=0;i<topLevelForm.Controls.Count;i++)
            {
                Control c = topLevelForm.Controls[i];
                if (c.Tag.Equals("Gen")) 
                {
                    pg = (ProgressBar)c;
                }
            }
        }

        public override void processOneStep()
        {
            if (constDone)
            {
                emoti.changeScene(new ThankYouScene(emoti));
            }

            if (emoti.GetCancelFlag() == true)
            {
                emoti.RefreshCancelFlag();
                disposeAllGUIs();

                // プログレスバーを消去する
                if (pg != null)
                {
                    pg.Visible = false;
                }

                emoti.changeScene(new DesignSongScene(points, emoti));
            }

            if (sceneFrameIndex == 5)
            {
                sc = emoti.getSongCharacter();
                RhythmGen rgen = new RhythmGen();

                // プログレスバーを表示する
                pg.Visible = true;

                // The save dialog is modal and generation runs inside this step, so the scene does
                // not redraw until both finish; pg must have been found by the constructor, as it
                // is made visible before the dialog opens.
                System.Windows.Forms.SaveFileDialog fsaveDlg = new System.Windows.Forms.SaveFileDialog();
                fsaveDlg.Filter = "Wav ファイル|*.wav";
                if (fsaveDlg.ShowDialog().Equals(DialogResult.OK))
                {
                    WaveFile result = rgen.generate(sc, points, fsaveDlg.FileName, pg, emoti);
                    if (result != null)
                    {
                        byte[] data = result.WriteToMemory();

                        // The byte array is passed for async playback before the file is written,
                        // so sound starts right away. It stays pinned while the sound plays on.
                        soundHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
                        PlaySound(data, 0, SND_ASYNC | SND_MEMORY);
                        result.WriteToFile(fsaveDlg.FileName);
                    }
                    else
                    {
                        // A null result leaves constDone false, and since the frame index moves
                        // past 5 on the next draw, generation is not tried again.
                        return;
                    }
                }
                else
                {
                    emoti.changeScene(new DesignSongScene(points, emoti));
                }

                // The working directory is set back to the program's folder, which the save dialog
                // can change, so relative paths such as img/screen.bmp still resolve in later
                // scenes.
                Directory.SetCurrentDirectory(ResourceLoader.getCurDir());
                constDone = true;
                pg.Visible = false;
            }

            // The song character is read fresh at frame 5 and not kept between steps.
            sc = null;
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

            g.DrawImageUnscaledAndClipped(buffer, new Rectangle(0, 0, 800, 600));
            g.Dispose();

            // Incremented after the buffer is copied, so processOneStep sees how many frames have
            // already been shown.
            sceneFrameIndex++;
        }

        private void drawBG()
        {
            bg.DrawImageUnscaledAndClipped(bmp_bg, new Rectangle(0, 0, 800, 600));
            // Each letter is drawn in its own 20 px cell, with the row centred as a block:
            // "Composing...50%" has 15 letters, 300 px wide, starting at x 250.
            String msg = "Composing..." + emoti.percentage + "%";
            int stringWidth = 20;
            for (int i = 0; i < msg.Length; i++)
            {
                int msgx = (800 - stringWidth * msg.Length) / 2 + i * stringWidth;
                Font msgFont = new Font("Courier New", 20);
                Brush fontBrush = new SolidBrush(Color.FromArgb(0, 0, 255));
                bg.DrawString(msg.Substring(i, 1), msgFont, fontBrush, msgx, 250);
                msgFont.Dispose(); fontBrush.Dispose();

            }

            msg = "Wait " + emoti.remainingTimeStr;
            stringWidth = 20;
            for (int i = 0; i < msg.Length; i++)
            {
                int msgx = (800 - stringWidth * msg.Length) / 2 + i * stringWidth;
                Font msgFont = new Font("Courier New", 20);
                Brush fontBrush = new SolidBrush(Color.FromArgb(0, 0, 255));
                bg.DrawString(msg.Substring(i, 1), msgFont, fontBrush, msgx, 280);
                msgFont.Dispose(); fontBrush.Dispose();

            }
        }
    }
}
