using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Runtime;
using ElviDex.Common.Attributes;
using ElviDex.Public.Grasshopper.Attributes;
using ElviDex.Public.Material;
using Point = Rhino.Geometry.Point;

namespace ElviDex.Public.Grasshopper.Utilities
{
    public interface IGhCasting
    {
        /// <summary>
        /// Extracts material information from an IGH_Goos attributes
        /// </summary>
        /// <param name="attributes">attributes, might be null</param>
        /// <param name="foundMaterial">corresponding material, might be null</param>
        /// <param name="fallbackToColorAttribute">used by output components</param>
        bool TryGetMaterialFromAttributes(
            ISdGhObjectAttributes attributes,
            out IMaterial foundMaterial,
            bool fallbackToColorAttribute = true);


        /// <summary>
        /// Extracts an affine transform from an IGH_Goos attributes
        /// </summary>
        /// <param name="attributes">attributes, might be null</param>
        /// <param name="foundTransforms">extracted transform, might be null</param>
        bool TryGetTransformFromAttributes(
            ISdGhObjectAttributes attributes,
            out HashSet<Transform> foundTransforms);

        bool TryGetTransformFromAttributes(
            IGH_Goo goo, 
            out HashSet<Transform> foundTransforms);

        /// <summary>
        /// Extracts an attribute from the hidden placeholder
        /// </summary>
        /// <param name="goo">goo object with attribute</param>
        /// <param name="att">attribute to be extracted</param>
        bool TryExtractHyperAttribute(
            IGH_Goo goo,
            out ISdGhObjectAttributes att);


        /// <summary>
        /// Tries to cast all attribute values from Grasshopper Params to any known basic type
        /// </summary>
        /// <returns>false if no casting could be done</returns>
        bool CastAttributeValuesToNonGhTypes(ISdGhObjectAttributes att_in, out ISdObjectAttributes att_out);

        bool CastAttributeValuesToGhTypes(ISdObjectAttributes att_in, out ISdGhObjectAttributes att_out);



        // ####################################################################################################
        // Grasshopper-Rhino3D conversions



        /// <summary>
        /// Wraps the given geometries recursively. The lambda has to recursively submit any geometry here 
        /// which should be wrapped as a grasshopper geometry.
        ///
        /// Default is limited to sub classes of GH_GeometricGoo. The lambda which can be used to handle
        /// the case that objectIn represents a non-geometric, custom datatype with inner geometries.
        /// </summary>
        /// <returns>true on success</returns>
        bool WrapObjectForGrasshopper(
            object objectIn,
            ref IGH_Goo objectOut);

        /// <summary>
        /// This is a trimmed down version of Grasshopper.Kernel.Parameters.Param_GenericObject
        /// .GetInputTree :-)
        /// </summary>
        /// <param name="structure">any structure that implements IGH_Structure</param>
        /// <param name="bIncludeNulls">option to include null branches</param>
        /// <typeparam name="T">the expected type of goos, e.g. GH_point</typeparam>
        GH_Structure<T> TryCastGhStructure<T>(
            IGH_Structure structure,
            bool bIncludeNulls)
            where T : IGH_Goo, new();

        /// <summary>
        /// This is a trimmed down version of Grasshopper.Kernel.Parameters.Param_GenericObject
        /// .GetInputTree :-)
        /// </summary>
        /// <param name="p">output param to populate</param>
        /// <param name="ghStructure">structure populated with e.g. GH_point instances</param>
        /// <typeparam name="T">the expected type of goos, e.g. GH_point</typeparam>
        bool PopulateParamPersistent<T>(
            IGH_Param p, 
            GH_Structure<IGH_Goo> ghStructure)
            where T : class, IGH_Goo, new();

        /// <summary>
        /// This is a trimmed down version of Grasshopper.Kernel.Parameters.Param_GenericObject
        /// .GetInputTree :-)
        /// </summary>
        /// <param name="param">output param to populate</param>
        /// <param name="ghStructure">structure populated with e.g. GH_point instances</param>
        /// <param name="fallbackToVolatileData">
        /// workaround which encapsulates buggy default behavior of grasshopper outputs:
        /// by default, outputs are volatile all the time. leaving the component once will lead the next
        /// IGH_DataAccess Retrieve method to return an empty result, which results in a hidden parameter without 'persistent data'
        /// </param>
        bool PopulateParamPersistent(
            IGH_Param param, 
            GH_Structure<IGH_Goo> ghStructure,
            bool fallbackToVolatileData);

        bool PopulateParamPersistentWithString(IGH_Param param, string value);

        bool PopulateParamPersistent<Tgoo>(
            IGH_Param param,
            Tgoo goo) where Tgoo : IGH_Goo;

        // ####################################################################################################
        // referencing <-> value objects



        /// <summary>
        /// Maps an Iigh_goo input containing references into an output containing plain references of the desired type
        /// </summary>
        bool GetRhRuntimeCommonObjFromGhObject(
            object objectIn,
            ref CommonObject objectOut);

        // ####################################################################################################
        // Generic Unwrappers

        /// <summary>
        /// Grasshopper has 'ghost' objects which are wrapped for the sake of JSON (de-) serialization.
        ///
        /// Maps an Iigh_goo input into an output containing it's value (Value) member
        /// </summary>
        bool UnwrapObjectFromGrasshopper(object objectIn, ref object objectOut);


        /// <summary>
        /// in some cases, grasshopper deserializes json with included Object members
        /// into IGH_Goo structures recovering original values with JValues where needed
        /// </summary>
        IGH_Goo UnwrapNewtonsoftJsonObjects(IGH_Goo goo);
    }
}
