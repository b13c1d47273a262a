using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using emoti;
using emoti.Data;

[assembly: Xunit.v3.Parallelization(Mode = Xunit.Sdk.ParallelMode.None)]

/// <summary>
/// Joins Emoti and its window as Program.Main does, and acts on them as the user does.
/// </summary>
class App
{
    public readonly Emoti emoti = new Emoti();
    public readonly frmMain form = new frmMain();
    int frame;

    public App()
    {
        emoti.InitializeApplication(form);
        form.Show();
    }

    public AbstractScene Scene
    {
        get { return (AbstractScene)typeof(Emoti).GetField("scene", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(emoti); }
    }

    public ProgressBar ProgressBar
    {
        get { return (ProgressBar)form.Controls[0]; }
    }

    /// <summary>
    /// A click, then the step in which the scene it chose takes over.
    /// </summary>
    public void Click(int x, int y)
    {
        emoti.onMouseDown(form, At(x, y));
        emoti.onMouseUp(form, At(x, y));
        emoti.MainLoop();
    }

    /// <summary>
    /// Holds the button down along the path, one drawn frame a point.
    /// </summary>
    public void Drag(Point[] path)
    {
        emoti.onMouseDown(form, At(path[0].X, path[0].Y));
        foreach (Point p in path)
        {
            emoti.onMouseMove(form, At(p.X, p.Y));
            Scene.setFrameIndex(++frame);
            emoti.draw();
        }
    }

    /// <summary>
    /// Releases the button, then the step in which the scene it chose takes over.
    /// </summary>
    public void Release()
    {
        emoti.onMouseUp(form, At(emoti.cursorX, emoti.cursorY));
        emoti.MainLoop();
    }

    public Bitmap Screen()
    {
        Bitmap shot = new Bitmap(800, 600);
        Scene.draw(Graphics.FromImage(shot));
        return shot;
    }

    /// <summary>
    /// A zigzag that moves in x and y, faster for a larger step.
    /// </summary>
    public static Point[] Zigzag(int step)
    {
        Point[] path = new Point[16];
        for (int i = 0; i < path.Length; i++)
        {
            path[i] = new Point(100 + i * step, 300 + (i % 3) * step);
        }
        return path;
    }

    public static TracePoints Points(Point[] path)
    {
        TracePoints points = new TracePoints();
        for (int i = 0; i < path.Length; i++)
        {
            points.addPoint(new TracePoint(path[i].X, path[i].Y, i));
        }
        return points;
    }

    static MouseEventArgs At(int x, int y)
    {
        return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
    }
}
