/*
 * Plain record of song traits; RhythmGen reads its tempo, rhythm and generation count from it.
 */
namespace emoti.Data
{
    public class SongCharacter
    {
        public double key;
        public int tempo;

        public double pitch, rhythm, harmony, melody;

        public int[] feelings = new int[8];

        public int generations;
    }
}
