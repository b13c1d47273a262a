/*
 * Drives the scenes through App as a user would and checks which scene each action leads to. The
 * tests cover the opening screen and its two buttons, a stroke's trail and its move to design, a
 * click with no motion that leads to the message and back to drawing, and a faster stroke giving a
 * higher tempo before composing.
 */
using System.Drawing;

using emoti;
using Xunit;

public class SceneTests
{
    static readonly Point startButton = new Point(400, 300);
    static readonly Point exitButton = new Point(750, 550);
    /// <summary>
    /// Lies inside the compose button, which DesignSongScene places at (250, 100) with size 300 ×
    /// 100.
    /// </summary>
    static readonly Point composeButton = new Point(400, 150);

    [Fact]
    public void OpensOnTheOpeningScreenWithItsButtons()
    {
        App app = new App();

        Assert.IsType<OpeningScene>(app.Scene);
        Bitmap screen = app.Screen();
        // This pixel is taken as the background; each button must differ from it and from the
        // other button, so both images are drawn.
        Color background = screen.GetPixel(100, 100);
        Assert.NotEqual(background, screen.GetPixel(startButton.X, startButton.Y));
        Assert.NotEqual(background, screen.GetPixel(exitButton.X, exitButton.Y));
        Assert.NotEqual(screen.GetPixel(startButton.X, startButton.Y), screen.GetPixel(exitButton.X, exitButton.Y));
    }

    [Fact]
    public void StartGoesToDrawing()
    {
        App app = new App();

        app.Click(startButton.X, startButton.Y);

        Assert.IsType<DrawingScene>(app.Scene);
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        App app = new App();

        app.Click(exitButton.X, exitButton.Y);

        // Created going false is what ends the loop in Program.Main.
        Assert.False(app.form.Created);
    }

    [Fact]
    public void StrokeShowsItsTrailAndGoesToDesign()
    {
        App app = new App();
        app.Click(startButton.X, startButton.Y);
        Point[] path = App.Zigzag(20);

        app.Drag(path);
        Bitmap screen = app.Screen();
        // The trail must change the pixel at a point on the path compared with a pixel far from
        // the path.
        Assert.NotEqual(screen.GetPixel(700, 100), screen.GetPixel(path[8].X, path[8].Y));

        app.Release();
        Assert.IsType<DesignSongScene>(app.Scene);
        Assert.True(app.emoti.getSongCharacter().tempo > 0);
        Assert.True(app.emoti.getSongCharacter().generations >= 1);
    }

    [Fact]
    public void ClickWithoutDragShowsMessageThatLeadsBackToDrawing()
    {
        App app = new App();
        app.Click(startButton.X, startButton.Y);

        // Two frames at the same point make a stroke that never moved, which DrawingScene answers
        // with the message scene.
        app.Drag(new[] { new Point(300, 300), new Point(300, 300) });
        app.Release();
        Assert.IsType<GeneralMessageScene>(app.Scene);

        // Aims at the StartButton that DrawingScene placed at (250, 400) on the message scene.
        app.Click(400, 450);
        Assert.IsType<DrawingScene>(app.Scene);
    }

    [Fact]
    public void DesignTakesTheSongFromTheStrokeAndGoesToComposing()
    {
        App app = new App();
        app.Click(startButton.X, startButton.Y);
        app.Drag(App.Zigzag(10));
        app.Release();
        int slowTempo = app.emoti.getSongCharacter().tempo;

        // A step of 30 moves three times as far per frame as a step of 10, so the average speed,
        // and with it tempo = 60 + 4 × speed, is higher.
        new DesignSongScene(App.Points(App.Zigzag(30)), app.emoti);
        Assert.True(app.emoti.getSongCharacter().tempo > slowTempo);

        app.Click(composeButton.X, composeButton.Y);
        Assert.IsType<RhythmGenScene>(app.Scene);
    }
}
