using System;

namespace App.Tiles
{
    /// <summary>
    /// The random source behind GraphicsResources' random colours: making one reseeds it, and the
    /// static method gives a colour component from 0 to 255.
    /// </summary>
    public class Rouge
    {
        private static Random random = new Random();

        public Rouge()
        {
            random = new Random(Guid.NewGuid().GetHashCode());
        }

        public static int NextComponent()
        {
            return random.Next(256);
        }
    }
}
