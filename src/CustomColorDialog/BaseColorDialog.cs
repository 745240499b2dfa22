/*
 * A UserControl colour picker made of a hue ring, an 86-pixel shading square and a preview swatch,
 * all drawn into one off-screen BufferedGraphics that the Paint handler copies to the screen. A
 * mouse press on the ring starts timer1 and a press on the square starts timer2. Each tick polls
 * the cursor, updates basecolor (the hue) or currentpoint (the position in the square), recomputes
 * currentcolor, redraws the buffer, raises ColorChanged and refreshes. Mouse up stops both timers.
 * The BaseColor and CurrentColor setters change the same shared fields and redraw, but they do not
 * raise the event.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ColorDialog
{
    // this is base color dialog.
    public partial class BaseColorDialog : UserControl
    {
        #region event
        // function called when a color was changed.
        private EventHandler handler;
        /// <summary>
        /// Subscribers are kept in the handler field and are only invoked from the two timer ticks,
        /// after the buffer has been redrawn, so CurrentColor already holds the new value when they
        /// run.
        /// </summary>
        public event EventHandler ColorChanged
        {
            add { handler += value; }
            remove { handler -= value; }
        }
        #endregion
        #region Myfields
        /// <summary>
        /// bigrad is both the x/y coordinate of the ring centre and its outer radius, and smallrad
        /// is the inner radius. The square spans basepoint to basepoint+squaresize (37..123) on
        /// both axes.
        /// </summary>
        private int bigrad=78, smallrad=62,squaresize=86,basepoint=37;

        // "grafx" is dialog image. "context" is graphical context. "currentboint" is current Point of square.
        // "bigcircle" is outside circle.
        // "smallcircle" is inside circle.
        // "verysmallcircle" is arrow of color circle.
        // "colorcircle" is choose base color from circle colors.
        private BufferedGraphics grafx;
        /// <summary>
        /// Only used to allocate grafx. Its MaximumBuffer is sized to the control once, in the
        /// constructor.
        /// </summary>
        private BufferedGraphicsContext context;
        /// <summary>
        /// Offset inside the square, from 0 to squaresize on each axis. X moves from grey (0) to
        /// the full hue (squaresize), and each pixel of Y darkens every channel by 3.
        /// </summary>
        private Point currentpoint;
        /// <summary>
        /// colorcircle is the hue ring image. CreateColorCircle can replace it with a generated
        /// bitmap.
        /// </summary>
        private Bitmap bigcircle, smallcircle, verysmallcircle,colorcircle;

        // "basecolor" is last pushed color of color circle. "currentpoint" is Point of color square.
        // I mean "basecolor + (Y * -3)  + (x * - (basecolor - Y * -3))
        // these fields control showed image. So update to Refresh.
        private Color basecolor = Color.FromArgb(255, 255, 0, 255), currentcolor = Color.FromArgb(255, 255, 0, 255); // current color, base color.

        // store last mouse-point(necessary if mouse doesn't move, process can reduce)
        Point lastpos = new Point(0, 0);
        #endregion
        /// <summary>
        /// InitializeComponent must run first because it creates both timers and sets the 160x190
        /// size that the buffer is allocated from. The buffer is allocated only once here, at that
        /// size.
        /// </summary>
        public BaseColorDialog()
        {
            InitializeComponent();

            // use this to draw colorcircle.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);

            // The images come from the project resources. DrawToBuffer draws them at fixed
            // offsets, so they must match the sizes in the numeric fields.
            bigcircle = Properties.Resources.bigcircle;
            smallcircle = Properties.Resources.smallcircle;
            verysmallcircle = Properties.Resources.verysmallcircle;
            colorcircle = Properties.Resources.colorcircle;

            // Top-right corner of the square: at Y=0 nothing is darkened and at X=squaresize the
            // hue is unmixed, so currentcolor equals basecolor, matching the magenta defaults.
            currentpoint = new Point(squaresize,0);


            // Dragging is tracked by polling Cursor.Position every 10 ms while a button is held,
            // not by MouseMove events.
            timer1.Interval = 10;
            timer1.Tick +=new EventHandler(timer1_Tick);
            timer2.Interval = 10;
            timer2.Tick += new EventHandler(timer2_Tick);

            // make graphical context to get BufferedGraphics.
            context = BufferedGraphicsManager.Current;
            context.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // The control is first drawn into the buffer here. Paint only copies the buffer, so
            // every state change must call DrawToBuffer before Refresh.
            grafx = context.Allocate(this.CreateGraphics(), new Rectangle(0, 0, this.Width, this.Height));

            // buffer output.
            DrawToBuffer(grafx.Graphics);
        }

        #region event of mouse
        // If movouse pushed on color square, this function is called(when mouse move).
        private void timer2_Tick(object sender, EventArgs e)
        {
            // A drag that leaves the square is clamped to its nearest edge, so currentpoint never
            // leaves 0..squaresize.
            Point pos = PointToClient(Cursor.Position); // calculate relative mouse point from base point of color square.
            
            if (pos.X <= basepoint) pos.X = basepoint;
            if (pos.X >= basepoint + squaresize) pos.X = basepoint + squaresize;
            if (pos.Y <= basepoint) pos.Y = basepoint;
            if (pos.Y >= basepoint + squaresize) pos.Y = basepoint + squaresize;

            // Returns early when the clamped cursor has not moved since the last tick, which
            // avoids redrawing and re-raising the event. lastpos is shared with timer1_Tick.
            if (lastpos.X == pos.X && lastpos.Y == pos.Y)
                return;

            // Example: a cursor at (80,47) gives currentpoint (43,10).
            currentpoint = new Point(pos.X - basepoint, pos.Y - basepoint); 

            Caliculatecurrentcolor();
            DrawToBuffer(grafx.Graphics);
            // The event is raised after currentcolor and the buffer have been updated.
            if (handler != null) handler(this, new EventArgs());
            Refresh();

            lastpos = pos;

        }


        // If mouse have pushed on color circle, function is called.
        private void timer1_Tick(object sender, EventArgs e)
        {
            

            // Unlike the square drag, this position is not clamped. Once the drag starts on the
            // ring, any point sets the hue by its angle around the centre.
            Point pos = PointToClient(Cursor.Position);
            
            if (lastpos.X == pos.X && lastpos.Y == pos.Y)
                return;

            // caliculate base color.
            double rad = Math.Pow(pos.X - bigrad, 2) + Math.Pow(pos.Y - bigrad, 2);
            // The squared distance from the centre is in rad. r becomes the angle in radians,
            // measured clockwise on screen from the positive x-axis, in the range 0..2π.
            double r=0;

            // the center has no angle, so keep the last base color.
            if (rad == 0)
                return;

            // Acos alone gives only 0..π. Points below the centre (larger Y) keep that value, and
            // points above are mirrored to 2π minus it. Example: directly below gives π/2, which
            // CaliculateColor maps to (255,127,0); directly above gives 3π/2, which maps to
            // (0,127,255).
            if (pos.Y >bigrad)
            {
                r=Math.Acos((pos.X - bigrad) / Math.Sqrt(rad));
            }
            else
            {
                r=2*Math.PI - Math.Acos((pos.X - bigrad) / Math.Sqrt(rad));
            }

            // The hue changes, but currentpoint stays where it is, so the shade position in the
            // square is kept and re-applied to the new hue.
            basecolor = CaliculateColor(r);
            Caliculatecurrentcolor();
            DrawToBuffer(grafx.Graphics);
            if (handler != null) handler(this, new EventArgs());
            Refresh();

            lastpos = pos;

        }

        private void MyColorDialog_Paint(object sender, PaintEventArgs e)
        {
            // All drawing is done in DrawToBuffer, so a repaint is just a copy of the buffer.
            grafx.Render(e.Graphics);
        }

        private void MyColorDialog_MouseDown(object sender, MouseEventArgs e)
        {
            // The ring is tested using squared distances to avoid Sqrt: a point counts when its
            // squared distance lies between 62² (3844) and 78² (6084), inclusive. Example: (78,10)
            // gives 4624, so it is on the ring.
            Point c = PointToClient(Cursor.Position);
            double rad = Math.Pow(c.X - bigrad, 2) + Math.Pow(c.Y - bigrad, 2);

            // The ring is tested first and returns early, so at most one timer starts per press.
            if (smallrad * smallrad <= rad && rad <= bigrad * bigrad)
            {
                timer1.Start();
                return;
            }

            // Inclusive bounds 37..123, the same range that timer2_Tick clamps to.
            if (basepoint <= c.X && c.X <= (basepoint + squaresize)
                && basepoint <= c.Y && c.Y <= (basepoint + squaresize))
            {
                timer2.Start();
            }

        }

        /// <summary>
        /// Stopping both timers ends whichever drag is active. Stopping one that was never started
        /// has no effect.
        /// </summary>
        private void MyColorDialog_MouseUp(object sender, MouseEventArgs e)
        {
            timer1.Stop();
            timer2.Stop();
        }
        #endregion
        #region controlling object
        // this is a buffing function.
        private void DrawToBuffer(Graphics g)
        {
            // Drawing order matters: the background first, then the ring images, then the square
            // over them, and the markers last so they stay visible.
            g.FillRectangle(Brushes.White, new Rectangle(0, 0, this.Width, this.Height));
            g.DrawImage(bigcircle, new Point(-5, -5));
            g.DrawImage(colorcircle, new Point(5, 5));
            g.DrawImage(smallcircle, new Point(12, 12));
            // Caliculatepos places the ring marker from basecolor, not from the last cursor
            // position, so it also follows the BaseColor and CurrentColor setters.
            g.DrawImage(verysmallcircle, Caliculatepos());

            DrawColorsquare(g);


            // Subtracting 12 centres the marker image on currentpoint.
            g.DrawImage(verysmallcircle, new Point(currentpoint.X + basepoint - 12, currentpoint.Y + basepoint - 12));
            // Frame and fill of the preview swatch that shows currentcolor.
            g.DrawRectangle(Pens.Black, new Rectangle(54,163,53,23));
            FillRectangle(g, currentcolor, new Rectangle(56, 165, 50, 20));
        }
        private void DrawColorsquare(Graphics g)
        {
            // pad is the row stride in bytes. GDI+ needs it to be a multiple of 4, and with 4
            // bytes per pixel scanLine already is.
            int scanLine = squaresize * 4;
            byte[] data;
            int pad=0;

            if(scanLine%4==0)
            {
                pad = scanLine;
            }
            else
            {
                pad= scanLine + 4 - scanLine % 4;
            }

            data = new byte[pad*squaresize];
            for (int i = 0; i < squaresize; i++)
            {
                for (int j = 0; j < squaresize; j++)
                {
                    // Column j blends white toward the hue. Example: j=43 (half of 86) with hue
                    // (255,0,0) gives red 255 and green and blue 127.
                    byte red = (byte)(((float)j / (float)squaresize) * basecolor.R + ((float)(squaresize - j) / (float)squaresize) * 255);
                    byte green = (byte)(((float)j / (float)squaresize) * basecolor.G + ((float)(squaresize - j) / (float)squaresize) * 255);
                    byte blue = (byte)(((float)j / (float)squaresize) * basecolor.B + ((float)(squaresize - j) / (float)squaresize) * 255);

                    // The subtraction is done in int and clamped at 0. Row 0 loses 258, so it is
                    // always black; row squaresize-1 loses only 3.
                    red = (byte)((red - 3 * (squaresize - i) > 0) ? red - 3 * (squaresize - i) : 0);
                    green = (byte)((green - 3 * (squaresize - i) > 0) ? green - 3 * (squaresize - i) : 0);
                    blue = (byte)((blue - 3 * (squaresize - i) > 0) ? blue - 3 * (squaresize - i) : 0);
                    // Bytes go in blue, green, red order, with a fourth byte that Format32bppRgb
                    // ignores.
                    data[i * pad + j * 4] = blue;
                    data[i * pad + j * 4 + 1] = green;
                    data[i * pad + j * 4 + 2] = red;
                    data[i * pad + j * 4 + 3] = 255;
                }
            }
            // The array is pinned because the Bitmap below reads pixels directly from its address.
            // It must stay pinned until the bitmap is disposed.
            GCHandle gch = GCHandle.Alloc(data, GCHandleType.Pinned);
            // Scan0 points to the last data row, and the stride is negative, so the image is
            // bottom-up: data row i appears at image y = squaresize-1-i. This makes dark rows land
            // at the bottom, matching Caliculatecurrentcolor.
            IntPtr ptr = (IntPtr)(gch.AddrOfPinnedObject().ToInt64() + (squaresize - 1) * (pad));

            Bitmap colorimage = new Bitmap(squaresize, squaresize, -pad, PixelFormat.Format32bppRgb,
                                       ptr);
            g.DrawImage(colorimage, new Point(basepoint, basepoint));
            // Dispose comes before Free, so the bitmap never outlives the pinned memory.
            colorimage.Dispose();
            gch.Free();
        }

        // If current point moved, this function is called
        private void Caliculatecurrentcolor()
        {
            // Each channel is darkened by 3 per pixel of Y and clamped at 0. It is then
            // interpolated from a grey at its largest channel (X=0) to the darkened hue
            // (X=squaresize). Example: hue (255,127,0) at (43,10) gives (225,97,0), max 225, and
            // the result (225,161,113).
            int rbase = basecolor.R, gbase = basecolor.G, bbase = basecolor.B;

            rbase -= currentpoint.Y * 3;
            gbase -= currentpoint.Y * 3;
            bbase -= currentpoint.Y * 3;

            if (rbase < 0) rbase=0;
            if (gbase < 0) gbase=0;
            if (bbase < 0) bbase=0;

            // Whatever the tie pattern, the branches below leave max set to the largest of the
            // three channels.
            int max=rbase;

            if (rbase > gbase)
            {
                if (rbase > bbase)
                {
                    max = rbase;
                }
                else
                {
                    max = bbase;
                }
            }
            else if (gbase > bbase)
            {
                max = gbase;
            }
            else
            {
                max = bbase;
            }

            rbase = max-(max-rbase)*currentpoint.X/squaresize;
            gbase = max-(max-gbase)*currentpoint.X/squaresize;
            bbase = max-(max-bbase)*currentpoint.X/squaresize;

            currentcolor=Color.FromArgb(rbase, gbase, bbase);

        }

        // calculate position of arrow of color circle.
        // return point to move. initial point is the center of circle.
        private Point Caliculatepos()
        {
            // This is the inverse of CaliculateColor for saturated hues. The channel that equals
            // 255 selects a 120° sector, and the other two shift the angle within it. Example:
            // (255,127,0) gives about π/3+π/6 = π/2.
            double rad= 0;

            // If no channel is exactly 255, the last branch is used.
            if (basecolor.R == 255)
            {
                rad = Math.PI / 3 + Math.PI / 3 * basecolor.G/255.0 - Math.PI / 3 * basecolor.B/255.0;
            }
            else if (basecolor.G == 255)
            {
                rad = Math.PI + Math.PI / 3 * basecolor.B/255.0 - Math.PI / 3 * basecolor.R/255.0;
            }
            else
            {
                rad = 5 * Math.PI / 3 + Math.PI / 3 * basecolor.R/255.0 - Math.PI / 3 * basecolor.G/255.0;
            }

            Point bigcenter = new Point(bigrad, bigrad);
            // The marker is placed on a radius of smallrad+9 (71 px) from the centre. Adding -10
            // converts that centre point into the top-left corner of the marker image.
            Point cur = new Point((int)((smallrad + 9)*Math.Cos(rad)),(int)((smallrad+9)*Math.Sin(rad)));
            Point adjust=new Point(-10,-10);
            Point re=new Point(bigcenter.X+cur.X+adjust.X,bigcenter.Y+cur.Y+adjust.Y);

            return re;
        }

       
        #endregion

        /// <summary>
        /// color Circle which reflect rad.
        /// color circle is  " bitmap[rad]==1 - (distance from center rad)"
        /// I'm sorry it is too difficult to explain this function. this is not so important. please don't read the next 30 lines.
        /// </summary>

        public void CreateColorCircle()
        {
            // The ring is generated for squared radii between (62+3)² and (78-3)² on a 160x160
            // image centred at (75,75).
            int bigrad2 = (bigrad - 3) * (bigrad-3);
            int smallrad2 = (int)Math.Pow(smallrad + 3, 2);
            int center=bigrad-3;
            // Example: (78-3)*2+10 = 160 pixels, with a stride of 640 bytes.
            int imgLine = (bigrad-3)*2+10;
            int pad = imgLine * 4;

            byte[] data = new byte[imgLine * pad];

            float rad60 = (float)Math.PI / 3;
            float rad120 = rad60 * 2;
            float rad180 = rad60 * 3;
            float rad240 = rad60 * 4;
            float rad300 = rad60 * 5;

            for (int i = 0; i < imgLine; i++)
            {
                for (int j = 0; j < imgLine; j++)
                {
                    float[] rec = new float[4];
                    // These are the squared distances of the pixel's four corners. A pixel whose
                    // four corners all lie inside the inner radius stays fully transparent. This
                    // also covers the centre pixel, so Sqrt(rec[0]) below is never zero.
                    rec[0] = (float)(Math.Pow(i - center, 2) + Math.Pow(j - center, 2));
                    rec[1] = (float)(Math.Pow(i - center, 2) + Math.Pow(j + 1 - center, 2));
                    rec[2] = (float)(Math.Pow(i + 1 - center, 2) + Math.Pow(j - center, 2));
                    rec[3] = (float)(Math.Pow(i + 1 - center, 2) + Math.Pow(j + 1 - center, 2));

                    if (rec[0] < smallrad2 && rec[1] < smallrad2 && rec[2] < smallrad2 && rec[3] < smallrad2)
                    {
                        data[(imgLine-1-i) * pad + j * 4 + 3] = 0;
                        continue;
                    }

                    byte alpha=255;
                    int div=4;
                    int flag=0;
                    // Coverage is estimated from a 4x4 grid of sub-samples that fall inside the
                    // ring. Example: 8 of 16 samples give an alpha of 255*8/16 = 127, which
                    // smooths the edges.
                    for (int u = 0; u < div; u++)
                    {
                        for (int v = 0; v < div; v++)
                        {
                            float fc = (float)(Math.Pow(i - center + (float)v / div, 2) + Math.Pow(j - center + (float)u / div, 2));
                            if (smallrad2 <= fc && fc <= bigrad2)
                            {
                                flag++;
                            }
                        }
                    }
                    alpha = (byte)(255 * flag / (div*div));

                    int red = 0, green = 0, blue = 0;

                    if (alpha != 0)
                    {
                        float rad = 0;

                        // i is the image row, because the write at imgLine-1-i and the bottom-up
                        // Scan0 flip cancel each other. Rows below the centre use 2π minus the
                        // Acos.
                        if (i > center)
                        {
                            rad = (float)(2 * Math.PI - Math.Acos((j - center) / Math.Sqrt(rec[0])));
                        }
                        else
                        {
                            rad = (float)Math.Acos((j - center) / Math.Sqrt(rec[0]));
                        }

                        // This uses the same six 60° segments as CaliculateColor.
                        if (0<= rad && rad <= rad120)
                        {
                            red = 255;
                            if (rad60 < rad)
                            {
                                green = (int)(255 * (rad - rad60) / rad60);
                                blue = 0;
                            }
                            else
                            {
                                green = 0;
                                blue = (int)(255 * (rad60 - rad) / rad60);
                            }
                        }
                        else if (rad120 < rad && rad <= rad240)
                        {
                            green = 255;
                            if (rad180 < rad)
                            {
                                red = 0;
                                blue = (int)(255 * ((rad - rad180) / rad60));
                            }
                            else
                            {
                                red = (int)(255 * ((rad180 - rad) / rad60));
                                blue = 0;
                            }
                        }
                        else
                        {
                            blue = 255;
                            if (rad300 < rad)
                            {
                                red = (int)(255 * (rad - rad300) / rad60);
                                green = 0;
                            }
                            else
                            {
                                red = 0;
                                green = (int)(255 * (rad300 - rad) / rad60);
                            }
                        }
                    }

                    // The three computed channels go in bytes 0 to 2, and the coverage goes in
                    // byte 3.
                    data[(imgLine-1-i) * pad + j * 4 + 0] = (byte)red;
                    data[(imgLine-1-i) * pad + j * 4 + 1] = (byte)green;
                    data[(imgLine-1-i) * pad + j * 4 + 2] = (byte)blue;
                    data[(imgLine-1-i) * pad + j * 4 + 3] = (byte)alpha;
                }
            }

            GCHandle gch = GCHandle.Alloc(data, GCHandleType.Pinned);
            IntPtr ptr = (IntPtr)(gch.AddrOfPinnedObject().ToInt64()+(imgLine-1)*pad);

            Bitmap colorimage = new Bitmap(imgLine, imgLine, -pad, PixelFormat.Format32bppArgb,
                                           ptr);
            // colorcircle is taken from the clone, because the wrapping bitmap is disposed and its
            // array unpinned just below.
            colorcircle = colorimage.Clone(new Rectangle(0, 0, imgLine, imgLine), PixelFormat.Format32bppArgb);
            


            colorimage.Dispose();
             
            gch.Free();
        }
        /// <summary>
        /// Maps an angle in 0..2π to a fully saturated colour. One channel is 255, one is 0, and
        /// one ramps linearly. 0 and 2π both give magenta (255,0,255).
        /// </summary>
        Color CaliculateColor(double rad)
        {
            int red;
            int green;
            int blue;

            double rad60 = Math.PI / 3;
            double rad120 = rad60 * 2;

            // Example: π/2 lies in the first sector, past π/3, so green = 255*(π/6)/(π/3) = 127,
            // giving (255,127,0).
            if (0 <= rad && rad <= rad120)
            {
                red = 255;
                if (rad60 < rad)
                {
                    green = (int)(255 * (rad - rad60) / rad60);
                    blue = 0;
                }
                else
                {
                    green = 0;
                    blue = (int)(255 * (rad60 - rad) / rad60);
                }
            }
            else if (rad120 < rad && rad <= rad120 * 2.0)
            {
                green = 255;
                if (rad60 * 3 < rad)
                {
                    red = 0;
                    blue = (int)(255 * ((rad - rad60 * 3) / rad60));
                }
                else
                {
                    red = (int)(255 * ((rad60 * 3 - rad) / rad60));
                    blue = 0;
                }
            }
            else
            {
                blue = 255;
                if (rad60 * 5 < rad)
                {
                    red = (int)(255 * (rad - rad60 * 5) / rad60);
                    green = 0;
                }
                else
                {
                    red = 0;
                    green = (int)(255 * (rad60 * 5 - rad) / rad60);
                }
            }

            Color re = Color.FromArgb(red, green, blue);
            return re;
        }

        public Color BaseColor
        {
            get { return basecolor; }
            set
            {
                // currentpoint is kept, so the shade is re-applied to the new hue. The value
                // should have a channel equal to 255 for Caliculatepos to place the marker.
                basecolor = value;
                Caliculatecurrentcolor();
                DrawToBuffer(grafx.Graphics);
                Refresh();
            }
        }

        // fill given rectangle with c color. Remember that in this program, wrong line may merged one line. 
        // so need locating garbage bytes.(like 3byte color + 1 byte garbage)
        private void FillRectangle(Graphics g,Color c,Rectangle rec)
        {
            // Uses the same pinned, bottom-up raw bitmap technique as DrawColorsquare, filled with
            // one colour.
            int  scanLine = rec.Width * 4;
            if (scanLine % 4 != 0)
            {
                scanLine = scanLine + 4 - scanLine % 4;
            }

            byte[] data = new byte[scanLine * rec.Height];
            for (int i = 0; i < rec.Height; i++)
            {
                for (int j = 0; j < rec.Width; j++)
                {
                    data[i * scanLine + j * 4] = c.B;
                    data[i * scanLine + j * 4 + 1] = c.G;
                    data[i * scanLine + j * 4 + 2] = c.R;
                    data[i * scanLine + j * 4 + 3] = 255;
                }
            }

            GCHandle gch = GCHandle.Alloc(data, GCHandleType.Pinned);
            // Scan0 points to the last row, and the stride is negative, as in DrawColorsquare.
            IntPtr ptr = (IntPtr)(gch.AddrOfPinnedObject().ToInt64()+(rec.Height-1)*(scanLine));

            Bitmap colorimage = new Bitmap(rec.Width, rec.Height, -scanLine, PixelFormat.Format32bppRgb,
                                           ptr);
            g.DrawImage(colorimage, new Point(rec.X, rec.Y));
            colorimage.Dispose();
            gch.Free();
        }



        /// <summary>
        /// This is the inverse of Caliculatecurrentcolor. The largest channel sets Y, the smallest
        /// sets X, and the hue is rebuilt by raising the largest channel to 255, dropping the
        /// smallest to 0 and scaling the middle one. currentcolor keeps the given value rather than
        /// one recomputed from the square.
        /// </summary>
        public Color CurrentColor
        {
            get { return currentcolor; }
            set
            {
                currentcolor = value;

                int red = currentcolor.R;
                int green = currentcolor.G;
                int blue = currentcolor.B;

                int[] num = { red, green, blue };
                Array.Sort(num);

                // Pure black maps to the bottom-right corner and leaves basecolor unchanged.
                if (num[2] == 0)
                {
                    currentpoint = new Point(squaresize, squaresize);
                }
                else
                {
                    if (num[2] == red)
                    {
                        red = 255;
                    }
                    else if (num[2] == green)
                    {
                        green = 255;
                    }
                    else if (num[2] == blue)
                    {
                        blue = 255;
                    }

                    if (num[0] == red)
                    {
                        red = 0;
                    }
                    else if (num[0] == green)
                    {
                        green = 0;
                    }
                    else if (num[0] == blue)
                    {
                        blue = 0;
                    }

                    // Example: (225,161,113) gives red 255, blue 0 and green 255/225*161 = 182, so
                    // the hue is (255,182,0).
                    int med = (int)(255.0F / num[2] * num[1]);
                    if (num[1] == red)
                    {
                        red = med;
                    }
                    else if (num[1] == green)
                    {
                        green = med;
                    }
                    else if (num[1] == blue)
                    {
                        blue = med;
                    }
                    
                    this.basecolor = Color.FromArgb(red,green,blue);
                    // Continuing the example: y = 86*30/255 = 10 and x = 86*142/255 = 47.
                    int y = squaresize * (255 - num[2]) / 255;
                    int x = squaresize * (255 - num[0]) / 255;
                    currentpoint=new Point(x,y);
                }
                

                DrawToBuffer(grafx.Graphics);
                Refresh();
            }
        }

    }
}
