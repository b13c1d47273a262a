/*
 * Draws the trace held in TracePoints as a polyline that can switch between views: a circle, a
 * shrunk copy of the drawing, or a time series of one measured quantity. changeScopeType fills the
 * target points for a view, and every draw moves the displayed points a quarter of the way toward
 * those targets, so a switch of view animates. The point count is fixed at construction from
 * src.getLength().
 */
using System;
using System.Drawing;

using emoti.Data;


namespace emoti.Gui
{
    class WaveScope
    {
        const int viewWidth = 400;
        const int offSetX = 200;
        const int offSetY = 400;

        /// <summary>
        /// Horizontal gap between samples so the series spans exactly viewWidth: 101 points give 4
        /// px each, running from x 200 to 600.
        /// </summary>
        double eachX;
        Point[] points;
        /// <summary>
        /// Displayed positions, which trail points and are the only ones drawn.
        /// </summary>
        Point[] viewPoints;
        TracePoints src;

        public WaveScope(TracePoints src)
        {
            this.src = src;
            points = new Point[src.getLength()];
            viewPoints = new Point[src.getLength()];
            eachX = (double)viewWidth / (src.getLength()-1);

            for (int i = 0; i < src.getLength(); i++)
            {
                points[i] = new Point(0,0);
                viewPoints[i] = new Point(400+(int)(Math.Cos(i/src.getLength()*0.5)*100),400+(int)(Math.Sin(i/src.getLength()*0.5)*100));
            }
            changeScopeType(0);
        }

        public void changeScopeType(int type)
        {
            for (int i = 0; i < src.getLength(); i++)
            {
                // An unknown type leaves the previous targets in place.
                switch (type)
                {
                    case 0:
                        // Type 0 spreads the points round a circle of radius 100 centred on (400,
                        // 400); 3.14 stands close to π.
                        points[i].X = 400 + (int)(Math.Cos((double)i / src.getLength() * 2 * 3.14 ) * 100);
                        points[i].Y = 400 + (int)(Math.Sin((double)i / src.getLength() * 2 * 3.14)  * 100);
                        break;
                    case 1:
                    case 11:
                        // Types 1 and 11 halve the trace's offset from (400, 300) and re-centre it
                        // on (400, 400): a trace point at (600, 500) lands at (500, 500).
                        points[i].X = 400 + (int)((src.getPoint(i).toPoint().X - 400) * 0.5);
                        points[i].Y = 400 + (int)((src.getPoint(i).toPoint().Y - 300) * 0.5);
                        break;
                    case 2:
                        // Types 2 to 10 plot one series each: x runs along the sample index and y
                        // rises above the baseline at offSetY by the value, so a value of 50 is
                        // drawn at y 350.
                        points[i].X = (int)(offSetX + eachX * i);
                        points[i].Y = offSetY - (int)src.getSpeed(i);
                        break;
                    case 3:
                        points[i].X = (int)(offSetX + eachX * i);
                        points[i].Y = offSetY - (int)src.getAcceleration(i);
                        break;
                    case 4:
                        points[i].X = (int)(offSetX + eachX * i);
                        points[i].Y = offSetY - src.getSpeedY(i);
                        break;
                    case 5:
                        points[i].X = (int)(offSetX + eachX * i);
                        points[i].Y = offSetY - src.getAccelerationY(i);
                        break;
                    case 6:
                        points[i].X = (int)(offSetX + eachX * i);
                        points[i].Y = offSetY - src.getSpeedX(i);
                        break;
                    case 7:
                        points[i].X = (int)(offSetX + eachX * i);
                        points[i].Y = offSetY - src.getAccelerationX(i);
                        break;
                    case 8:
                        points[i].X = (int)(offSetX + eachX * i);
                        points[i].Y = offSetY - (int)src.getAngle(i);
                        break;
                    case 9:
                        points[i].X = (int)(offSetX + eachX * i);
                        points[i].Y = offSetY - (int)src.getSpeedAngle(i);
                        break;
                    case 10:
                        points[i].X = (int)(offSetX + eachX * i);
                        points[i].Y = offSetY - (int)src.getAccelerationAngle(i);
                        break;
                }
                
            }
        }

        public void draw(Graphics g)
        {
            // Baseline at offSetY, the zero level for the series plots.
            Pen basePen = new Pen(Color.FromArgb(128, 0, 0, 255));
            g.DrawLine(basePen, offSetX, offSetY, offSetX + viewWidth, offSetY);
            basePen.Dispose();

            Pen p = new Pen(Color.FromArgb(128, 0, 0, 255), 3);
            p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            p.EndCap = System.Drawing.Drawing2D.LineCap.Round;

            for (int i = 0; i < src.getLength(); i++)
            {
                // The gap shrinks by a quarter each frame, truncated, so a 100 px gap moves 25,
                // then 18, and motion stops once the gap is under 4 px.
                viewPoints[i].X += (int)((points[i].X - viewPoints[i].X) * 0.25);
                viewPoints[i].Y += (int)((points[i].Y - viewPoints[i].Y) * 0.25);
            }

            // Consecutive points are joined, but the last is not linked back to the first, so the
            // circle view is left open by one segment.
            for (int i = 0; i < src.getLength() - 1; i++)
            {
                g.DrawLine(p, viewPoints[i], viewPoints[(i + 1) % src.getLength()]);
            }
            p.Dispose();
        }
    }
}
