/*
 * Sample player: loads one .wav into memory, restarts it from the first frame on noteOn, and
 * returns each following frame times the volume until the end, then silence.
 */
namespace test.Sound
{
    class RhythmSampler : Instrument
    {
        string filePath;
        int pos;
        double[] wave;

        public RhythmSampler(string filePath)
        {
            this.filePath = filePath;
            wave = WaveFile.LoadFromFile(filePath);
        }

        public override double getStep()
        {
            // Volume changes take effect at once, with no ramp.
            masterVolume = targetMasterVolume;
            return 1;
        }
        public override void noteOn()
        {
            pos = 0;
        }
        public override double forward()
        {
            getStep();
            if (pos >= wave.Length)
            {
                return 0;
            }
            return wave[pos++] * masterVolume;
        }
    }
}
