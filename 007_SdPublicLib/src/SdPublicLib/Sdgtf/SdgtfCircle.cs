/*
 * Holds a circle as a center, two axis vectors and a radius, set once by the constructor; the
 * array references are stored as given, without copying.
 */
namespace ElviDex.Public.Sdgtf
{
    internal class SdgtfCircle : ISdgtfCircle
    {
        public SdgtfCircle(float[] center, float[] xaxis, float[] yaxis, float radius)
        {
            Center = center;
            Xaxis = xaxis;
            Yaxis = yaxis;
            Radius = radius;
        }

        public float[] Center { get; private set; }
        public float[] Xaxis { get; private set; }
        public float[] Yaxis { get; private set; }
        public float Radius { get; private set; }
    }
}
