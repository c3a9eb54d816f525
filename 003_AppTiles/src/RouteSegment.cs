using System;
using System.Drawing;

namespace App.Tiles
{
    /// <summary>
    /// A straight strip of width Thickness between two points, with round caps of the same diameter
    /// at both ends.
    /// </summary>
    public class RouteSegment
    {
        public Point2D StartPoint;
        public Point2D EndPoint;


        /// Largura do retângulo em metros.
        
        public double Thickness = 5;



        /// Construtor por ponto inicial e ponto final.
        
        /// <param name="start">ponto inicial.</param>
        /// <param name="end">ponto final.</param>
        /// <param name="thickness">largura do retângulo em metros.</param>
        public RouteSegment(Point2D start, Point2D end, double thickness)
        {

            StartPoint = start;
            EndPoint = end;
            Thickness = thickness;

        }



        /// Construtor por Origem, Azimutal e Comprimento.
        
        /// <param name="origin">ponto de origem.</param>
        /// <param name="azimuth">Azimutal em radianos.</param>
        /// <param name="length">comprimento do segmento.</param>
        /// <param name="thickness">largura do retângulo em metros.</param>

        public RouteSegment(Point2D origin, double azimuth, double length, double thickness)
        {

            StartPoint = origin;
            // azimuth is in radians, and length uses the same units as the point coordinates.
            EndPoint = StartPoint.MoveByPolar(azimuth * 180d / Math.PI, length);
            Thickness = thickness;

        }



        /// Desenhar um segmento de vetor
        
        /// <param name="graphics">gráfico para onde desenhar o vetor.</param>

        public void Draw(Graphics graphics, Brush brush, bool drawPoints)
        {

            double angle = StartPoint.AngleToDegrees(EndPoint);
            Point2D[] corners = new Point2D[4];

            // calcular os dois pontos paralelo das extremidades
            corners[0] = EndPoint.MoveByPolar(angle + 90d, (Thickness / 2d));
            corners[1] = StartPoint.MoveByPolar(angle + 90d, (Thickness / 2d));
            corners[2] = StartPoint.MoveByPolar(angle - 90d, (Thickness / 2d));
            corners[3] = EndPoint.MoveByPolar(angle - 90d, (Thickness / 2d));

            // desenha o quadrilatero
            Plotter.FillPolygon(graphics, corners, brush, false);
            // Caps have diameter Thickness, so they match the strip width. Ellipses use -Y because
            // point Y grows upward while the Graphics Y grows downward. The white dots are half
            // the diameter and must be drawn after the caps, or the caps would cover them.
            float size = (float)Thickness;

            // desenhar dois circulos nas ponta
            graphics.FillEllipse(brush, ((float)StartPoint.X - (size / 2f)), (((float)-StartPoint.Y) - (size / 2f)),
                size, size);

            graphics.FillEllipse(brush, ((float)EndPoint.X - (size / 2f)), (((float)-EndPoint.Y) - (size / 2f)), size, size);

            // criar dois circulos brancos no centro
            graphics.FillEllipse(Brushes.White, ((float)StartPoint.X - (size / 4f)), 
                (((float)-StartPoint.Y) - (size / 4f)), (size / 2f), (size / 2f));

            graphics.FillEllipse(Brushes.White, ((float)EndPoint.X - (size / 4f)),
                (((float)-EndPoint.Y) - (size / 4f)), (size / 2f), (size / 2f));


            // desenha peça Rota, caso inicializado
            if (drawPoints)
            {

                StartPoint.Draw(graphics, drawPoints);
                EndPoint.Draw(graphics, drawPoints);

            }

        }

    }
}
