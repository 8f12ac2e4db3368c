using System;
using System.Drawing;

namespace ToolBoxCtrl
{
    public static class Extensions
    {
        /// <summary>
        /// Integer division rounds down. A rectangle at 10,20 of size 5x5 has its centre at 12,22.
        /// </summary>
        public static Point RectCentre(this Rectangle rect)
        {
            return new Point { X = rect.Left + rect.Width / 2, Y = rect.Top + rect.Height / 2 };
        }

        /// <summary>
        /// Euclidean distance, truncated to an int. A point 3 and 4 away gives 5; 1 and 1 gives 1.
        /// </summary>
        public static int DistanceFromCentre(this Rectangle rect, Point ptHit)
        {
            int nYVal = 0;
            Point ptCentre = RectCentre(rect);
            int nXVal = ptCentre.X > ptHit.X ? ptCentre.X - ptHit.X : ptHit.X - ptCentre.X;     //Calc the distance for the x and the y
            nYVal = ptCentre.Y > ptHit.Y ? ptCentre.Y - ptHit.Y : ptHit.Y - ptCentre.Y;

            return (int)(Math.Sqrt(Math.Pow(nXVal, 2) + Math.Pow(nYVal, 2)));           //get the distance using the pythagorean theorem
        }
    }
}
