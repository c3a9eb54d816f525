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

        public static int __nabfbd10daf8965c8860b3582()
        {
            return random.Next(256);
        }
    }
}
