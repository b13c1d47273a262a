using System;
using System.IO;

using emoti;
using emoti.Data;
using test.Data;
using test.Gen;
using test.Sound;
using Xunit;

public class ComposeTests
{
    static readonly string savePath = Path.Combine(Path.GetTempPath(), "emoti-test.wav");

    [Fact]
    public void ComposeMakesTheTrackFromTheStroke()
    {
        App app = new App();
        TracePoints points = App.Points(App.Zigzag(20));
        new DesignSongScene(points, app.emoti);
        SongCharacter sc = app.emoti.getSongCharacter();

        WaveFile wave = new RhythmGen().generate(sc, points, savePath, app.ProgressBar, app.emoti);

        BluePrint bp = new BluePrint();
        bp.setTempo(sc.tempo);
        bp.setGenerations(sc.generations);
        bp.setShosetu(8);
        byte[] data = wave.WriteToMemory();
        Assert.Equal(44 + 2 * bp.getDataLength(), data.Length);
        short first = BitConverter.ToInt16(data, 44);
        bool sounds = false;
        for (int i = 46; i < data.Length; i += 2)
        {
            sounds |= BitConverter.ToInt16(data, i) != first;
        }
        Assert.True(sounds);
        Assert.Equal(100, app.emoti.percentage);
        Assert.Equal(100, app.ProgressBar.Value);
    }

    [Fact]
    public void CancelStopsComposingAndComposingAgainWorks()
    {
        App app = new App();
        app.Click(400, 300);
        app.Drag(App.Zigzag(20));
        app.Release();
        app.Click(400, 150);
        TracePoints points = App.Points(App.Zigzag(20));
        RhythmGen rgen = new RhythmGen();

        app.ProgressBar.Visible = true;
        app.emoti.Cancel();
        Assert.Null(rgen.generate(app.emoti.getSongCharacter(), points, savePath, app.ProgressBar, app.emoti));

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

        Assert.InRange(drum.forward(), 0.04, 0.06);
        double peak = 0;
        for (int i = 0; i < 1000; i++)
        {
            peak = Math.Max(peak, drum.forward());
        }
        Assert.InRange(peak, 0.99, 1.0);

        drum.setMasterVolume(0);
        for (int i = 0; i < 1000; i++)
        {
            drum.forward();
        }
        Assert.InRange(drum.forward(), -0.01, 0.01);
    }
}
