/*
 * Computes group information for the input and output components registered for a document and
 * stores it on the active definition's dataframe. Components are sorted by canvas pivot, by
 * ascending Y and then ascending X. Each component then gets an index floor one past the previous
 * component's index ceiling before its group info is read.
 */
using Grasshopper.Kernel;
using Newtonsoft.Json;
using ElviDexAppEditor.ViewModels;
using DalraDor.Editor;
using ElviDexSharedIO.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Utilities
{

    /// <summary>
    /// This service computes the group information of the input and output components
    /// and passes it to the active definition.
    /// </summary>
    public class ParameterGroupingServiceSingleton : IParameterGroupingService
    {
        /// <summary>
        /// The editor instance
        /// </summary>
        public IEditorInstance EditorInstance { private get; set; }

        private Dictionary<Guid, SdIoGroupInfo> ParseIoGroupInformation<T>(List<T> components) where T : SdEditorComponentBase
        {
            // Example: pivots (10,50), (0,50) and (5,20) sort as (5,20), (0,50), (10,50).
            var groups = components
                ?.Where(o => true)
                .OrderBy(c => c.Attributes.Pivot.Y)
                .ThenBy(c => c.Attributes.Pivot.X)
                .ToList();

            var dict = new Dictionary<Guid, SdIoGroupInfo>();
            var lastIndexCeiling = 0;

            // When the registry returned null, groups is null and the lifted comparison against a
            // null Count is false, so an empty dictionary comes back.
            for (int i = 0; i < groups?.Count(); i++)
            {
                // The floors chain: if the first component gets floor 0 and reports ceiling 2, the
                // second gets floor 3.
                groups[i].IndexFloor = lastIndexCeiling;
                lastIndexCeiling = groups[i].IndexCeiling + 1;
                // The sorted position i is passed in, so group order follows canvas position.
                var group = groups[i].GetGroupInfo(i);
                // Only the first group seen for a GUID is kept; later ones with the same GUID are
                // ignored.
                if (!dict.ContainsKey(group.Guid))
                    dict.Add(group.Guid, group);
            }

            return dict;
        }

        /// <inheritdoc />
        public void UpdateGroupInformation(GH_Document doc)
        {
            // Without an active definition or document, the existing group information is left
            // untouched.
            if (EditorInstance.ActiveDefinition != null && doc != null)
            {
                EditorInstance.ActiveDefinition.Dataframe.InputGroups = ParseIoGroupInformation(SdForGhIocContainer.SdEditorComponentRegistry.GetInputs(doc.DocumentID));
                EditorInstance.ActiveDefinition.Dataframe.OutputGroups = ParseIoGroupInformation(SdForGhIocContainer.SdEditorComponentRegistry.GetOutputs(doc.DocumentID));
            }
        }
    }
}
