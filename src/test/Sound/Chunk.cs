/*
 * Builds one RIFF chunk in memory. setSize allocates the payload and resets the write pointer, and
 * the write methods append values at that pointer. toBytes then puts the 4-byte name and the
 * payload length in front of the payload.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace test.Sound
{
    class Chunk
    {

        private string name;
        private byte[] cnkData;//RIFFチャンク
        private int pointer;//書き込みポインタ

        /// <summary>
        /// チャンク構造を作る
        /// </summary>
        /// <param name="name">作成予定のチャンク名</param>
        public Chunk(string name)
        {
            this.name = name;
            setSize(0);
        }
        public void writeData(byte[] data)
        {
            // Writes past the allocated size throw, so setSize must reserve room first.
            data.CopyTo(cnkData, pointer);
            pointer += data.Length;
        }
        public void writeData(byte data)
        {
            cnkData[pointer++] = data;
        }
        public void writeDataInt16(short val)
        {
            byte[] shortData = BitConverter.GetBytes(val);
            shortData.CopyTo(cnkData, pointer);
            pointer += 2;
        }
        /// <summary>
        /// Same as writeDataInt16, but with the two bytes swapped, which gives the opposite byte
        /// order from BitConverter's host order.
        /// </summary>
        public void writeDataInt16R(short val)
        {
            byte[] shortData = BitConverter.GetBytes(val);
            Array.Reverse(shortData);
            shortData.CopyTo(cnkData, pointer);
            pointer += 2;
        }
        public void writeDataInt32(int val)
        {
            byte[] intData = BitConverter.GetBytes(val);
            intData.CopyTo(cnkData, pointer);
            pointer += 4;
        }
        /// <summary>
        /// Discards anything written so far.
        /// </summary>
        public void setSize(int size)
        {
            cnkData = new byte[size];
            pointer = 0;
        }
        /// <summary>
        /// チャンクサイズを返します。(ヘッダ含む)
        /// </summary>
        /// <returns></returns>
        public int getSize()
        {
            return 8 + cnkData.Length;
        }
        public byte[] toBytes()
        {
            byte[] chunkData = new byte[getSize()];

            // Only the first name.Length bytes receive the name, so a four-character name fills
            // the id field exactly. The size field at offset 4 counts the payload without the
            // 8-byte header.
            for (int i = 0; i < name.Length; i++)
            {
                chunkData[i] = (byte)name.ToCharArray()[i];
            }
            byte[] chunkDataSize = BitConverter.GetBytes(getSize() - 8);
            chunkDataSize.CopyTo(chunkData, 4);

            cnkData.CopyTo(chunkData, 8);

            return chunkData;
        }
    }
}
