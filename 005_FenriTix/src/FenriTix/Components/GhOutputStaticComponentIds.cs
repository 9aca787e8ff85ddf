using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Checker;
using System;

namespace ElviDex.Public.Grasshopper.Components
{
    /// <summary>
    /// Static class to support the handling for ElviDex components with output functionalities.
    /// </summary>
    public static class GhOutputStaticComponentIds
    {
        #region Relevant component IDs

        /// <summary>
        /// Identifier of the value component as introduced in glTF v1.
        /// </summary>
        public static Guid ELVIDEX_VALUE_COMPONENT_ID = new Guid("{5954ECDE-7719-48EA-A71C-8A0507E98D18}");
        /// <summary>
        /// The identifier of the now obsolete glTF v1 material component in Grasshopper.
        /// <para>Component:  SdPublicGrasshopper.GAC.SdDisplayGeometryWithGlTFMaterialComponent</para>
        /// <para>Name:       ElviDex Gltf1 Material</para>
        /// <para>Edit date:  2021/12/16</para>
        /// </summary>
        public static Guid ELVIDEX_OBSOLETE_MATERIAL_COMPONENT_ID = new Guid("{84085bd0-df51-4e76-a80e-acd30db288b8}");
        /// <summary>
        /// The identifier of the now obsolete glTF v1 texture material component in Grasshopper.
        /// <para>Component:  SdPublicGrasshopper.GAC.SdDisplayGeometryWithGlTFTextureMaterialComponent</para>
        /// <para>Name:       Texture ElviDex Gltf 1</para>
        /// <para>Edit date:  2021/12/16</para>
        /// </summary>
        public static Guid ELVIDEX_OBSOLETE_TEXTURE_MATERIAL_COMPONENT_ID = new Guid("{02ECA08C-1BBD-4C8B-8FD6-A8A9E809BE8B}");
        /// <summary>
        /// The identifier of the now obsolete glTF v1 custom material component in Grasshopper.
        /// <para>Component:  SdPublicGrasshopper.GAC.SdDisplayGeometryWithGlTFCustomMaterialComponent</para>
        /// <para>Name:       Custom ElviDex Gltf 1</para>
        /// <para>Edit date:  2021/12/16</para>
        /// </summary>
        public static Guid ELVIDEX_OBSOLETE_CUSTOM_MATERIAL_COMPONENT_ID = new Guid("{167ED520-9899-47A5-B93F-54EDE376E87C}");
        /// <summary>
        /// The identifier none esisting glTF v1 component in Grasshopper.
        /// <para>Component:  SdPublicGrasshopper.GAC.SdDisplayCustomMaterialExternalGeometryComponent</para>
        /// <para>Name:       Custom glTF 1 Display External</para>
        /// <para>Reason:     Component never existed as released version.</para>
        /// </summary>
        public static Guid ELVIDEX_OBSOLETE_CUSTOM_MATERIAL_EXTERNAL_GEOMETRY_COMPONENT_ID = new Guid("{BD281132-A143-498B-9B8D-E7D2641FEEE2}");
        /// <summary>
        /// The identifier of the none esisting glTF v1 texture component in Grasshopper.
        /// <para>Component:  SdPublicGrasshopper.GAC.SdDisplayTextureMaterialExternalGeometryComponent</para>
        /// <para>Name:       Texture glTF 1 Display External</para>
        /// <para>Reason:     Component never existed as released version.</para>
        /// </summary>
        public static Guid ELVIDEX_OBSOLETE_TEXTURE_MATERIAL_EXTERNAL_GEOMETRY_COMPONENT_ID = new Guid("{A9DF5522-1F15-4903-B9DB-E3A7384B3D32}");
        /// <summary>
        /// The identifier of the glTF v1 display component.
        /// <para>Component:  SdPublicGrasshopper.GAC.SdDisplayGeometryWithGlTFDirectComponent</para>
        /// <para>Name:       ElviDex Gltf 1 Display</para>
        /// <para>Edit date:  2020/06/25</para>
        /// </summary>
        public static Guid ELVIDEX_DISPLAY_GEOMETRY_COMPONENT_ID = new Guid("{67D76570-F864-485B-BB22-373D1FB1B62C}");
        /// <summary>
        /// The identifier of the none esisting glTF v1 external component in Grasshopper.
        /// <para>Component:  SdPublicGrasshopper.GAC.SdDisplayGeometryWithGlTFDirectExternalComponent</para>
        /// <para>Name:       glTF 1 Display External</para>
        /// <para>Reason:     Component never existed as released version.</para>
        /// </summary>
        public static Guid ELVIDEX_DISPLAY_EXTERNAL_GEOMETRY_COMPONENT_ID = new Guid("{1711F75F-9C10-4E0C-860D-853E715510B5}");
        /// <summary>
        /// The identifier of the native Grasshopper preview component also supporting glTF v1 output.
        /// <para>Component:  SdPublicGrasshopper.GAC.SdDisplayPreviewButtonComponent</para>
        /// <para>Name:       Preview</para>
        /// <para>Edit date:  2020/05/21</para>
        /// </summary>
        public static Guid GH_CUSTOM_PREVIEW_COMPONENT_ID = new Guid("{537b0419-bbc2-4ff4-bf08-afe526367b2c}");

