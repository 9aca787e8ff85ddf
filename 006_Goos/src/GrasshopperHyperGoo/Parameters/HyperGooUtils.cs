/*
 * Turns a plain Grasshopper goo value plus a set of attributes into the matching hyper wrapper
 * type. There are three TryCreateHyperGoo overloads. They take the attributes as a string-to-goo
 * dictionary, as an ISdGhObjectAttributes, or as an SdObjectAttributesGoo. The first two convert
 * their input step by step and hand off to the last, which alone picks the wrapper by type. The
 * Create methods build the attribute objects used along that path, and the dictionary overload
 * relies on one of them. The SdCommonComponentsFactory property can be set from outside but can
 * only be read inside the class.
 */
using Grasshopper.Kernel.Types;
using ElviDex.Common;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.Parameters
{
    /// <summary>
    /// Singleton class to create Hypergoo instances.
    /// Dependencies are injected.
    /// </summary>
    public class HyperGooUtilsSingleton : IHyperGooUtils
    {
        /// <summary>
        /// Gets or sets the <see cref="ISdCommonComponentsFactory"/>
        /// used to create the <see cref="IHyperParameter"/> instances.
        /// </summary>
        public ISdCommonComponentsFactory SdCommonComponentsFactory { private get; set; }

        /// <inheritdoc />
        public bool TryCreateHyperGoo(
            IGH_Goo objectIn,
            IDictionary<string, IGH_Goo> attributes,
            out IHyperGoo objectOut)
        {
            // The dictionary is turned into attributes before objectIn is checked, so a null input
            // still builds an attribute object before the final overload returns false.
            return TryCreateHyperGoo(
                objectIn,
                CreateSdGhObjectAttributes(attributes),
                out objectOut);
        }

        /// <inheritdoc />
        public bool TryCreateHyperGoo(
            IGH_Goo objectIn,
            Attributes.ISdGhObjectAttributes attributes,
            out IHyperGoo objectOut)
        {
            // Wraps the attributes into an SdObjectAttributesGoo so that every path ends in the
            // overload below, which holds the only type dispatch.
            return TryCreateHyperGoo(objectIn, new SdObjectAttributesGoo(attributes), out objectOut);
        }

        /// <inheritdoc />
        public bool TryCreateHyperGoo(
            IGH_Goo objectIn,
            SdObjectAttributesGoo attributes,
            out IHyperGoo objectOut)
        {
            // An out parameter must be assigned on every path, and every false return comes after
            // this line, so callers that get false always see objectOut as null.
            objectOut = null;
            // A null input yields false rather than an exception.
            if (objectIn == null)
                return false;

            // The tests run top to bottom and the first match wins, so an instance of a subclass
            // of a listed type gets that type's wrapper. Reordering the checks can change which
            // wrapper is built when two types are related. The same attributes argument is passed
            // to whichever wrapper constructor runs.
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Mesh goomesh)
            {
                objectOut = new HyperMesh(goomesh, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Point goopoint)
            {
                objectOut = new HyperPoint(goopoint, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Box goobox)
            {
                objectOut = new HyperBox(goobox, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Arc goearc)
            {
                objectOut = new HyperArc(goearc, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Circle goocircle)
            {
                objectOut = new HyperCircle(goocircle, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Line goeline)
            {
                objectOut = new HyperLine(goeline, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Rectangle gorectangle)
            {
                objectOut = new HyperRectangle(gorectangle, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Curve gocurve)
            {
                objectOut = new HyperCurve(gocurve, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Brep gobrep)
            {
                objectOut = new HyperBrep(gobrep, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_SubD goosubd)
            {
                objectOut = new HyperSubD(goosubd, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Extrusion groextrusion)
            {
                objectOut = new HyperExtrusion(groextrusion, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_AngularDimension gohyperangulardimension)
            {
                objectOut = new HyperAngularDimension(gohyperangulardimension, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Centermark gohypercentermark)
            {
                objectOut = new HyperCenterMark(gohypercentermark, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Hatch gohyperhatch)
            {
                objectOut = new HyperHatch(gohyperhatch, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Leader gohyperleader)
            {
                objectOut = new HyperLeader(gohyperleader, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_LinearDimension gohyperlineardimension)
            {
                objectOut = new HyperLinearDimension(gohyperlineardimension, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_OrdinateDimension gohyperordinatedimension)
            {
                objectOut = new HyperOrdinateDimension(gohyperordinatedimension, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_RadialDimension gohyperradialdimension)
            {
                objectOut = new HyperRadialDimension(gohyperradialdimension, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_TextDot gohyperTextDot)
            {
                objectOut = new HyperTextDot(gohyperTextDot, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_TextEntity gohyperTextEntity)
            {
                objectOut = new HyperTextEntity(gohyperTextEntity, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Plane gohyperTextEntityPlane)
            {
                objectOut = new HyperPlane(gohyperTextEntityPlane, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Surface goohypersurface)
            {
                objectOut = new HyperSurface(goohypersurface, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Vector goohypervector)
            {
                objectOut = new HyperVector(goohypervector, attributes);
                return true;
            }

            //###### Base Data Types ######
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Number goohypernumber)
            {
                // HyperNumber derives from GH_Number, so an existing HyperNumber passed in matches
                // here. It produces a new HyperNumber around its Value, and the new wrapper
                // carries only the given attributes, not the old ones.
                objectOut = new HyperNumber(goohypernumber, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Integer goohyperint)
            {
                objectOut = new HyperInteger(goohyperint, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_Boolean goohyperbool)
            {
                objectOut = new HyperBoolean(goohyperbool, attributes);
                return true;
            }
            if (objectIn is global::Grasshopper.Kernel.Types.GH_String goohyperstring)
            {
                objectOut = new HyperString(goohyperstring, attributes);
                return true;
            }

            //###### Rhino Bitmap #######
            if (objectIn is GrasshopperBitmapGoo gohyperbitmap)
            {
                // HyperBitmap derives from GrasshopperBitmapGoo, so a HyperBitmap input also lands
                // here and is rewrapped with the new attributes.
                objectOut = new HyperBitmap(gohyperbitmap, attributes);
                return true;
            }

            //###### Rhino Object Wrapper #######
            if (objectIn is GH_ObjectWrapper gohyperobjectwrapper)
            {
                // This test comes after every specific type, so it only catches GH_ObjectWrapper
                // values that matched none of the checks above.
                objectOut = new HyperObjectWrapper(gohyperobjectwrapper, attributes);
                return true;
            }

            // Any other goo type, for example a GH_Colour value, has no hyper wrapper here, and
            // the call returns false with objectOut null.
            return false;
        }

        /// <inheritdoc />
        public ElviDex.Public.Grasshopper.Attributes.ISdGhObjectAttributes CreateSdGhObjectAttributes()
        {
            // Builds an SdGhObjectAttributes with its parameterless constructor and returns it
            // typed as the interface. Each call makes a new instance.
            return new ElviDex.Public.Grasshopper.Attributes.SdGhObjectAttributes() as ElviDex.Public.Grasshopper.Attributes.ISdGhObjectAttributes;
        }

        /// <inheritdoc />
        public Attributes.ISdGhObjectAttributes CreateSdGhObjectAttributes(
            IDictionary<string, IGH_Goo> attributes)
        {
            // Hands the dictionary to the SdGhObjectAttributes constructor. The dictionary
            // overload of TryCreateHyperGoo gets its attributes from here.
            return new ElviDex.Public.Grasshopper.Attributes.SdGhObjectAttributes(attributes) as ElviDex.Public.Grasshopper.Attributes.ISdGhObjectAttributes;
        }

        /// <inheritdoc />
        public SdObjectAttributesGoo CreateSdObjectAttributesGoo(
            IDictionary<string, IGH_Goo> attributes)
        {
            // Combines the two conversion steps that the dictionary path of TryCreateHyperGoo
            // takes, for callers that want the attributes goo without a value to wrap.
            return new SdObjectAttributesGoo(CreateSdGhObjectAttributes(attributes));
        }
    }
}
