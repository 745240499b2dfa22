/*
 * checks the dialog through what a user would see and do. Each test gets its own form and dialog,
 * since xUnit builds a new instance per test and disposes it. Input moves the real cursor and
 * raises mouse events directly. The message loop is then pumped so the dialog's timers can react.
 * Results are read both from properties and from pixels the dialog paints, at fixed points of its
 * default layout.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ColorDialog;
using Xunit;

namespace ColorDialog.Tests
{
    // drives the dialog hosted in a shown form, as the example does.
    public class BaseColorDialogTests : IDisposable
    {
        // presses and releases the mouse at a point of the dialog.
        private class Dialog : BaseColorDialog
        {
            public void Press(Point p)
            {
                // the cursor goes first, because the drag tests later move only the real cursor
                // and pump, and the dialog follows that.
                MoveTo(p);
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }

            public void Release()
            {
                // the position is left at zero; the drag test shows that after this no cursor move
                // changes the color.
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            }

            public void MoveTo(Point p)
            {
                // moves the actual system cursor, so these tests need an interactive desktop.
                Cursor.Position = PointToScreen(p);
            }
        }

        private readonly Form form = new Form();
        private readonly Dialog dialog = new Dialog();
        /// <summary>
        /// counted by the handler added in the constructor; tests compare it against zero or a
        /// lower bound.
        /// </summary>
        private int changes;

        public BaseColorDialogTests()
        {
            form.Controls.Add(dialog);
            dialog.ColorChanged += (sender, e) => changes++;
            form.Show();
            // lets the shown form paint and its timers start before any test reads pixels.
            Pump();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        // let the timers tick.
        private static void Pump()
        {
            Stopwatch watch = Stopwatch.StartNew();
            // a fixed 300 ms of DoEvents, so each pump costs that long even when nothing is
            // pending.
            while (watch.ElapsedMilliseconds < 300)
            {
                Application.DoEvents();
            }
        }

        private Color Shown(int x, int y)
        {
            using (Bitmap bmp = new Bitmap(dialog.Width, dialog.Height))
            {
                // renders the control off screen, so x and y are client coordinates and
                // overlapping windows cannot alter the result.
                dialog.DrawToBitmap(bmp, new Rectangle(0, 0, dialog.Width, dialog.Height));
                return bmp.GetPixel(x, y);
            }
        }

        private static void AssertNear(Color expected, Color actual)
        {
            // each channel may differ by up to 11, for ring and gradient pixels; exact values use
            // AssertSame.
            Assert.True(Math.Abs(expected.R - actual.R) < 12 && Math.Abs(expected.G - actual.G) < 12
                && Math.Abs(expected.B - actual.B) < 12, "expected " + expected + ", shown " + actual);
        }

        private static void AssertSame(Color expected, Color actual)
        {
            Assert.Equal(expected.ToArgb(), actual.ToArgb());
        }

        // the top of a marker drawn with its corner at (x, y).
        private void AssertMarker(int x, int y)
        {
            // passes only if every channel is below 60, meaning dark.
            Color c = Shown(x + 11, y + 5);
            Assert.True(c.R < 60 && c.G < 60 && c.B < 60, "no marker at " + x + "," + y + ": " + c);
        }

        private void AssertSwatch(Color expected)
        {
            AssertSame(expected, Shown(70, 175));
        }

        private void AssertRing()
        {
            // left, right and bottom of the ring; the drag test treats (78, 78) as its centre.
            AssertNear(Color.FromArgb(0, 255, 0), Shown(8, 78));
            AssertNear(Color.FromArgb(255, 0, 255), Shown(148, 78));
            AssertNear(Color.FromArgb(255, 127, 0), Shown(78, 148));
        }

        [Fact]
        public void ShowsRingSquareMarkersAndSwatch()
        {
            AssertRing();
            AssertNear(Color.FromArgb(255, 0, 255), Shown(122, 39));
            AssertMarker(139, 68);
            AssertMarker(111, 25);
            AssertSwatch(Color.FromArgb(255, 0, 255));
        }

        [Fact]
        public void DragOnRingPicksHueUntilRelease()
        {
            dialog.Press(new Point(78, 148));
            Pump();
            AssertSame(Color.FromArgb(255, 127, 0), dialog.BaseColor);

            // the centre has no hue: the last one stays.
            dialog.MoveTo(new Point(78, 78));
            Pump();
            AssertSame(Color.FromArgb(255, 127, 0), dialog.BaseColor);

            dialog.MoveTo(new Point(8, 78));
            Pump();
            AssertSame(Color.FromArgb(0, 255, 0), dialog.BaseColor);
            AssertSame(Color.FromArgb(0, 255, 0), dialog.CurrentColor);
            AssertSwatch(Color.FromArgb(0, 255, 0));
            // at least the press and the move each changed the color; timers may add more events.
            Assert.True(changes >= 2);

            dialog.Release();
            dialog.MoveTo(new Point(148, 78));
            Pump();
            AssertSame(Color.FromArgb(0, 255, 0), dialog.BaseColor);
        }

        [Fact]
        public void DragInSquarePicksShadeAndStaysOnEdge()
        {
            dialog.Press(new Point(60, 60));
            Pump();
            AssertSame(Color.FromArgb(186, 137, 186), dialog.CurrentColor);

            // (200, 80) lies outside the square, so the shade is taken from its nearest edge and
            // the hue stays.
            dialog.MoveTo(new Point(200, 80));
            Pump();
            dialog.Release();
            AssertSame(Color.FromArgb(126, 0, 126), dialog.CurrentColor);
            AssertSame(Color.FromArgb(255, 0, 255), dialog.BaseColor);
            AssertSwatch(Color.FromArgb(126, 0, 126));
            Assert.True(changes >= 2);
        }

        [Fact]
        public void PressBetweenRingAndSquareStartsNothing()
        {
            // a press in the gap starts no drag, so the later move into the square changes
            // nothing.
            dialog.Press(new Point(78, 28));
            Pump();
            dialog.MoveTo(new Point(60, 60));
            Pump();
            dialog.Release();
            Assert.Equal(0, changes);
            AssertSame(Color.FromArgb(255, 0, 255), dialog.CurrentColor);
        }

        [Fact]
        public void SettingCurrentColorPlacesBaseColorAndMarkers()
        {
            // (0, 128, 64) has hue (0, 255, 127); the markers land at (7, 33) on the ring and
            // (111, 67) in the square.
            dialog.CurrentColor = Color.FromArgb(0, 128, 64);
            Pump();
            AssertSame(Color.FromArgb(0, 255, 127), dialog.BaseColor);
            AssertMarker(7, 33);
            AssertMarker(111, 67);
            AssertSwatch(Color.FromArgb(0, 128, 64));
        }

        [Fact]
        public void CreateColorCircleBuildsTheRing()
        {
            // the ring pixels match the default drawing after a rebuild and a red current color.
            dialog.CreateColorCircle();
            dialog.CurrentColor = Color.FromArgb(255, 0, 0);
            AssertRing();
        }

        [Fact]
        public void SettingBaseColorRedrawsAtTheSquaresMarker()
        {
            dialog.CurrentColor = Color.FromArgb(0, 128, 64);
            dialog.BaseColor = Color.FromArgb(255, 0, 0);
            Pump();
            // the square's marker keeps its place under the new hue, giving (129, 0, 0); setting
            // properties in code raises no ColorChanged.
            AssertSame(Color.FromArgb(129, 0, 0), dialog.CurrentColor);
            AssertSwatch(Color.FromArgb(129, 0, 0));
            Assert.Equal(0, changes);
        }
    }
}