        /// <summary>
        /// The identifier of the integrated glTF v2 output component.
        /// <para>Component:  SdPublicGrasshopper.GAC.SdOutputComponent</para>
        /// <para>Name:       ElviDex Output</para>
        /// <para>Edit date:  2022/09/07</para>
        /// </summary>
        public static Guid ELVIDEX_IDE_OUTPUT_COMPONENT_ID = new Guid("{e6558047-4526-406d-ab7e-08e05f7c789d}");
        /// <summary>
        /// The identifier of the decprecated glTF v2 single output component.
        /// <para>Component:  SdPublicGrasshopper.OS.SdDisplayGeometryWithGlTF2SingleComponent</para>
        /// <para>Name:       Display ElviDex glTF</para>
        /// <para>Edit date:  2024/09/09</para>
        /// <para>Obsolete:   2024/09/09</para>
        /// </summary>
        public static Guid ELVIDEX_OBSOLETE_DISPLAY_GEOMETRY_SINGLE_GLTF2_COMPONENT_ID = new Guid("{8642DF1C-9A40-48C4-9F8B-CD30D1B54290}");
        /// <summary>
        /// The identifier of the decprecated glTF v2 hierarchical output component.
        /// <para>Component:  SdPublicGrasshopper.OS.SdDisplayGeometryWithGlTF2HierarchicalComponent</para>
        /// <para>Name:       Display ElviDex glTF Hierarchical</para>
        /// <para>Edit date:  2024/09/09</para>
        /// <para>Obsolete:   2024/09/09</para>
        /// </summary>
        public static Guid ELVIDEX_OBSOLETE_DISPLAY_GEOMETRY_HIERARCHICAL_GLTF2_COMPONENT_ID = new Guid("{8E260F04-39C4-48A1-9B8C-BBEC04A7088B}");
        /// <summary>
        /// The identifier of the glTF v2 hierarchical output component.
        /// <para>Component:  SdPublicGrasshopper.OS.SdDisplayGeometryWithGltfGenericHierarchicalComponent</para>
        /// <para>Name:       Display ElviDex glTF</para>
        /// <para>Edit date:  2024/04/16</para>
        /// </summary>
        public static Guid ELVIDEX_DISPLAY_GEOMETRY_HIERARCHICAL_GLTF2_COMPONENT_ID = new Guid("{2CA4E724-A44F-4345-B9A1-9AAA1EE5E2C6}");
        #endregion

        /// <summary>
        /// Method determining if the provided component provides glTF v1 relevant output functionalities.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <returns>The outcome of the test.</returns>
        public static bool IsGltfV1DisplayComponent(IGH_DocumentObject obj)
        {
            // A null obj throws a NullReferenceException here rather than returning false. The
            // test looks only at the component id, not at the object's type, so any document
            // object reporting one of these ids matches.
            Guid guid = obj.ComponentGuid;

            // Only ids of components that shipped count here. The three ids for external-geometry
            // components that never existed as released versions are left out, and so is the value
            // component id, so objects carrying those ids return false. The native preview id is
            // included because that component also produces glTF v1 output.
            return
                guid == ELVIDEX_OBSOLETE_MATERIAL_COMPONENT_ID ||
                guid == ELVIDEX_OBSOLETE_TEXTURE_MATERIAL_COMPONENT_ID ||
                guid == ELVIDEX_OBSOLETE_CUSTOM_MATERIAL_COMPONENT_ID ||
                guid == ELVIDEX_DISPLAY_GEOMETRY_COMPONENT_ID ||
                guid == GH_CUSTOM_PREVIEW_COMPONENT_ID;
        }

        /// <summary>
        /// Method determining if the provided component provides glTF v2 relevant output functionalities.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <returns>The outcome of the test.</returns>
        public static bool IsGltfV2Component(IGH_DocumentObject obj)
        {
            // As in the v1 check, a null obj throws here instead of returning false. Matching is
            // by component id alone, so deprecated and current v2 components are treated the same.
            Guid guid = obj.ComponentGuid;

            // The obsolete single and hierarchical ids stay in this list so that documents still
            // holding those deprecated components are reported as having glTF v2 output. None of
            // these ids appears in the v1 check, so an object matches at most one of the two
            // tests. Guid equality compares the 128-bit value, so the mixed upper and lower case
            // in the literals has no effect on matching.
            return
                guid == ELVIDEX_IDE_OUTPUT_COMPONENT_ID ||
                guid == ELVIDEX_OBSOLETE_DISPLAY_GEOMETRY_SINGLE_GLTF2_COMPONENT_ID ||
                guid == ELVIDEX_OBSOLETE_DISPLAY_GEOMETRY_HIERARCHICAL_GLTF2_COMPONENT_ID ||
                guid == ELVIDEX_DISPLAY_GEOMETRY_HIERARCHICAL_GLTF2_COMPONENT_ID;
        }
    }
}
