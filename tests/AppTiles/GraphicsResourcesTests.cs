using System.Drawing;
using App.Tiles;
using Xunit;

namespace Tests.AppTiles
{
    // GraphicsResources logs its set-up time through Toolkit.Logger.
    [Collection("Logger")]
    public class GraphicsResourcesTests
    {
        [Fact]
        public void FormattedColourParsesBack()
        {
            Color colour = Color.FromArgb(5, 171, 255);
            Color parsed = GraphicsResources.ParseColor(GraphicsResources.FormatColor(colour));
            Assert.Equal(colour.ToArgb(), parsed.ToArgb());
        }

        [Fact]
        public void LoadFontsLoadsTheShippedFonts()
        {
            GraphicsResources.LoadFonts();
            Assert.NotEqual(GraphicsResources.PrimaryFamily.Name, GraphicsResources.SecondaryFamily.Name);
            Assert.Equal(GraphicsResources.PrimaryFamily.Name, GraphicsResources.BoldFont12.FontFamily.Name);
        }
    }
}
