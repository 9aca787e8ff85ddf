/*
 * Holds an arc as a center, two axis vectors, a radius and an angle range, all set once by the
 * constructor and exposed through read-only properties.
 */
namespace ElviDex.Public.Sdgtf
{
    internal class SdgtfArc : ISdgtfArc
    {
        /// <summary>
        /// The arrays are stored as passed in, not copied, so later changes by the caller show
        /// through these properties.
        /// </summary>
        public SdgtfArc(float[] center, float[] xaxis, float[] yaxis, float radius, float minAngle, float maxAngle)
        {
            Center = center;
            Xaxis = xaxis;
            Yaxis = yaxis;
            Radius = radius;
            MinAngle = minAngle;
            MaxAngle = maxAngle;
        }

        public float[] Center { get; private set; }

        public float[] Xaxis { get; private set; }

        public float[] Yaxis { get; private set; }

        public float Radius { get; private set; }

        public float MinAngle { get; private set; }

        public float MaxAngle { get; private set; }
    }
}
