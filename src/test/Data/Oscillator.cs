/*
 * Periodic wave defined by Fourier coefficients: getWave returns harmonyA[0] plus, for n from 1 to
 * harmonyCount−1, harmonyA[n]·cos(n·rad) + harmonyB[n]·sin(n·rad). forward advances the phase rad
 * before sampling, and rad is never wrapped.
 */
using System;

namespace test.Data
{
    public class Oscillator
    {

        public double rad;
        int harmonyCount;
        double[] harmonyA;
        double[] harmonyB;

        public Oscillator(int harmonyCount)
        {
            this.harmonyCount = harmonyCount;
            harmonyA = new double[harmonyCount];
            harmonyB = new double[harmonyCount];
        }

        /// <summary>
        ///     角度を進める
        /// </summary>
        public double forward(double angle)
        {
            rad += angle;
            return getWave();
        }

        public void setPhase(double angle)
        {
            this.rad = angle;
        }

        public double getWave()
        {
            double ret = harmonyA[0];
            for (int i = 1; i < harmonyCount; i++)
            {
                double newRad = rad * i;
                ret += Math.Cos(newRad) * harmonyA[i];
                ret += Math.Sin(newRad) * harmonyB[i];
            }
            return ret;
        }

        public void makeMild()
        {
            for (int i = 1; i < harmonyCount; i++)
            {
                // Harmonic i is scaled by (count−i)/count: with 4 coefficients the first three
                // harmonics keep 0.75, 0.5 and 0.25; the constant term is untouched and repeated
                // calls compound.
                double attenuation = (double)(harmonyCount - i) / harmonyCount;
                harmonyA[i] *= attenuation;
                harmonyB[i] *= attenuation;
            }
        }

        /// <summary>
        /// n must lie in 0..harmonyCount−1.
        /// </summary>
        public void setAN(int n, double value)
        {
            harmonyA[n] = value;
        }
        public void setBN(int n, double value)
        {
            harmonyB[n] = value;
        }

        public double getAN(int n)
        {
            return harmonyA[n];
        }
        public double getBN(int n)
        {
            return harmonyB[n];
        }
    }
}
