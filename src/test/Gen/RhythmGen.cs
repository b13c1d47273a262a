/*
 * Builds a drum track from the drawn trace and a SongCharacter and renders it to a WaveFile.
 * generate makes a BluePrint of 8 bars with the character's tempo, rhythm and generation count,
 * then adds five parts: crash, hi-hat, snare, bass drum and a percussion sample. Four of the parts
 * walk through the generations, turn 16 samples of an oscillator taken from the trace into a
 * 16-step pattern, repeat it over all 8 bars as timeline events, then advance their trace. A null
 * at any stage makes generate return null.
 */
using System;
using System.Windows.Forms;
using test.Data;
using test.Sound;
using test.Util;
using emoti.Gui;
using emoti.Data;

namespace test.Gen
{
    class RhythmGen
    {
        emoti.Emoti emoti;

        public WaveFile generate(SongCharacter character,
            emoti.Data.TracePoints points, 
            String savePath,
            ProgressBar progressBar,
            emoti.Emoti emoti)
        {
            /* 非正当値が渡された */
            if (character == null || points == null || savePath == null || savePath.Length < 4)
            {
                // Reached for any null argument among the first three or a save path under four
                // characters; progressBar and emoti are not checked.
                return null;
            }
            
            this.emoti = emoti;

            BluePrint bp = makeBluePrint(character);

            if (bp == null)
            {
                return null;
            }
            
            Track result = makeTrack(bp, points);

            if (result == null)
            {
                return null;
            }
            

            WaveFile ret = result.toWav(progressBar,emoti);

            if (ret == null)
            {
                // もし途中でキャンセルされたら NULL が返ってくるはず
                return null;
            }

            return ret;
        }

        /// <summary>
        /// The bar count is fixed at 8; only tempo, rhythm and generations come from the character.
        /// </summary>
        BluePrint makeBluePrint(SongCharacter character)
        {
            BluePrint bp = new BluePrint();
            bp.setGenerations(character.generations);
            bp.setShosetu(8);
            bp.setTempo(character.tempo);
            bp.setRhythm(character.rhythm);
            return bp;
        }

        Track makeTrack(BluePrint bluePrint, TracePoints points)
        {
            Track ret = new Track(bluePrint);

            // Each part receives its own Clone of the trace to advance with proceed.
            ret.addPart(makeCrash(bluePrint, (TracePoints)points.Clone()));
            ret.addPart(makeHihat(bluePrint, (TracePoints)points.Clone()));
            ret.addPart(makeSnare(bluePrint, (TracePoints)points.Clone()));
            ret.addPart(makeBassDrum(bluePrint, (TracePoints)points.Clone()));
            ret.addPart(makePerc1(bluePrint, (TracePoints)points.Clone()));

            return ret;
        }
        TrackPart makeSnare(BluePrint bluePrint,TracePoints points)
        {
            Instrument instrument;
            // The snare's waveform is the trace's acceleration oscillator, taken once here before
            // any proceed and kept for the whole track.
            instrument = new RhythmInstrument(points.getAccelOscil(),0.05);
            instrument.setFrequency(220);
            instrument.setMasterVolume(0);

            TimeLine tl = new TimeLine();
            double[] volume = new double[16];

            // 16 steps of 0.3925 advance the phase by 6.28, close to one full turn, so one pattern
            // samples about one period of the oscillator.
            double BEAT = 0.3925f;

            // The peak is kept across generations, so later generations are scaled against the
            // loudest earlier step. An all-zero pattern, from a stroke with no vertical movement,
            // stays silent.
            double topVolume = 0;

            double samplePosition = 0;

            for (int i = 0; i < bluePrint.getGenerations(); i++)
            {
                Oscillator osc = points.getSpeedYOscil();

                for (int j = 0; j < 16; j++)
                {
                    volume[j] = Math.Abs(osc.forward(BEAT)) * 0.7;
                    if (volume[j] > topVolume)
                    {
                        topVolume = volume[j];
                    }
                }
                if (topVolume == 0)
                {
                    topVolume = 1;
                }
                for (int j = 0; j < 16; j++)
                {
                    // After dividing by the running peak, steps under 0.7 fall silent: with a peak
                    // of 0.56, a step of 0.42 becomes 0.75 and sounds, while one of 0.35 becomes
                    // 0.625 and is cut.
                    volume[j] /= topVolume;
                    if (volume[j] < 0.7)
                    {
                        volume[j] = 0;
                    }
                }

                // 8 bars of 16 steps give 128 events per generation, each taking its level from
                // the 16-step pattern by j % 16.
                for (int j = 0; j < bluePrint.getShosetu() * 16; j++)
                {
                    // The 16-step pattern repeats across every bar. A step lasts 11025 ×
                    // secondsPerQuarter samples, so the timings assume 11025 steps per such unit.
                    tl.addEvent(new ChangeVolume((int)(samplePosition + j * 11025 * bluePrint.getSecondsPerQuarter()), volume[j % 16]));
                }

                // The next generation starts where this one ends; if getSecondsPerQuarter returned
                // 0.5, a step would be 5512.5 samples and a generation 705600.
                samplePosition += bluePrint.getShosetu() * 16 * 11025 * bluePrint.getSecondsPerQuarter();

                // The trace is advanced here, so the next generation's oscillator is taken from
                // the advanced trace.
                for (int k = 0; k < bluePrint.getRhythmGenerationProcessRange(); k++)
                {
                    points.proceed(3);
                }
            }

            return new TrackPart(instrument, tl);
        }

