using Grasshopper.Kernel;
using System.Drawing;

namespace CyroNor.Service
{
    public static class GhComponentExtensions
    {
        private const float Gap = 20f;

        /// <summary>
        /// The pivot (the centre) that places an object left of the component's input, level with that input.
        /// </summary>
        public static PointF CalculateCenter(this GH_Component component, IGH_DocumentObject obj, int inputIndex)
        {
            var input = component.Params.Input[inputIndex].Attributes.Bounds;
            var bounds = obj.Attributes.Bounds;
            return new PointF(input.Left - Gap - bounds.Width / 2, input.Top + input.Height / 2);
        }
    }
}
