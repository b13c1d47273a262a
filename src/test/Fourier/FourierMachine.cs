/*
 * Computes Fourier series coefficients of one sampled period, with 6.28 close to 2π. A0 is the
 * plain mean, matching Oscillator.getWave, which adds coefficient 0 unhalved; AN and BN are twice
 * the mean of the samples times the cosine or sine of n·angle.
 */
using System;

namespace test.Fourier
{
    class FourierMachine
    {
        double[] srcWave;

        public FourierMachine(double[] src)
        {
            this.srcWave = src;
        }

        /// <summary>
        ///     フーリエ分解の A0 項を計算する
        /// </summary>
        public double getA0()
        {
            int len = srcWave.Length;
            double total = 0;
            for(int i=0;i<len;i++)
            {
                total+=srcWave[i];
            }
            // An empty wave gives 0/0 here, so the result is NaN.
            total/=srcWave.Length;

            return total;
        }

        /// <summary>
        ///     フーリエ分解の AN 項を計算する
        /// </summary>
        public double getAN(int n)
        {
            int len = srcWave.Length;
            double total = 0;
            for(int i=0;i<len;i++)
            {
                // Samples 1, 0, −1, 0 give A1 near 1 and A0 of 0, a single cosine.
                double ang = (double)i/len*6.28;
                total+=srcWave[i]* Math.Cos(ang*n);
            }
            total/=srcWave.Length;
            total*=2;

            return total;
        }

        /// <summary>
        ///     フーリエ分解の BN 項を計算する
        /// </summary>
        public double getBN(int n)
        {
            int len = srcWave.Length;
            double total = 0;
            for (int i = 0; i < len; i++)
            {
                double ang = (double)i / len * 6.28;
                total += srcWave[i] * Math.Sin(ang * n);
            }
            total /= srcWave.Length;
            total *= 2;

            return total;
        }
    }
}
