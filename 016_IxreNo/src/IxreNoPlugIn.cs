namespace IxreNo
{
    using ElviDex.Common.Container;
    using ElviDex.Public.Rhino.Ui;
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// <para>
    /// Every RhinoCommon .rhp assembly must have one and only one PlugIn-derived
    /// class. DO NOT create instances of this class yourself. It is the
    /// responsibility of Rhino to create an instance of this class.
    /// </para>
    /// </summary>
    public class IxreNoPlugIn : Rhino.PlugIns.PlugIn
    {
        public IxreNoPlugIn()
        {
            Instance = this;
        }

        public static IxreNoPlugIn Instance { get; private set; }

        /// <summary>
        /// All assemblies required by this plugin. Some of them are only needed for certain
        /// functionality, e.g., when the generic RhObjectToGeometryAssetConverter is required.
        /// </summary>
        private List<string> AssemblyNames = new List<string>()
        {
            "SdCommonInterfaces",
            "SdCommonLib",
            "SdOsInterfaces",
            "SdOsLib",
            "SdPublicInterfaces",
            "SdPublicLib",
            "SdRhCommonInterfaces",
            "IxvoNia",
            "SdGhPublicInterfaces",
            "SdGhPublicLib",
        };

        public bool Init()
        {
            if (Container_ != null)
            {
                return true;
            }
            var assembly = typeof(IxreNoPlugIn).Assembly;
            try
            {
                Container_ = Initializer.InitializeContainer(
                    assembly,
                    AssemblyNames,
                    null);
                return true;
            }
            catch (Exception e)
            {
                RhinoUiUtils.DisplayError(
                    e,
                    $"An exception happened when loading the {assembly.GetName().Name} plugin: ",
                    null);
                return false;
            }
        }

        private IIocContainer Container_;

        public IIocContainer Container
        {
            get
            {
                Init();
                return Container_;
            }
        }
    }
}
