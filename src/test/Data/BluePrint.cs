/*
 * Holds the settings for generating a piece (tempo, generation count, bar length and rhythm) and
 * derives timings from them.
 */
namespace test.Data
{
    public class BluePrint
    {
        private int tempo;//テンポ
        private int generations;//世代数
        private int shosetu;//小節長
        private double rhythm;

        public void setTempo(int val)
		{
			tempo = val;
		}
		public void setGenerations(int val)
		{
			generations = val;
		}
		public void setShosetu(int val)
		{
			shosetu = val;
		}
		public void setRhythm(double val){
			rhythm = val;
		}
		public int getGenerations(){
			return generations;
		}
		public int getTempo(){
			return tempo;
		}
		public int getShosetu(){
			return shosetu;
		}
		public double getRhythm(){
			return rhythm;
		}
        public double getSecondsPerQuarter(){
            // 120 BPM gives 0.5.
            return 60.0 / tempo;
        }
		public int getRhythmGenerationProcessRange(){
			return (int)(rhythm*3);
		}
		/// <summary>
		/// Counts four quarters per bar for every generation at 44100 samples per second: 1 bar and
		/// 2 generations at tempo 120 give 8 quarters of 0.5 s, or 176400 samples.
		/// </summary>
		public int getDataLength(){
			int quarter = shosetu*4*generations;
			double lengthSec = 60.0 / tempo;
			int sampleRate = 44100;
			return (int)(sampleRate * quarter * lengthSec);
		}
	}
}
