using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LORRIMEX;
using Toolkit;
using Xunit;

namespace Tests.AppTiles
{
    [Collection("Logger")]
    public class LogFormTests
    {
        [Fact]
        public void LinesWrittenThroughTheLoggerArriveInTheShownLogWindow() => UiThread.Run(() =>
        {
            // As on the program's UI thread, this thread gets its message queue before the window
            // (and its refresh timer) is made: under Mono a timer started on a thread without one
            // never ticks.
            Application.DoEvents();
            ShowAndFeed();
        });

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ShowAndFeed()
        {
            var log = LogForm.Istanza;
            log.label = "log";
            // Subscribed as MainForm.OpenLog does: each line is posted to the window's thread.
            Logger.AddLineWritten((sender, _) =>
            {
                if (sender is string text && !log.IsDisposed)
                    log.BeginInvoke(new Action(() => log.add(text)));
            });
            log.Show();

            Logger.Write("plain line");
            Logger.Handle("red line", 255, 0, 0);

            // Other parts may log at the same time, so at least these two rows must be there.
            Assert.True(Pump(() => Rows(log) >= 2), log.Text);
            var picture = (Bitmap)log.Controls.OfType<PictureBox>().Single().Image;
            Assert.True(Pump(() => HasReddishPixel(picture)));
            log.Hide();
        }

        static bool Pump(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return done();
        }

        static int Rows(Form log)
        {
            Match m = Regex.Match(log.Text, @"^log \((\d+) row\)$");
            return m.Success ? int.Parse(m.Groups[1].Value) : -1;
        }

        static bool HasReddishPixel(Bitmap bitmap)
        {
            for (int y = 0; y < 40; y++)
                for (int x = 0; x < 200; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    if (c.R > 150 && c.G < 80 && c.B < 80)
                        return true;
                }
            return false;
        }
    }
}
