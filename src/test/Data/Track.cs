using System;
using System.Collections.Generic;
using System.Windows.Forms;

using test.Sound;

namespace test.Data
{
    /// <summary>
    /// The parts of a song, rendered together into one mono wave.
    /// </summary>
    class Track
    {
        BluePrint bluePrint;
        List<TrackPart> parts = new List<TrackPart>();

        public Track(BluePrint bluePrint)
        {
            this.bluePrint = bluePrint;
        }

        public void addPart(TrackPart part)
        {
            parts.Add(part);
        }

        /// <summary>
        /// Renders the blueprint's length into a mono 16-bit 44100 Hz wave, each sample the sum of
        /// every part. Once a second of sound it reports progress, redraws the scene and lets the
        /// window take clicks; it returns null when the user has cancelled.
        /// </summary>
        public WaveFile toWav(ProgressBar progressBar, emoti.Emoti emoti)
        {
            int length = bluePrint.getDataLength();
            WaveFile wave = new WaveFile(1, 44100, 16, length);
            DateTime startTime = DateTime.Now;

            for (int samplePosition = 0; samplePosition < length; samplePosition++)
            {
                if (samplePosition % 44100 == 0)
                {
                    emoti.percentage = (int)((long)samplePosition * 100 / length);
                    progressBar.Value = emoti.percentage;
                    if (samplePosition > 0)
                    {
                        double elapsed = (DateTime.Now - startTime).TotalSeconds;
                        emoti.remainingTime = (int)(elapsed * (length - samplePosition) / samplePosition);
                        emoti.remainingTimeStr = emoti.remainingTime + " sec";
                    }
                    emoti.draw();
                    Application.DoEvents();
                    if (emoti.GetCancelFlag())
                    {
                        return null;
                    }
                }

                double value = 0;
                foreach (TrackPart part in parts)
                {
                    value += part.forward(samplePosition);
                }
                wave.writeWave(value);
            }

            emoti.percentage = 100;
            progressBar.Value = 100;
            return wave;
        }
    }
}
