/*
 * Holds a mutable list of Triangle3D items that can be emptied in place.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace App.Tiles
{
    /// <summary>
    /// Класс поверхностей.        
    /// </summary>    
    public class Scene
    {
        /// <summary>
        /// Public list. Clear empties this same instance, so any holder of a reference to it also
        /// sees it empty.
        /// </summary>
        public List<Triangle3D> Items = new List<Triangle3D>();
        public void Clear()
        {
            Items.Clear();
        }
        
    }    
}
