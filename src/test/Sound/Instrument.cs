using System;

namespace test.Sound
{
    /// <summary>
    /// Base of every instrument: it renders one sample each forward() call, at its frequency and
    /// master volume.
    /// </summary>
    abstract class Instrument
    {
        protected double frequency;
        protected double masterVolume;
        protected double targetMasterVolume;
        // How far the volume moves toward its target each sample, from 0 (never) to 1 (at once).
        protected double volumeSpeed;

        public void setFrequency(double frequency)
        {
            this.frequency = frequency;
        }

        /// <summary>
        /// Sets the volume that getStep ramps toward.
        /// </summary>
        public void setMasterVolume(double volume)
        {
            targetMasterVolume = volume;
        }

        /// <summary>
        /// Moves the volume one sample toward its target and returns the phase step of one sample
        /// at the frequency, with 2π a cycle at 44100 samples a second.
        /// </summary>
        public virtual double getStep()
        {
            masterVolume += (targetMasterVolume - masterVolume) * volumeSpeed;
            return frequency * 2 * Math.PI / 44100;
        }

        public abstract void noteOn();

        public abstract double forward();
    }
}