        TrackPart makeBassDrum(BluePrint bluePrint, TracePoints points)
        {
            // The bass drum's tone is a plain cosine: one harmonic with cosine coefficient 1 and
            // no constant, played at frequency 100.
            Oscillator noteOscillator = new Oscillator(2);
            noteOscillator.setAN(1, 1);

            Instrument instrument = null;
            instrument = new RhythmInstrument(noteOscillator, 0.04);

            instrument.setFrequency(100);
            instrument.setMasterVolume(0);

            TimeLine tl = new TimeLine();
            double[] volume = new double[16];
            double[] isNote = new double[16];

            double BEAT = 0.3925f;

            double topVolume = 0;

            double samplePosition = 0;

            for (int i = 0; i < bluePrint.getGenerations(); i++)
            {
                Oscillator osc = points.getSpeedYOscil();

                for (int j = 0; j < 16; j++)
                {
                    volume[j] = Math.Abs(osc.forward(BEAT)) * 0.7;
                    if (volume[j] > topVolume)
                    {
                        topVolume = volume[j];
                    }
                }
                // Same peak normalisation as the snare, including the all-zero case.
                if (topVolume == 0)
                {
                    topVolume = 1;
                }
                for (int j = 0; j < 16; j++)
                {
                    volume[j] /= topVolume;
                    isNote[j] = 0;
                    // A step gets a note only where its normalised level is below 0.1 times the
                    // generation index, so generation 0 has no notes and later ones grow denser:
                    // in generation 3, a level of 0.25 plays and 0.5 does not.
                    if (volume[j] < 0.1 * i)
                    {
                        isNote[j] = 1;
                    }
                    if (volume[j] < 0.7)
                    {
                        volume[j] = 0;
                    }
                }

                for (int j = 0; j < bluePrint.getShosetu() * 16; j++)
                {
                    // NoteOn carries 0 or 1, so every step retriggers the drum, at volume 0 where
                    // isNote is 0.
                    tl.addEvent(new NoteOn((int)(samplePosition + j * 11025 * bluePrint.getSecondsPerQuarter()), isNote[j % 16]));
                }

                samplePosition += bluePrint.getShosetu() * 16 * 11025 * bluePrint.getSecondsPerQuarter();

                for (int k = 0; k < bluePrint.getRhythmGenerationProcessRange(); k++)
                {
                    points.proceed(3);
                }
            }

            return new TrackPart(instrument, tl);
        }

