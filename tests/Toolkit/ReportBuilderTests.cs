using System;
using System.Collections.Generic;
using System.IO;
using Toolkit;
using Xunit;

namespace Tests.Toolkit
{
    [Collection("IniConfig.BasePath")]
    public class ReportBuilderTests
    {
        [Fact]
        public void SavesPathArcTextAndTableThatTagParserReads()
        {
            string dir = Path.Combine(Path.GetTempPath(), "report_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string saved = IniConfig.BasePath;
            IniConfig.BasePath = dir;
            try
            {
                var report = new ReportBuilder(2, 300);
                var points = new ReportBuilder.PointList();
                points.Add(45.5, 9.25);
                points.Add(46, 10);
                report.AddPath(points, 1.5, "red");
                report.AddArc(45, 9, 1, 0, 90, 2, "blue");
                report.AddText(100, 60, 9.5, 45.25);
                report.AddRoot();
                report.AddTable("shade", 0, 0, 10, 10, "a", "b");
                report.Save("report");

                var started = new List<string>();
                var ended = new List<string>();
                var parser = new TagParser(Directory.GetFiles(dir)[0]);
                parser.AddElementStarted((s, e) => started.Add(parser.Name));
                parser.AddElementEnded((s, e) => ended.Add(parser.Name));
                parser.Parse();

                Assert.Equal(8, started.Count);
                Assert.Equal(started[1], started[2]);
                Assert.Equal(started[6], started[7]);
                Assert.Equal(new[] { started[3], started[5], started[4], started[0] }, ended);
            }
            finally
            {
                IniConfig.BasePath = saved;
                Directory.Delete(dir, true);
            }
        }
    }
}
