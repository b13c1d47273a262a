using test.Data;

namespace test.Sound
{
    /// <summary>
    /// Plays an oscillator at the instrument's frequency. It sounds whenever its volume is up, so
    /// it needs no note to start; a note restarts the wave from phase 0.
    /// </summary>
    class RhythmInstrument : Instrument
    {
        Oscillator oscillator;

        public RhythmInstrument(Oscillator oscillator, double volumeSpeed)
        {
            this.oscillator = oscillator;
            this.volumeSpeed = volumeSpeed;
        }

        public override void noteOn()
        {
            oscillator.setPhase(0);
        }

        public override double forward()
        {
            double step = getStep();
            return oscillator.forward(step) * masterVolume;
        }
    }
}
