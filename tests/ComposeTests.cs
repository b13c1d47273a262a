/*
 * Checks composing from end to end. A stroke's song character feeds RhythmGen, and the wave it
 * returns is measured against a BluePrint set to the same tempo and generations with
 * setShosetu(8). Other tests check WaveFile's byte layout for stereo, 8-bit and mono data, its
 * loading past an extra chunk, cancelling and resuming a generation, and RhythmInstrument's volume
 * ramp.
 */
using System;
using System.Drawing;
using System.IO;

using emoti;
using emoti.Data;
using test.Data;
using test.Gen;
using test.Sound;
using Xunit;

public class ComposeTests
{
    /// <summary>
    /// Every test writes to this one temporary file; App.cs turns off test parallelization, so runs
    /// do not collide on it.
    /// </summary>
    static readonly string savePath = Path.Combine(Path.GetTempPath(), "emoti-test.wav");

    [Fact]
    public void ComposeMakesTheTrackFromTheStroke()
    {
        App app = new App();
        TracePoints points = App.Points(App.Zigzag(20));
        // The scene is built only for its side effect of storing the song character on Emoti,
        // which the next line reads back.
        new DesignSongScene(points, app.emoti);
        SongCharacter sc = app.emoti.getSongCharacter();

        WaveFile wave = new RhythmGen().generate(sc, points, savePath, app.ProgressBar, app.emoti);

        BluePrint bp = new BluePrint();
        bp.setTempo(sc.tempo);
        bp.setGenerations(sc.generations);
        bp.setShosetu(8);
        byte[] data = wave.WriteToMemory();
        // The test expects a 44-byte header followed by two bytes for each mono 16-bit sample, one
        // sample for each position in the blueprint's length.
        Assert.Equal(44 + 2 * bp.getDataLength(), data.Length);
        short first = BitConverter.ToInt16(data, 44);
        bool sounds = false;
        // A single sample that differs from the first one proves the wave is not constant.
        for (int i = 46; i < data.Length; i += 2)
        {
            sounds |= BitConverter.ToInt16(data, i) != first;
        }
        Assert.True(sounds);
        Assert.Equal(100, app.emoti.percentage);
        Assert.Equal(100, app.ProgressBar.Value);
    }

    [Fact]
    public void StraightAndSlowStrokesComposeATrackThatSounds()
    {
        App app = new App();
        // Each stroke lacks one kind of motion: no change in x, no change in y, or a slow path of
        // 150 points moving 2 px in x and 1 px in y per frame.
        Point[] vertical = new Point[16], horizontal = new Point[16], slow = new Point[150];
        for (int i = 0; i < slow.Length; i++)
        {
            if (i < 16)
            {
                vertical[i] = new Point(300, 100 + i * 20);
                horizontal[i] = new Point(100 + i * 20, 300);
            }
            slow[i] = new Point(100 + i * 2, 300 + i);
        }

        foreach (Point[] path in new[] { vertical, horizontal, slow })
        {
            TracePoints points = App.Points(path);
            new DesignSongScene(points, app.emoti);
            byte[] data = new RhythmGen().generate(app.emoti.getSongCharacter(), points, savePath, app.ProgressBar, app.emoti).WriteToMemory();
            int silent = 0;
            for (int i = 44; i < data.Length; i += 2)
            {
                silent += BitConverter.ToInt16(data, i) == 0 ? 1 : 0;
            }
            // (data.Length - 44) / 2 is the sample count, so this bound allows exactly zero in
            // fewer than half of the samples.
            Assert.True(silent < (data.Length - 44) / 4);
        }
    }

