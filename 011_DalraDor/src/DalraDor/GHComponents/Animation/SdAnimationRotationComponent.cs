/*
 * Builds a rotation animation from an angle, a pivot point and an axis, and outputs it wrapped in
 * an SdAnimationGoo. SolveInstanceBase from the base class supplies the animation object, and
 * nothing is output when it returns null. The angle, read in radians, is stored in degrees under
 * "rotationDegree". The pivot and axis are each stored as an (X, Y, Z) tuple of doubles.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Misc;

namespace DalraDor.Animation
{
    public class SdAnimationRotationComponent : SdAnimationComponentBase
    {

        /// <summary>
        /// Parameter indices returned by pManager at registration; SolveInstance reads inputs
        /// through them, so they must be set before any solve.
        /// </summary>
        private int _idx_inp_angle;
        private int _idx_inp_center;
        private int _idx_inp_axis;

        public SdAnimationRotationComponent() :
            base("Rotation Animation", "RotAnim", "Define a rotation animation object.")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            _idx_inp_angle = pManager.AddNumberParameter(
                "Angle",
                "A", 
                "", 
                GH_ParamAccess.item, 
                Math.PI / 2.0);
            _idx_inp_center = pManager.AddPointParameter(
                "Center", 
                "C", 
                "", 
                GH_ParamAccess.item, 
                new Point3d(0, 0, 0));
            _idx_inp_axis = pManager.AddVectorParameter(
                "Axis", 
                "X", 
                "", 
                GH_ParamAccess.item,
                new Vector3d(0, 0, 1));
            // The base inputs are registered after the three rotation inputs, so Angle, Center and
            // Axis take the first input slots.
            base.RegisterInputParams(pManager);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // A null result ends the solve without setting the animation output.
            var anim = SolveInstanceBase(DA);
            if (anim == null)
                return;

            // The local value matches the parameter default and is kept only if GetData reads
            // nothing.
            double angle = Math.PI / 2.0;
            DA.GetData(_idx_inp_angle, ref angle);
            // Converts radians to degrees. For example, the default π/2 gives 180 × (π/2) / π =
            // 90.
            anim.AddProperty(anim.PropertyFactory.Double(
                "rotationDegree",
                180.0 * angle / Math.PI));

            Point3d center = new Point3d(0, 0, 0);
            DA.GetData(_idx_inp_center, ref center);
            // The point is passed as a plain three-double tuple rather than a Point3d.
            anim.AddProperty(anim.PropertyFactory.Object(
                "pivot",
                (center.X, center.Y, center.Z)));

            // This zero vector is kept only when GetData returns false. Otherwise the input's own
            // default of (0, 0, 1) arrives through GetData.
            Vector3d axis = new Vector3d(0, 0, 0);
            DA.GetData(_idx_inp_axis, ref axis);
            anim.AddProperty(anim.PropertyFactory.Object(
                "rotationAxis",
                (axis.X, axis.Y, axis.Z)));

            // The output index comes from the base class, which registers the animation output.
            DA.SetData(_idx_outp_animation, new SdAnimationGoo(anim));
        }

        protected override System.Drawing.Bitmap Icon
        {
            get => Properties.Resources.RotateAnim_24;
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("20D0B872-EFEA-46F8-A718-B77DA9B98889"); }
        }
    }
}
