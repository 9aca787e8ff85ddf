/*
 * Builds one dependency container for the plug-in from its own assembly plus a fixed list of
 * assembly names, and hands it out through Container. Install and the Container getter both go
 * through Init, which returns at once when the field is already set. A successful build therefore
 * happens at most once. A failed attempt shows an error dialog, leaves the field null and is tried
 * again on the next access.
 */
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using ElviDex.Common.Container;
using ElviDex.Common.Container.Components;
using ElviDex.Public.Rhino.Ui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SdRhinoStargateClient
{
	internal static class SdRhStargateIocContainer
	{
        private static IIocContainer Container_;

		public static IIocContainer Install()
		{
			return Container;
		}

		/// <summary>
		/// Load all assemblies and install the containers.
		/// </summary>
		/// <returns>True if the initialization was successful, false otherwise.</returns>
		public static bool Init()
		{
            if (Container_ != null)
                return true;

            Assembly assembly = typeof(SdRhStargateIocContainer).Assembly;

            try
            {
                List<string> referencedAssemblyNames = assembly.GetReferencedAssemblies().Select(a => a.Name).ToList();
                referencedAssemblyNames.Sort();

                Container_ = Initializer.InitializeContainer(
                    assembly,
                    AssemblyNames,
                    null,
                    "librhino3dm_native",
                    true);

                return true;
            }
            catch (Exception ex1)
            {
                // On Windows with runtime major version 7 or later, the dialog adds advice to
                // switch Rhino's runtime. Any other platform or runtime gets the plain message.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.Version.Major >= 7)
                    RhinoUiUtils.DisplayError(ex1, $"An exception happened when loading the {assembly.GetName().Name} plugin. Please use the \"SetDotNetRuntime\" command of Rhino 8, switch toggle between .NET Framework and .NET 7, and try again.", null, null);
                else
                    RhinoUiUtils.DisplayError(ex1, $"An exception happened when loading the {assembly.GetName().Name} plugin: ", null, null);
            }

            // Reached only after the catch, so the field stays null and the next call to Init or
            // Container retries the build.
            return false;
		}

		public static IIocContainer Container
		{
            // Each read calls Init, so the first caller triggers loading. After a failed load this
            // returns null.
            get { Init(); return Container_; }
		}

		/// <summary>
		/// Names of the assemblies handed to the initializer together with the plug-in's own
		/// assembly.
		/// </summary>
		private static List<string> AssemblyNames { get; } = new List<string>()
		{
            "SdCommonInterfaces",
            "SdCommonLib",

			"SdOsInterfaces",

            "SdPublicInterfaces",
            "SdPublicLib",

            "SdTfInterfaces",
            "SdTfLib",

            "SdRhCommon3dmLib",
            "SdRhTfInterfaces",
            "SdRhTfLib",
            "SdRhCommonInterfaces",
            "IxvoNia",
            "SdTfSdPublicInterfaces",
            "SdTfSdPublicLib",

			"TalvoNor",
			"TalvoNor.SdTf"
		};
	}
}