        TrackPart makeHihat(BluePrint bluePrint, TracePoints points)
        {
            Instrument instrument;
            // The hi-hat is a random .wav from the wave\hihat folder, chosen once per track.
            instrument = new RhythmSampler(ResourceLoader.getRandomSample("hihat"));

            TimeLine tl = new TimeLine();
            double[] volume = new double[16];

            double BEAT = 0.3925f;

            double samplePosition = 0;

            for (int i = 0; i < bluePrint.getGenerations(); i++)
            {
                Oscillator osc = points.getAccelOscil();

                for (int j = 0; j < 16; j++)
                {
                    // Magnitude doubled and capped at 1; every step sends a NoteOn, so quiet steps
                    // still restart the sample.
                    volume[j] = Math.Abs(osc.forward(BEAT)) * 2;
                    if (volume[j] > 1)
                    {
                        volume[j] = 1;
                    }
                }

                for (int j = 0; j < bluePrint.getShosetu() * 16; j++)
                {
                    tl.addEvent(new NoteOn((int)(samplePosition + j * 11025 * bluePrint.getSecondsPerQuarter()), volume[j % 16]));
                }

                samplePosition += bluePrint.getShosetu() * 16 * 11025 * bluePrint.getSecondsPerQuarter();

                for (int k = 0; k < bluePrint.getRhythmGenerationProcessRange(); k++)
                {
                    points.proceed(3);
                }
            }

            return new TrackPart(instrument, tl);
        }

        TrackPart makeCrash(BluePrint bluePrint, TracePoints points)
        {
            Instrument instrument;
            instrument = new RhythmSampler(ResourceLoader.getRandomSample("cym"));

            TimeLine tl = new TimeLine();

            double samplePosition = 0;

            for (int i = 0; i < bluePrint.getGenerations(); i++)
            {
                // j advances by 16, so the crash hits on the first step of each of the 8 bars at
                // volume 0.75; this part ignores the trace.
                for (int j = 0; j < bluePrint.getShosetu() * 16; j+=16)
                {
                    tl.addEvent(new NoteOn((int)(samplePosition + j * 11025 * bluePrint.getSecondsPerQuarter()), 0.75));
                }

                samplePosition += bluePrint.getShosetu() * 16 * 11025 * bluePrint.getSecondsPerQuarter();
            }

            return new TrackPart(instrument, tl);
        }


        TrackPart makePerc1(BluePrint bluePrint, TracePoints points)
        {
            Instrument instrument;
            instrument = new RhythmSampler(ResourceLoader.getRandomSample("perc"));

            TimeLine tl = new TimeLine();
            double[] volume = new double[16];

            double BEAT = 0.3925f;

            double samplePosition = 0;

            for (int i = 0; i < bluePrint.getGenerations(); i++)
            {
                Oscillator osc = points.getSpeedXOscil();

                for (int j = 0; j < 16; j++)
                {
                    // Doubled magnitude with no upper cap, so 0.8 gives 1.6; levels under 0.5
                    // become 0, yet those steps still send a NoteOn that restarts the sample at
                    // volume 0.
                    volume[j] = Math.Abs(osc.forward(BEAT)) * 2;
                    if (volume[j] < 0.5)
                    {
                        volume[j] = 0;
                    }
                }

                for (int j = 0; j < bluePrint.getShosetu() * 16; j++)
                {
                    tl.addEvent(new NoteOn((int)(samplePosition + j * 11025 * bluePrint.getSecondsPerQuarter()), volume[j % 16]));
                }

                samplePosition += bluePrint.getShosetu() * 16 * 11025 * bluePrint.getSecondsPerQuarter();

                for (int k = 0; k < bluePrint.getRhythmGenerationProcessRange(); k++)
                {
                    points.proceed(3);
                }
            }

            return new TrackPart(instrument, tl);
        }

    }
}
