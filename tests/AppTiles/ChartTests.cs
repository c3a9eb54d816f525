using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using App.Tiles;
using Toolkit;
using Xunit;

namespace Tests.AppTiles
{
    public class ChartTests
    {
        static string TempFile(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        [Fact]
        public void DemoDataIsDrawnAndSavedAsPng() => UiThread.Run(() =>
        {
            var chart = new Chart(new Bitmap(900, 500));
            chart.LoadDemoData();
            string path = TempFile("chart.png");
            chart.SaveImage(path);

            using (var saved = new Bitmap(path))
            {
                Assert.Equal(ImageFormat.Png.Guid, saved.RawFormat.Guid);
                Assert.Equal(new Size(900, 500), saved.Size);
                bool blue = false;
                for (int y = 0; y < saved.Height && !blue; y++)
                    for (int x = 0; x < saved.Width && !blue; x++)
                    {
                        Color c = saved.GetPixel(x, y);
                        blue = c.B > 200 && c.R < 60 && c.G < 60;
                    }
                Assert.True(blue, "the blue demo series is drawn");
            }
            Directory.Delete(Path.GetDirectoryName(path), true);
        });

        [Fact]
        public void SeriesStatisticsCoverThePointsSinceTheFilterReset() => UiThread.Run(() =>
        {
            var series = new Chart.Series(Color.Red);
            series.AddPoint(new Chart.DataPoint(1000L, 100));
            series.ResetFilter();
            series.AddPoint(new Chart.DataPoint(2000L, 2));
            series.AddPoint(new Chart.DataPoint(3000L, 4));

            Assert.Equal(2, series.CountInFilter());
            Assert.Equal(3, series.AverageInFilter(), 9);
            Assert.Equal(1, series.StdDevInFilter(), 9);
        });

        [Fact]
        public void SavedSettingsLoadIntoANewChart() => UiThread.Run(() =>
        {
            var chart = new Chart(new Bitmap(300, 200));
            chart.LoadDemoData();
            chart.SetSeriesColor(1, "0x0000ff");
            var ini = new IniConfig();
            chart.SaveSettings(ini, "chart");
            string path = TempFile("chart.ini");
            ini.SaveAs(path);

            var read = new IniConfig();
            Assert.True(read.Load(path));
            var copy = new Chart(new Bitmap(300, 200));
            copy.LoadSettings(read, "chart");

            Assert.Equal(chart.GetSeries().Count, copy.GetSeries().Count);
            for (int s = 0; s < chart.GetSeries().Count; s++)
            {
                Chart.Series a = chart.GetSeriesAt(s), b = copy.GetSeriesAt(s);
                Assert.True(a.title == b.title);
                Assert.Equal(a.color.ToArgb(), b.color.ToArgb());
                Assert.Equal(a.points.Keys, b.points.Keys);
                for (int i = 0; i < a.points.Count; i++)
                    Assert.Equal(a.points.Values[i].Value, b.points.Values[i].Value);
            }
            Directory.Delete(Path.GetDirectoryName(path), true);
        });
    }
}
