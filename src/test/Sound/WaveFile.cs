/*
 * Collects samples as doubles and writes them out as a PCM WAV image. writeWave appends one value
 * at a shared position and copies it to both channels in stereo. WriteToMemory or WriteToFile then
 * builds the fmt and data chunks and places them after a 12-byte RIFF header. The data chunk is
 * peak-normalised while it is encoded, and that normalisation overwrites the stored samples.
 * LoadFromFile is separate and reads 16-bit samples from an existing file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace test.Sound
{
    /// <summary>
    /// Wavファイルに対するクラス
    /// 音声※大量信号用
    /// </summary>
    class WaveFile
    {
        private Chunk fmtChunk;
        private Chunk dataChunk;

        private short channels;
        private int sampleRate;
        private short sampleBit;

        private double[] monoData;
        private double[] stereoDataL;
        private double[] stereoDataR;

        /// <summary>
        /// Next sample index, shared by both stereo channels.
        /// </summary>
        private int pointer;
        private int length;

        public WaveFile(short channels,
            int sampleRate,
            short sampleBit, int length)
        {
            this.channels = channels;
            this.sampleBit = sampleBit;
            this.sampleRate = sampleRate;
            this.length = length;
            if (channels == 1)
            {
                monoData = new double[length];
            }
            else
            {
                stereoDataL = new double[length];
                stereoDataR = new double[length];
            }
            pointer = 0;
        }

        /// <summary>
        /// Throws once length samples have been written; samples never written stay 0.
        /// </summary>
        public void writeWave(double value)
        {
            if (channels == 1)
            {
                monoData[pointer++] = value;
            }
            else
            {
                stereoDataL[pointer] = value;
                stereoDataR[pointer++] = value;
            }
        }

        /// <summary>
        /// メモリに書き込みます。
        /// </summary>
        /// <returns></returns>
        public byte[] WriteToMemory()
        {
            makeFMTChunk();
            makeDATAChunk();

            // The fmt chunk is 8 + 16 = 24 bytes, so after the 12-byte header the data chunk
            // starts at 36. Mono 16-bit audio with 44100 samples gives a data chunk of 88208 bytes
            // and 88244 bytes in all.
            int fileSize = 12 + fmtChunk.getSize() + dataChunk.getSize();

            byte[] data = new byte[fileSize];


            //WAVEデータ
            writeString(data, 0, "RIFF");//hrd
            // The RIFF size counts everything after the file's first 8 bytes.
            BitConverter.GetBytes(fileSize - 8).CopyTo(data, 4);//the size of file


            writeString(data, 8, "WAVE");

            fmtChunk.toBytes().CopyTo(data, 12);

            dataChunk.toBytes().CopyTo(data, 36);

            return data;
        }
		public static double[] LoadFromFile(string filePath){
			FileStream fs = new FileStream(filePath,FileMode.Open, FileAccess.Read);
			byte[] wavFile = new byte[fs.Length];
			fs.Read(wavFile, 0, wavFile.Length);
			fs.Close();

			// The chunks after the 12-byte RIFF header are skipped up to the data chunk, whose
			// 16-bit samples follow its own 8-byte header. A chunk of odd size has a pad byte.
			int offset = 12;
			while (Encoding.ASCII.GetString(wavFile, offset, 4) != "data")
			{
				offset += 8 + ((BitConverter.ToInt32(wavFile, offset + 4) + 1) & ~1);
			}
			// The data size in bytes divided by 2 gives the 16-bit sample count, and a stereo file
			// comes back with left and right samples interleaved. Dividing by 32768 maps
			// -32768..32767 into [-1, 1).
			double[] ret = new double[BitConverter.ToInt32(wavFile, offset + 4) / 2];
			for (int i = 0; i < ret.Length * 2; i += 2)
			{
				ret[i/2] = BitConverter.ToInt16(wavFile, i + offset + 8)/32768.0;
			}
			return ret;
		}
        /// <summary>
        /// ファイルに書き込みます。
        /// </summary>
        /// <param name="filePath"></param>
        public void WriteToFile(string filePath)
        {
            // Builds the same bytes as WriteToMemory and writes them out, replacing any existing
            // file.
            makeFMTChunk();
            makeDATAChunk();


            int fileSize = 12 + fmtChunk.getSize() + dataChunk.getSize();

            byte[] data = new byte[fileSize];


            //WAVEデータ
            writeString(data, 0, "RIFF");//hrd
            BitConverter.GetBytes(fileSize - 8).CopyTo(data, 4);//the size of file


            writeString(data, 8, "WAVE");

            fmtChunk.toBytes().CopyTo(data, 12);

            dataChunk.toBytes().CopyTo(data, 36);

            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            fs.Write(data, 0, data.Length);
            fs.Close();
        }

        private void makeFMTChunk()
        {
            /**
             * モノラル Chunkサイズ16byte
             * WavFormatCategory  2byte
             * Channels           2byte
             * SamplingRate       4byte
             * DataSpeed          4byte
             * BlockSize          2byte
             * BitsPerSamples     2byte
             * **/

            fmtChunk = new Chunk("fmt ");

            fmtChunk.setSize(16);

            fmtChunk.writeDataInt16(1);//format
            fmtChunk.writeDataInt16(channels);//チャンネル
            fmtChunk.writeDataInt32(sampleRate);
            // Bytes per second and bytes per frame: stereo 16-bit audio at 44100 gives 176400 and
            // 4.
            fmtChunk.writeDataInt32(sampleRate * channels * (sampleBit / 8));//データ速度
            fmtChunk.writeDataInt16((short)(channels * (sampleBit / 8)));//ブロックサイズ
            fmtChunk.writeDataInt16(sampleBit);//量子化ビット数

        }

        private void makeDATAChunk()
        {
            dataChunk = new Chunk("data");

            /**チャンク**/

            int dataSize = channels * (sampleBit / 8) * length;

            // channels times bytes per sample times frames. sampleBit / 8 is integer division, so
            // 8 or 16 bits give 1 or 2.
            dataChunk.setSize(dataSize);
            double max = 0;
            // A stereo frame is written as its left sample, then its right one.
            double[][] waves = (channels == 1) ? new double[][] { monoData } : new double[][] { stereoDataL, stereoDataR };
            for (int i = 0; i < length; i++)
            {
                foreach (double[] wave in waves)
                {
                    double d = Math.Abs(wave[i]);
                    if (d > max)
                    {
                        max = d;
                    }
                }
            }
            // The peak normalises the samples to [-1, 1]. An all-zero wave stays silent.
            if (max == 0)
            {
                max = 1;
            }
            for (int i = 0; i < length; i++)
            {
                foreach (double[] wave in waves)
                {
                    // Because the normalised value is written back, a second write finds a peak of
                    // 1 and encodes the same values again.
                    wave[i] = wave[i] / (max);
                    if (wave[i] < -1)
                    {
                        wave[i] = -1;
                    }
                    if (sampleBit == 8)
                    {
                        // 8-bit samples are unsigned and centred on 128: -1, 0 and 1 become 1, 128
                        // and 255.
                        byte data = (byte)(wave[i] * 127 + 128);
                        dataChunk.writeData(data);
                    }
                    else
                    {
                        // 16-bit samples are signed: 1 maps to 32767 and -1 to -32767.
                        short data = (short)(wave[i] * short.MaxValue);
                        dataChunk.writeDataInt16(data);
                    }
                }
            }


        }

        /// <summary>
        /// Each char is cast to one byte, so only ASCII ids such as RIFF and WAVE come out as
        /// written.
        /// </summary>
        private void writeString(byte[] data, int target, string value)
        {
            char[] chars = value.ToCharArray();

            for (int i = 0; i < chars.Length; i++)
            {
                data[target + i] = (byte)chars[i];
            }
        }
    }
}