    [Fact]
    public void WaveFileWritesStereoAndSilenceAndReadsSamplesPastOtherChunks()
    {
        // Two channels and two sample frames, with each writeWave call filling both channels.
        WaveFile stereo = new WaveFile(2, 44100, 16, 2);
        stereo.writeWave(0.5);
        stereo.writeWave(-1);
        byte[] data = stereo.WriteToMemory();
        // Byte 22 of a WAV header holds the channel count.
        Assert.Equal(2, BitConverter.ToInt16(data, 22));
        // 0.5 becomes 16383 and -1 becomes -32767, which is a scale of 32767 with the fraction
        // dropped (0.5 × 32767 = 16383.5).
        Assert.Equal(new short[] { 16383, 16383, -32767, -32767 }, new short[] { BitConverter.ToInt16(data, 44), BitConverter.ToInt16(data, 46), BitConverter.ToInt16(data, 48), BitConverter.ToInt16(data, 50) });

        WaveFile silence = new WaveFile(1, 44100, 8, 2);
        silence.writeWave(0);
        silence.writeWave(0);
        data = silence.WriteToMemory();
        // Eight-bit WAV samples are unsigned, so silence is stored as 128.
        Assert.Equal(new byte[] { 128, 128 }, new byte[] { data[44], data[45] });

        WaveFile mono = new WaveFile(1, 44100, 16, 2);
        mono.writeWave(1);
        mono.writeWave(-0.5);
        data = mono.WriteToMemory();
        // The first 36 bytes are the RIFF header and the fmt chunk. A 4-byte LIST chunk holding
        // INFO is spliced in after them, so the data chunk no longer starts at offset 44 and the
        // loader has to step past it.
        MemoryStream file = new MemoryStream();
        file.Write(data, 0, 36);
        file.Write(new byte[] { (byte)'L', (byte)'I', (byte)'S', (byte)'T', 4, 0, 0, 0, (byte)'I', (byte)'N', (byte)'F', (byte)'O' }, 0, 12);
        file.Write(data, 36, data.Length - 36);
        File.WriteAllBytes(savePath, file.ToArray());
        // Loading divides by 32768, so 32767 reads back just under 1, and -16383 (from -0.5 ×
        // 32767 with the fraction dropped) reads back as -16383/32768.
        Assert.Equal(new[] { 32767 / 32768.0, -16383 / 32768.0 }, WaveFile.LoadFromFile(savePath));
    }

    [Fact]
    public void CancelStopsComposingAndComposingAgainWorks()
    {
        App app = new App();
        // Follows the user's path: start, a drawn zigzag, release into the design scene, then the
        // compose button.
        app.Click(400, 300);
        app.Drag(App.Zigzag(20));
        app.Release();
        app.Click(400, 150);
        TracePoints points = App.Points(App.Zigzag(20));
        RhythmGen rgen = new RhythmGen();

        app.ProgressBar.Visible = true;
        // With the cancel set before generation begins, generate must return null.
        app.emoti.Cancel();
        Assert.Null(rgen.generate(app.emoti.getSongCharacter(), points, savePath, app.ProgressBar, app.emoti));

        // After two loop steps the test expects the design scene back with the bar hidden, and a
        // second generate must succeed, so the cancel does not carry over.
        app.emoti.MainLoop();
        app.emoti.MainLoop();
        Assert.IsType<DesignSongScene>(app.Scene);
        Assert.False(app.ProgressBar.Visible);
        Assert.NotNull(rgen.generate(app.emoti.getSongCharacter(), points, savePath, app.ProgressBar, app.emoti));
    }

    [Fact]
    public void RhythmInstrumentSoundsWithoutANoteAndRampsItsVolume()
    {
        Oscillator sine = new Oscillator(2);
        sine.setAN(1, 1);
        RhythmInstrument drum = new RhythmInstrument(sine, 0.05);
        drum.setFrequency(100);
        drum.setMasterVolume(1);

        // The first call already moves the volume from 0 to 0.05 before the sample is scaled, so
        // the instrument sounds without noteOn.
        Assert.InRange(drum.forward(), 0.04, 0.06);
        double peak = 0;
        for (int i = 0; i < 1000; i++)
        {
            peak = Math.Max(peak, drum.forward());
        }
        // After 1000 samples the volume is within 0.95^1000 of 1, and at 100 Hz those 22.7 ms hold
        // more than two cycles, so some sample comes near the peak.
        Assert.InRange(peak, 0.99, 1.0);

        drum.setMasterVolume(0);
        for (int i = 0; i < 1000; i++)
        {
            drum.forward();
        }
        // Volume ramps down the same way: after 1000 samples toward 0 it is about 0.95^1000, so
        // the output is close to silent.
        Assert.InRange(drum.forward(), -0.01, 0.01);
    }
}
