/*
 * Holds one WaveFile built with fixed constructor arguments and saves it to a given path on
 * request.
 */
using System;
using System.Media;

namespace test.Sound
{
    class WaveWriter
    {
        WaveFile waveFile;

        public WaveWriter()
        {
            waveFile = new WaveFile(2, 44100, 16, 0);
        }

        /// <summary>
        /// 　　Waveファイルに保存
        /// </summary>
        /// <param name="filePath"></param>
        public void WriteToFile(String filePath)
        {
            waveFile.WriteToFile(filePath);
        }
    }
}
