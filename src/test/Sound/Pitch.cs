/*
 * Converts a pitch number to a frequency from a 12-entry table, doubling every 12 steps: 12 gives
 * 220, 24 gives 440, and negative numbers give 0.
 */
using System;

namespace test.Sound
{
    class Pitch
    {
        public static double pitchNumberToFrequency(int pitchNumber)
        {
            if (pitchNumber < 0)
            {
                return 0;
            }

            int baseOctave = (pitchNumber / 12) - 1;
            int baseNote = pitchNumber % 12;

            var baseFreqs = new double[] { 220.00, 233.082, 246.942, 261.626, 277.183, 293.665, 311.127, 329.628, 349.228, 369.994, 391.995, 415.305 };

            return Math.Pow(2.0, baseOctave) * baseFreqs[baseNote];
        }
    }
}
