using System;

namespace ElviDex.Public.Grasshopper
{
    /// <summary>
    /// Class containing the static component ids of the ElviDex Grasshopper parameter (input, output, etc.) components
    /// making it easier for new components to register the component IDs of older ElviDex components.
    /// </summary>
    public static class GhParameterStaticComponentIds
    {
        #region Auxillary

        /// <summary>
        /// The Guid for the Selection Input Ghopper Component.
        /// </summary>
        public static Guid ELVIDEX_SELECTIONINPUT_COMPONENT_ID => new Guid("{60D6DBF2-B7BB-4820-B234-27BF34C07FD7}");

        /// <summary>
        /// The Guid for the Gumball Input Ghopper Component.
        /// </summary>
        public static Guid ELVIDEX_GUMBALLINPUT_COMPONENT_ID => new Guid("{7337228C-DBBD-4A83-A233-645B9C47ED7E}");

        /// <summary>
        /// The Guid for the Points Input Ghopper Component.
        /// </summary>
        public static Guid ELVIDEX_POINTSINPUT_COMPONENT_ID => new Guid("{F9DFB4C8-73CC-4B45-9EE9-84917B86BA3C}");
        #endregion


        #region Inputs
        /// <summary>
        /// The Guid for the Text input Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_TEXTINPUT_COMPONENT_ID = new Guid("{41143278-815A-4446-AAD9-CADA57D33200}");
        /// <summary>
        /// The Guid for the Secret Input Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_SECRETINPUT_COMPONENT_ID = new Guid("{CFC623E5-C4ED-4F85-BFBB-87AEEC15FE1B}");
        /// <summary>
        /// The Guid for the Image Input Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_IMAGEINPUT_COMPONENT_ID = new Guid("{BAC60014-94DE-4C39-8FBC-0D89D6C645D0}");
        /// <summary>
        /// The new Guid for the Image Input Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_IMAGEINPUT_COMPONENT_ID_2 = new Guid("4898CEE7-C503-4A69-BCED-9B785296C27F");
        /// <summary>
        /// The Guid for the Textfile Input Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_TEXTFILEINPUT_COMPONENT_ID = new Guid("{F292BDE9-05B9-42BE-A614-100D86B11A7A}");
        /// <summary>
        /// The new Guid for the Textfile Input Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_TEXTFILEINPUT_COMPONENT_ID_2 = new Guid("4681A95E-EA17-4D21-83ED-F558C41EB67F");
        /// <summary>
        /// The Guid for the Geometry Input Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_GEOMETRYINPUT_COMPONENT_ID = new Guid("{3A218AF7-6299-400F-8CCB-CE33F1811AA6}");
        /// <summary>
        /// The Guid for the Geometry Input Grasshopper Component (Rhino5).
        /// </summary>
        public static Guid ELVIDEX_GEOMETRYINPUT_COMPONENT_ID_2 = new Guid("{12C11D64-E7DC-4F34-AAAE-0F5E7B569CF7}");
        /// <summary>
        /// The new Guid for the Geometry Input Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_GEOMETRYINPUT_COMPONENT_ID_3 = new Guid("3D54FFF7-53E9-41DE-9C9B-98BF1FA4497E");
        /// <summary>
        /// The Guid for the Geometry Import Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_GEOMETRYIMPORT_COMPONENT_ID = new Guid("{396f6bb6-7ee7-4006-8fad-fd2e638ab67d}");
        /// <summary>
        /// The Guid for the Geometry Import Grasshopper Component (Rhino5).
        /// </summary>
        public static Guid ELVIDEX_GEOMETRYIMPORT_COMPONENT_ID_2 = new Guid("{45bcfc6c-6fc6-4095-966f-094398a077da}");
        /// <summary>
        /// The new Guid for the Geometry Import Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_GEOMETRYIMPORT_COMPONENT_ID_3 = new Guid("A42D8653-AC54-4352-BA32-EC7EFFB2F647");
        /// <summary>
        /// The Guid for the Stream Input Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_STREAMINPUT_COMPONENT_ID = new Guid("EFEA9ED1-3B7E-4C53-A27B-95574F747A5F");
        /// <summary>
        /// The new Guid for the Stream Input Grasshopper Component.
        /// </summary>
        public static Guid ELVIDEX_STREAMINPUT_COMPONENT_ID_2 = new Guid("4B42FA70-E99A-4BC2-B44F-3779CB98BDCD");
        /// <summary>
        /// The Guid for the Grasshopper Clock Component.
        /// This component can be used to get the current time as a Grasshopper input as text.
        /// </summary>
        public static Guid GRASSHOPPER_CLOCK_COMPONENT_ID = new Guid("{f8a94819-1e2b-4d67-9100-9e983ac493cc}");
        /// <summary>
        /// The Guid for the Grasshopper Calendar Component.
        /// This component can be used to get a date as grasshopper input as text.
        /// </summary>
        public static Guid GRASSHOPPER_CALENDAR_COMPONENT_ID = new Guid("{ab898d46-b8b3-4ed5-b28f-4f8047920262}");
        /// <summary>
        /// The Guid for the Grasshopper Merge Component.
        /// This component can be used to concatenate human readable text inputs on a per line basis.
        /// </summary>
        public static Guid GRASSHOPPER_MERGE_COMPONENT_ID = new Guid("3cadddef-1e2b-4c09-9390-0e8f78f7609f");

        /// <summary>
        /// The Guid for the Grasshopper IDE Input Component
        /// </summary>
        public static Guid ELVIDEX_IDE_INPUT_COMPONENT_ID = new Guid("{d3a9efdf-5afe-4555-bcc5-78cd78ef0dd6}");
        #endregion
    }
}
