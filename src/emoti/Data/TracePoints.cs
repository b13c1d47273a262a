/*
 * Records a pen stroke as an ordered list of timed positions and derives per-segment measures from
 * it. TracePoint holds one sample, and TracePoints keeps up to 512 of them. From consecutive pairs
 * it computes speeds, accelerations and turn angles, then feeds those series to FourierMachine to
 * fill Oscillator coefficients. It also draws the stroke with a fading tail, saves and loads it as
 * tick,x,y lines, and writes a PNG with an HTML statistics page. Index 0 has no predecessor, so
 * every per-index measure returns 0 there, and the series built by analysis start at index 1 or 2.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace emoti.Data{
    /// <summary>
    /// List order is drawing order, and every derived measure compares a point with the one before
    /// it.
    /// </summary>
    public class TracePoints : ICloneable{

        /// <summary>
        /// addPoint drops points past this count without notice, so loading and cloning also stop
        /// at 512.
        /// </summary>
        private const int MAX_POINTS = 512;

        private List<TracePoint> points;

        public TracePoints(){
            points = new List<TracePoint>(MAX_POINTS);
        }

        /// <summary>
        /// Speed and acceleration types give Count-1 values starting at index 1; the Diff types
        /// give Count-2 values, each the change between consecutive accelerations. At least two
        /// points are needed, or three for the Diff types, or the array size goes negative. Angle,
        /// AngleAccel and AngleAccelDiff have no case, so they return null.
        /// </summary>
        public double[] analysis(PointsType analysisType)
        {
            double[] ret = null;
            switch (analysisType)
            {
                case PointsType.Movement:
            		ret = new double[points.Count-1];
                    for (int i = 1; i < points.Count; i++) ret[i-1] = getSpeed(i);
					break;
                case PointsType.MovementAccel:
                    ret = new double[points.Count - 1];
                    // With speeds 0, 5, 3 at indexes 0 to 2 this gives -5 then 2, since
                    // acceleration is the previous speed minus the current one.
                    for (int i = 1; i < points.Count; i++) ret[i - 1] = getAcceleration(i);
                    break;
                case PointsType.MovementAccelDiff:
                    ret = new double[points.Count - 2];
                    // Accelerations -5, 2, 4 at indexes 1 to 3 give 7 and 2.
                    for (int i = 2; i < points.Count; i++) ret[i - 2] = getAcceleration(i) - getAcceleration(i - 1);
                    break;
                case PointsType.XMovement:
                    ret = new double[points.Count - 1];
                    for (int i = 1; i < points.Count; i++) ret[i - 1] = getSpeedX(i);
                    break;
                case PointsType.XMovementAccel:
                    ret = new double[points.Count - 1];
                    for (int i = 1; i < points.Count; i++) ret[i - 1] = getAccelerationX(i);
                    break;
                case PointsType.XMovementAccelDiff:
                    ret = new double[points.Count - 2];
                    for (int i = 2; i < points.Count; i++) ret[i - 2] = getAccelerationX(i) - getAccelerationX(i - 1);
                    break;
                case PointsType.YMovement:
                    ret = new double[points.Count - 1];
                    for (int i = 1; i < points.Count; i++) ret[i - 1] = getSpeedY(i);
                    break;
                case PointsType.YMovementAccel:
                    ret = new double[points.Count - 1];
                    for (int i = 1; i < points.Count; i++) ret[i - 1] = getAccelerationY(i);
                    break;
                case PointsType.YMovementAccelDiff:
                    ret = new double[points.Count - 2];
                    for (int i = 2; i < points.Count; i++) ret[i - 2] = getAccelerationY(i) - getAccelerationY(i - 1);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Each point is nudged along the line from every other point, scaled by level. Points
        /// closer than 4 px to another are removed afterwards, down to the two that a speed needs.
        /// </summary>
        public void proceed(double level)
        {

            //書いた線が近かったらうお〜
            List<TracePoint> delList = new List<TracePoint>();

            //一時移動バッファ
            double[] vx = new double[points.Count];
            double[] vy = new double[points.Count];
			
			
			
			
            // Offsets are gathered for all points before any point moves, so every push is
            // computed from the unmoved positions.
            for (int i = 0; i < points.Count; i++) {
                TracePoint tp = points[i];
                // Includes points already listed for deletion. Equals is the object default here,
                // so only the same instance is skipped, and a separate point at the same position
                // counts as a neighbour at distance 0.
                foreach (TracePoint itp in points)
                {
                    if(!tp.Equals(itp)){
						double dx = tp.toPoint().X - itp.toPoint().X;
						double dy = tp.toPoint().Y - itp.toPoint().Y;
						double d = Math.Sqrt(dx * dx + dy * dy);
						// The if/else below is this if's body, so it runs only for d under 100,
						// while the d < 4 check after it runs for every pair. dx and dy point from
						// the other point to tp, so points are pushed apart.
						if (d < 100)

						if(d > 50){
							double ang = Math.Atan2(dy, dx);
                            vx[i] += Math.Cos(ang) * (1-d*0.01) * level;
                            vy[i] += Math.Sin(ang) * (1-d*0.01) * level;
						}else{
							double ang = Math.Atan2(dy, dx);
                            vx[i] += Math.Cos(ang) * (d*0.01) * level;
                            vy[i] += Math.Sin(ang) * (d*0.01) * level;
						}
						// A point is added once per close neighbour, so it can appear several
						// times, and both points of a close pair are listed.
						if(d < 4){
							delList.Add(tp);
						}
                    }
                }
            }
			//移動と削除
            for (int i = 0; i < points.Count; i++) {
           		// The cast to int truncates toward zero, so 10 + 0.7 stays 10 while 10 - 0.7
           		// becomes 9.
           		points[i].setPosition(
					(int)(points[i].toPoint().X + vx[i]),
           			(int)(points[i].toPoint().Y + vy[i]));
			}
			if(delList!=null && delList.Count >0){
            	foreach(TracePoint t in delList){
               		// Remove takes the first matching instance, so a repeated entry removes
               		// nothing more. Removal stops at two points, and list order decides which
               		// points survive.
               		if(points.Count > 2) points.Remove(t);
            	}
			}
        }

		public void addPoint(TracePoint point){
			if(points.Count < MAX_POINTS){
				points.Add(point);
			}
		}
		public TracePoint getPoint(int index){
			return points[index];
		}
		public int getLength(){
			return points.Count;
		}

		/// <summary>
		/// Sums the straight-line length of each segment; fewer than two points give 0.
		/// </summary>
		public double getMoveDistance(){
			double dist = 0;
            for (int i = 1; i < points.Count; i++) dist += getSpeed(i);
			return dist;
		}

		/// <summary>
		/// Slowing down is positive: speeds 5 then 3 give 2. At index 1 the result is the negated
		/// first segment length, because getSpeed(0) is 0.
		/// </summary>
		public double getAcceleration(int index){
			if(index==0)return 0;
			double speed = getSpeed(index);
			double oldSpeed = getSpeed(index-1);
			return oldSpeed-speed;
		}

		/// <summary>
		/// Euclidean length of the segment from index-1 to index.
		/// </summary>
		public double getSpeed(int index){
			if(index==0)return 0;
			int dx = Math.Abs(getPoint(index).toPoint().X - getPoint(index - 1).toPoint().X);
			int dy = Math.Abs(getPoint(index).toPoint().Y - getPoint(index - 1).toPoint().Y);
			return Math.Sqrt(dx * dx + dy * dy);

		}
        /// <summary>
        /// The step is taken as an absolute value, so direction is lost: a move of -4 in X gives 4.
        /// </summary>
        public int getSpeedX(int index)
        {
            if (index == 0) return 0;
            int dx = Math.Abs(getPoint(index).toPoint().X - getPoint(index - 1).toPoint().X);
            return dx;

        }
        public int getSpeedY(int index)
        {
            if (index == 0) return 0;
            int dy = Math.Abs(getPoint(index).toPoint().Y - getPoint(index - 1).toPoint().Y);
            return dy;

        }

		/// <summary>
		/// Turn between the headings of segments index-1 and index, wrapped into (-180, 180]:
		/// headings 170 and -170 give -340, which wraps to 20. Index 1 also gives 0 because the
		/// first segment has nothing to turn from.
		/// </summary>
		public double getSpeedAngle(int index){
			if(index<=1)return 0;
			double ang = getAngle(index) - getAngle(index-1);
			if(ang > 180)ang -= 360;
			if(ang <= -180)ang += 360;
			return ang;
		}

        /// <summary>
        /// Uses the same sign rule as getAcceleration, but on absolute axis steps, so the X and Y
        /// series measure change in step size, not in signed velocity.
        /// </summary>
        public int getAccelerationX(int index)
        {
            if (index == 0) return 0;
            int speed = getSpeedX(index);
            int oldSpeed = getSpeedX(index - 1);
            return oldSpeed - speed;
        }
        public int getAccelerationY(int index)
        {
            if (index == 0) return 0;
            int speed = getSpeedY(index);
            int oldSpeed = getSpeedY(index - 1);
            return oldSpeed - speed;
        }

		/// <summary>
		/// Change of turn between consecutive segments: the previous turn minus the current one.
		/// </summary>
		public double getAccelerationAngle(int index){
			if(index==0)return 0;
			double ang = getSpeedAngle(index);
			double oldAng = getSpeedAngle(index-1);
			return oldAng-ang;
		}
		
		/// <summary>
		/// Heading in degrees from Atan2(dy, dx) of the segment ending at index. On screen y grows
		/// downward, so a straight-down step gives about +90.
		/// </summary>
		public double getAngle(int index){
			if(index==0)return 0;
			int dx = getPoint(index).toPoint().X - getPoint(index-1).toPoint().X;
			int dy = getPoint(index).toPoint().Y - getPoint(index-1).toPoint().Y;
			return Math.Atan2(dy, dx)*180/3.14;
		}
		
		
		/// <summary>
		/// Only the newest 100 segments are drawn. alpha is the distance from the end: the last
		/// segment (alpha 2) gets opacity 196 and width 6, and the oldest shown (alpha 100) gets
		/// opacity 0 and width 1, so the tail fades and thins.
		/// </summary>
		public void draw(Graphics g){
			if(points.Count>1){
				int s = 0;
				if(points.Count>100){
					s = points.Count-100;
				}
				for(int i=s;i<points.Count-1;i++){
					int alpha = points.Count-i;
					Pen p = new Pen(Color.FromArgb(200-alpha*2,0,0,255),6-(int)(alpha*0.05));
					p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
					p.EndCap = System.Drawing.Drawing2D.LineCap.Round;
					g.DrawLine(p,points[i].toPoint(),points[i+1].toPoint());
					p.Dispose();

				}
			}
		}
		
		/// <summary>
		/// Concatenates each point's tick,x,y line, the same text saveToFile writes. An empty
		/// stroke gives the text "null".
		/// </summary>
		public override String ToString(){
			if(points.Count>0){
				StringBuilder sb = new StringBuilder();
				for(int i=0;i<points.Count;i++){
					String str = points[i].ToString();
					sb.Append(str);
				}
				return sb.ToString();
			}
			return "null";
		}

		/// <summary>
		/// An empty stroke writes nothing and creates no file.
		/// </summary>
		public void saveToFile(String path){
			if(points.Count>0){
				StringBuilder sb = new StringBuilder();
				for(int i=0;i<points.Count;i++){
					String str = points[i].ToString();
					sb.Append(str);
				}
				//テキストライターでファイル書き出し
				StreamWriter writer = new StreamWriter(path);
				writer.Write(sb.ToString());
				writer.Close();
			}
		}

		/// <summary>
		/// Each non-empty line goes to the TracePoint string constructor in file order. A malformed
		/// line throws from parsing or from indexing the fields, and the finally block still closes
		/// the reader.
		/// </summary>
		public static TracePoints loadFromFile(String path){
			TracePoints ret = new TracePoints();
			
			StreamReader reader = new StreamReader(path);
			try{
				while(reader.Peek()>-1){
					String str = reader.ReadLine();
					if(str.Length>0){
						TracePoint p = new TracePoint(str);
						ret.addPoint(p);
					}
				}
			}finally{
				reader.Close();
			}
			return ret;
		}

        //ここからデータ分析部分
        public void writeToHtml(String filePath)
        {

            //背景
            String imgPath = filePath.Substring(0,filePath.LastIndexOf('.'))+"_img";

            // The image name is the page path up to its last dot plus _img0.png, so the path needs
            // a dot. The picture is drawn at half size, 400x300.
            String orig = saveOriginalImage(imgPath+"0.png",0.5);

            StreamWriter sw = new StreamWriter(filePath);
            sw.WriteLine("<html><head>" +
                "<title>TracePoints Analysis</title></head>"
                );
            sw.WriteLine("<body><h1>TracePoints Analysis</h1>");

            // The img src is the image path exactly as built above.
            sw.WriteLine("<h2>Original</h2><img src=\"" + orig + "\"><br />");
            sw.WriteLine("<h2>Statics</h2>");
            sw.WriteLine("<table border=\"1\">");
            // Total length is the largest tick, not the last tick minus the first.
            sw.WriteLine("<tr><td>Total Length(Tick)</td><td>"+getTimeLength()+"</td></tr>");
            sw.WriteLine("<tr><td>Move Distance(px)</td><td>"+getMoveDistance()+"</td></tr>");
            sw.WriteLine("<tr><td>Max Speed(px)</td><td>" + getMaxSpeed() + "</td></tr>");
            sw.WriteLine("<tr><td>Avr Speed(px)</td><td>" + getAvrSpeed() + "</td></tr>");
            

            sw.WriteLine("</table>");
            sw.WriteLine("</body></html>");

            sw.Close();
        }

        /// <summary>
        /// Draws the stroke in black on an 800x600 canvas scaled by zoom, and lines outside the
        /// canvas are clipped. Returns the path it saved to.
        /// </summary>
        public String saveOriginalImage(String filePath, double zoom)
        {
            int rx = (int)(800 * zoom);
            int ry = (int)(600 * zoom);

            Bitmap bmp = new Bitmap(rx, ry);
			Graphics g = Graphics.FromImage(bmp);
			for(int i=1;i<points.Count;i++){
				g.DrawLine(Pens.Black,(int)(points[i-1].toPoint().X*zoom),(int)(points[i-1].toPoint().Y*zoom),(int)(points[i].toPoint().X*zoom),(int)(points[i].toPoint().Y*zoom));
			}

            bmp.Save(filePath);
            g.Dispose();bmp.Dispose();
            return filePath;
        }

        /// <summary>
        /// Starts from 0, so a stroke whose ticks are all negative gives 0.
        /// </summary>
        public int getTimeLength(){
            if (points.Count == 0) return 0;
            int t = 0;
            foreach(TracePoint p in points){
                if (p.getTick() > t) t = p.getTick();
            }
            return t;
        }

        /// <summary>
        /// Index 0 is included, but its speed is 0, so the result is the longest segment.
        /// </summary>
        public double getMaxSpeed()
        {
            if (points.Count == 0) return 0;
            double t = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (getSpeed(i) > t) t = getSpeed(i);
            }
            return t;
        }
        public double getAvrSpeed()
        {
            // The distance is spread over the segments between the points. With one point it gives
            // NaN.
            return getMoveDistance() / (getLength() - 1);
        }

        /// <summary>
        /// Keeps the constant term and the low harmonics of the series. The term count is half the
        /// point count, not half of srcWave's length: with 10 points, count is 5, index 0 holds a0,
        /// and indexes 1 to 4 get their a and b coefficients.
        /// </summary>
        private test.Data.Oscillator srcWaveToOscil(double[] srcWave)
        {
            test.Fourier.FourierMachine fm = new test.Fourier.FourierMachine(srcWave);
            //h(t) = a0 + a1cos(2πt/T + θa1)+a2cos(4πt/T + θa2)+...+ an cos(2nπt/T+ θan)+bn sin(2nπt/T)
            double a0 = fm.getA0();
			//高周波成分は無視
			int count = (int)(getLength()*0.5);
            test.Data.Oscillator tarOsc = new test.Data.Oscillator(count);
            tarOsc.setAN(0, a0);
            for (int i = 1; i < count; i++)
            {
                tarOsc.setAN(i, fm.getAN(i));
                tarOsc.setBN(i, fm.getBN(i));
            }
            return tarOsc;
        }
        /// <summary>
        /// Transforms the raw analysis series without scaling.
        /// </summary>
        public test.Data.Oscillator makeOscillator(PointsType src)
        {

            double[] srcWave = analysis(src);
            return srcWaveToOscil(srcWave);
        }

        /// <summary>
        /// Rescales the series so its largest magnitude equals maxA: values 2 and -4 with maxA 1
        /// become 0.5 and -1. An all-zero series stays zero because max is set to 1.
        /// </summary>
        public test.Data.Oscillator makeOscillator(PointsType src,double maxA)
        {

            double[] srcWave = analysis(src);
            double max = 0;
            foreach (double d in srcWave)
            {
                if (Math.Abs(d) > max) max = Math.Abs(d);
            }
            if(max==0){
                max = 1;
            }
            for (int i = 0; i < srcWave.Length; i++)
            {
                srcWave[i] /= max;
                srcWave[i] *= maxA;
            }


            return srcWaveToOscil(srcWave);
        }

        public test.Data.Oscillator getAngleSpeedOscil()
        {

            // One value per point, including indexes 0 and 1, which are 0. Dividing the wrapped
            // turn by 180 puts each value in (-1, 1].
            double[] shifted = new double[getLength()];

            for (int i = 0; i < getLength(); i++)
            {
                shifted[i] = getSpeedAngle(i) / 180;
            }
            return srcWaveToOscil(shifted);
        }
        public test.Data.Oscillator getSpeedYOscil()
        {

            // Steps are absolute, so after division by the largest one every value lies in [0, 1].
            // The series starts at index 1 and has Count-1 values.
            double[] shifted = new double[getLength() - 1];

            double max = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (Math.Abs(getSpeedY(i)) > max) max = Math.Abs(getSpeedY(i));
            }
            if(max==0){
                max = 1;
            }

            for (int i = 1; i < getLength(); i++)
            {
                shifted[i - 1] = getSpeedY(i)/max;
            }
            return srcWaveToOscil(shifted);
        }
        public test.Data.Oscillator getSpeedXOscil()
        {

            // Same scaling as getSpeedYOscil, on the X axis.
            double[] shifted = new double[getLength() - 1];

            double max = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (Math.Abs(getSpeedX(i)) > max) max = Math.Abs(getSpeedX(i));
            }
            // A stroke that never moves in X gives all zeros.
            if(max==0){
                max = 1;
            }

            for (int i = 1; i < getLength(); i++)
            {
                shifted[i - 1] = getSpeedX(i)/max;
            }
            return srcWaveToOscil(shifted);
        }
		/// <summary>
		/// Runs the srcWaveToOscil pipeline inline on accelerations from index 1. Dividing by the
		/// largest magnitude puts them in [-1, 1].
		/// </summary>
		public test.Data.Oscillator getAccelOscil(){
			double[] shifted = new double[points.Count - 1];

            double max = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (Math.Abs(getAcceleration(i)) > max) max = Math.Abs(getAcceleration(i));
            }

            for (int i = 0; i < getLength() - 1; i++)
            {
                shifted[i] = getAcceleration(i + 1)/max;
            }

			test.Fourier.FourierMachine fm = new test.Fourier.FourierMachine(shifted);
            //h(t) = a0 + a1cos(2πt/T + θa1)+a2cos(4πt/T + θa2)+...+ an cos(2nπt/T+ θan)+bn sin(2nπt/T)
            double a0 = fm.getA0();
			int count = (int)(getLength()*0.5);
            test.Data.Oscillator tarOsc = new test.Data.Oscillator(count);
            tarOsc.setAN(0, a0);
            for (int i = 1; i < count; i++)
            {
                tarOsc.setAN(i, fm.getAN(i));
                tarOsc.setBN(i, fm.getBN(i));
            }
            return tarOsc;
		}

		/// <summary>
		/// Deep copy: each point is cloned, so moving points in the copy, as proceed does, leaves
		/// this stroke unchanged.
		/// </summary>
		public object Clone(){
			TracePoints t = new TracePoints();
			foreach(TracePoint tp in points){
				t.addPoint((TracePoint)tp.Clone());
			}
			return t;
		}
    }

	/// <summary>
	/// One sample: an integer screen position and the tick it was recorded at.
	/// </summary>
	public class TracePoint : ICloneable{
		private int x;
		private int y;
		private int tick;

		public TracePoint(int x, int y, int tick)
		{
			this.x = x;
			this.y = y;
			this.tick = tick;
		}

		public int getTick(){
			return tick;
		}

		public Point toPoint(){
			return new Point(x,y);
		}
		
		/// <summary>
		/// ToString and the string constructor use the same field order, tick then x then y, so a
		/// point round-trips through text.
		/// </summary>
		public override String ToString(){
			return tick+","+x+","+y+"\n";
		}

		/// <summary>
		/// Expects at least three comma-separated integers. Int32.Parse accepts trailing white
		/// space, so a trailing newline is tolerated.
		/// </summary>
		public TracePoint(String buffer){
			String[] bufs = buffer.Split(',');
			tick = Int32.Parse(bufs[0]);
			x = Int32.Parse(bufs[1]);
			y = Int32.Parse(bufs[2]);
			
		}

		/// <summary>
		/// Only the position changes; the tick is kept.
		/// </summary>
		public void setPosition(int newX,int newY){
			x = newX;
			y = newY;
		}

		public object Clone (){
			TracePoint p = new TracePoint(x,y,tick);
			return p;
		}
	}
}
