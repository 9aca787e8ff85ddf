/*
 * Builds a Grasshopper component base whose inputs and outputs come from one numbered list of
 * template parameters, which CreateTemplateParameter creates and TotalParamCount counts. Any
 * subset can be shown or hidden while each visible parameter keeps its template index. That index
 * is recovered from the parameter's name through a per-type cache. Grasshopper's
 * variable-parameter callbacks, the context menu, the canvas buttons and the data helpers all work
 * through this mapping. Removability and default visibility come from the templates' Optional
 * flags and the DefaultVisible overrides.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.ParameterComponents;
using DalraDor.Properties;

namespace DalraDor.Components
{
    /// <summary>
    /// Base class for components with a fixed list of template parameters
    /// that can be shown or hidden.
    /// </summary>
    public abstract class PassThroughComponent : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Cached after the first non-null lookup from the first output; a null result is looked up
        /// again on the next read.
        /// </summary>
        private string documentationPath;

        protected PassThroughComponent(string name, string nickname, string description, string category, string subcategory) : base(name, nickname, description, category, subcategory) {}

        /// <summary>
        /// The documentation path, taken from the first output parameter unless set explicitly.
        /// </summary>
        public virtual string DocumentationPath
        {
            get
            {
                if (documentationPath == null && Params.Output.Count > 0)
                {
                    // Only a first output implementing ISdParam supplies a path; any other first
                    // output leaves the path null.
                    if (Params.Output[0] is ISdParam param)
                    {
                        documentationPath = param.GetDocumentationPath();
                    }
                }

                return documentationPath;
            }
            set => documentationPath = value;
        }

        /// <summary>
        /// Displayed component icon.
        /// </summary>
        public virtual System.Drawing.Bitmap ComponentIcon { get; protected set; }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                // With no documentation path, the beta icon is assigned on every read and replaces
                // any icon set earlier. Otherwise the icon is chosen once and then kept.
                if (string.IsNullOrEmpty(DocumentationPath))
                {
                    ComponentIcon = Resources.sd_beta_icon_24x24;
                }
                else if (ComponentIcon == null && Params.Output.Count > 0)
                {
                    // A first output without its own icon falls back to the beta icon.
                    if (Params.Output[0].Icon_24x24 == null)
                    {
                        ComponentIcon = Resources.sd_beta_icon_24x24;
                    }
                    else
                    {
                        ComponentIcon = Params.Output[0].Icon_24x24;
                    }
                }

                return ComponentIcon;
            }
        }

        /// <summary>
        /// Returns the total number of parameters this component can expose.
        /// </summary>
        public virtual int TotalParamCount => 0;

        /// <summary>
        /// Instantiates a template parameter at a given index.
        /// </summary>
        public virtual IGH_Param CreateTemplateParameter(int index) => null;

        /// <summary>
        /// Maps each template's Name to its index, per concrete type. These static caches are
        /// filled once by the first instance that asks, so TotalParamCount and the templates' names
        /// and Optional flags must be the same for every instance of a type.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Dictionary<string, int>>
            _globalTemplateCache = new ConcurrentDictionary<Type, Dictionary<string, int>>();

        /// <summary>
        /// Per type, whether each input template index is optional.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Dictionary<int, bool>>
            _removableInputsCache = new ConcurrentDictionary<Type, Dictionary<int, bool>>();

        /// <summary>
        /// Per type, whether any template could ever be hidden.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, bool>
            _hasRemovableCache = new ConcurrentDictionary<Type, bool>();

        /// <summary>
        /// Per parameter type, a compiled getter for PersistentDataCount, or a function returning 0
        /// when the type has no such public int property.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Func<IGH_Param, int>>
            _persistentDataFunctionCache = new ConcurrentDictionary<Type, Func<IGH_Param, int>>();

        /// <summary>
        /// Determines if a parameter at a given index is removable, dynamically checking the template param's optional flag.
        /// </summary>
        protected virtual bool IsParameterRemovable(GH_ParameterSide side, int templateIndex)
        {
            // Every output except the first one (index 0) is removable.
            if (side == GH_ParameterSide.Output)
            {
                // Template output 0 can never be hidden. Every other output can, whatever its
                // Optional flag.
                return templateIndex != 0;
            }

            // An input is removable only when its template exists and is Optional. Indices outside
            // 0..TotalParamCount-1 find no entry and count as not removable.
            return _removableInputsCache.GetOrAdd(GetType(), t =>
            {
                var dict = new Dictionary<int, bool>();
                int totalCount = TotalParamCount;
                for (int i = 0; i < totalCount; i++)
                {
                    var tmpParam = CreateTemplateParameter(i);
                    dict[i] = tmpParam != null && tmpParam.Optional;
                }

                return dict;
            }).TryGetValue(templateIndex, out bool optional) && optional;
        }

        /// <summary>
        /// Determines if the component can ever hide any of its parameters.
        /// </summary>
        public bool HasAnyRemovableParameter()
        {
            // Checks both sides for each index. Because every output index above 0 is removable,
            // any type with TotalParamCount of 2 or more returns true.
            return _hasRemovableCache.GetOrAdd(GetType(), t =>
            {
                int totalCount = TotalParamCount;
                for (int i = 0; i < totalCount; i++)
                {
                    if (IsParameterRemovable(GH_ParameterSide.Input, i) ||
                        IsParameterRemovable(GH_ParameterSide.Output, i))
                    {
                        return true;
                    }
                }

                return false;
            });
        }

        /// <summary>
        /// Determines if hiding is currently possible (any removable parameter is unused).
        /// </summary>
        public bool CanHideAnyParameter()
        {
            // Returns true as soon as one visible, template-mapped, removable parameter on either
            // side is unused. Both the menu item and the collapse button depend on this.
            foreach (var param in Params.Input)
            {
                int templateIndex = GetTemplateIndex(param);
                if (templateIndex >= 0 && IsParameterRemovable(GH_ParameterSide.Input, templateIndex))
                {
                    if (IsParamUnused(param))
                    {
                        return true;
                    }
                }
            }

            foreach (var param in Params.Output)
            {
                int templateIndex = GetTemplateIndex(param);
                if (templateIndex >= 0 && IsParameterRemovable(GH_ParameterSide.Output, templateIndex))
                {
                    if (IsParamUnused(param))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Maps a GH Param to its stable template index via its name, cached to avoid dummy parameter allocations.
        /// </summary>
        public virtual int GetTemplateIndex(IGH_Param param)
        {
            // Built once per type by instantiating every template. When two templates share a
            // Name, the lower index wins.
            var nameToIndex = _globalTemplateCache.GetOrAdd(GetType(), t =>
            {
                var dict = new Dictionary<string, int>();
                int totalCount = TotalParamCount;
                for (int i = 0; i < totalCount; i++)
                {
                    var tmpParam = CreateTemplateParameter(i);
                    if (tmpParam != null && !dict.ContainsKey(tmpParam.Name))
                    {
                        dict[tmpParam.Name] = i;
                    }
                }

                return dict;
            });

            // Parameters whose names match no template give -1, which callers treat as not
            // managed.
            if (!nameToIndex.TryGetValue(param.Name, out int index))
            {
                return -1;
            }

            return index;
        }

        public override void CreateAttributes()
        {
            // Swaps in attributes that draw and handle the show and hide buttons.
            m_attributes = new PassThroughComponentAttributes(this);
        }

        // Variable Parameter Maintenance

        public virtual bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            // Components without templates allow no inserting, removing or creating of parameters.
            if (TotalParamCount == 0)
            {
                return false;
            }

            var paramList = side == GH_ParameterSide.Input ? Params.Input : Params.Output;

            // Determine the template indexes of the left and right neighbours
            int leftIndex = index == 0 ? -1 : GetTemplateIndex(paramList[index - 1]);
            // Inserting at the end uses TotalParamCount as the right bound. With 4 templates and
            // inputs at template indices 0 and 2, position 1 gives 2 - 0 > 1 and position 2 gives
            // 4 - 2 > 1, so both are allowed. Adjacent indices such as 1 and 2 leave no gap.
            int rightIndex = index == paramList.Count ? TotalParamCount : GetTemplateIndex(paramList[index]);

            // If the left neighbour is a passthrough but we couldn't resolve its index, stop
            if (index > 0 && leftIndex < 0)
            {
                return false;
            }

            // If the right neighbour is a passthrough but we couldn't resolve its index, stop
            if (index < paramList.Count && rightIndex < 0)
            {
                return false;
            }

            // Can insert exactly IF there is a gap between the left and right indexes
            return rightIndex - leftIndex > 1;
        }

        public virtual bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            if (TotalParamCount == 0)
            {
                return false;
            }

            var paramList = side == GH_ParameterSide.Input ? Params.Input : Params.Output;
            // Only parameters mapped to a template can be removed, and only when that template
            // index is removable on this side.
            int templateIndex = GetTemplateIndex(paramList[index]);

            if (templateIndex < 0)
            {
                return false;
            }

            return IsParameterRemovable(side, templateIndex);
        }

        /// <summary>
        /// Factory method for GH variable parameters. Creates the template parameter following the left neighbour.
        /// </summary>
        public virtual IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            if (TotalParamCount == 0)
            {
                return null;
            }

            var paramList = side == GH_ParameterSide.Input ? Params.Input : Params.Output;

            // Determine the exact template index from the left neighbour
            int leftIndex = index == 0 ? -1 : GetTemplateIndex(paramList[index - 1]);
            
            // If the left neighbour is a passthrough but we couldn't resolve its index, stop
            if (index > 0 && leftIndex < 0)
            {
                return null;
            }

            // Exactly one spot right from the left neighbour
            int nextIndex = leftIndex + 1;
            // Creates the template right after the left neighbour: with inputs at template indices
            // 0 and 2, insertion at position 1 yields template 1. This relies on
            // CanInsertParameter having found a gap, so the new index stays below the right
            // neighbour's.
            return CreateTemplateParameter(nextIndex);
        }

        public virtual bool DestroyParameter(GH_ParameterSide side, int index)
        {
            // Returning true lets every permitted removal proceed with no extra cleanup.
            return true;
        }

        public virtual void VariableParameterMaintenance() {}

        /// <summary>
        /// Optional parameters to show on default creation. If null (default), all non-optional params
        /// are shown on component creation and all others are hidden by default.
        /// </summary>
        protected virtual int[] DefaultVisibleInputParams => null;

        /// <summary>
        /// Optional parameters to show on default creation. If null (default), only the first output
        /// is shown on component creation.
        /// </summary>
        protected virtual int[] DefaultVisibleOutputParams => null;

        protected virtual bool ShouldRegisterParamByDefault(GH_ParameterSide side, int templateIndex)
        {
            // Non-removable inputs and output 0 return true before any default list is consulted.
            // Listing or omitting them in DefaultVisibleInputParams or DefaultVisibleOutputParams
            // therefore has no effect.
            if (!IsParameterRemovable(side, templateIndex))
            {
                return true;
            }

            if (side == GH_ParameterSide.Input)
            {
                if (DefaultVisibleInputParams != null)
                {
                    return Array.IndexOf(DefaultVisibleInputParams, templateIndex) >= 0;
                }

                // With no explicit list, a removable input 0 is shown only when every input
                // template is removable. A component whose inputs are all optional thus still
                // starts with one input, and every other removable input starts hidden.
                if (templateIndex == 0)
                {
                    // Default: only index 0 is visible if all inputs are optional
                    for (int i = 0; i < TotalParamCount; i++)
                    {
                        if (!IsParameterRemovable(GH_ParameterSide.Input, i))
                        {
                            return false;
                        }
                    }

                    return true;
                }

                return false;
            }
            else
            {
                if (DefaultVisibleOutputParams != null)
                {
                    return Array.IndexOf(DefaultVisibleOutputParams, templateIndex) >= 0;
                }

                return templateIndex == 0;
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Registers templates in ascending index order, so visible parameters start out sorted
            // by template index. CanInsertParameter and CreateParameter depend on that ordering.
            for (int i = 0; i < TotalParamCount; i++)
            {
                if (ShouldRegisterParamByDefault(GH_ParameterSide.Input, i))
                {
                    var param = CreateTemplateParameter(i);
                    if (param != null)
                    {
                        pManager.AddParameter(param);
                    }
                }
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            for (int i = 0; i < TotalParamCount; i++)
            {
                if (ShouldRegisterParamByDefault(GH_ParameterSide.Output, i))
                {
                    var param = CreateTemplateParameter(i);
                    if (param != null)
                    {
                        pManager.AddParameter(param);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search from a template index to its current position among visible inputs, or -1
        /// when that input is hidden.
        /// </summary>
        protected int GetInputIndex(int templateIndex)
        {
            for (int i = 0; i < Params.Input.Count; i++)
            {
                if (GetTemplateIndex(Params.Input[i]) == templateIndex)
                {
                    return i;
                }
            }
            return -1;
        }

        protected int GetOutputIndex(int templateIndex)
        {
            for (int i = 0; i < Params.Output.Count; i++)
            {
                if (GetTemplateIndex(Params.Output[i]) == templateIndex)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Fails without reading when the input is hidden, leaving data at its default. Callers can
        /// treat a hidden input like one that supplied nothing.
        /// </summary>
        protected bool TryGetInput<T>(IGH_DataAccess DA, int templateIndex, out T data)
        {
            data = default;
            int index = GetInputIndex(templateIndex);
            return index >= 0 && DA.GetData(index, ref data);
        }

        /// <summary>
        /// The list is never null; it stays empty when the input is hidden.
        /// </summary>
        protected bool TryGetInputList<T>(IGH_DataAccess DA, int templateIndex, out List<T> data)
        {
            data = new List<T>();
            int index = GetInputIndex(templateIndex);
            return index >= 0 && DA.GetDataList(index, data);
        }

        /// <summary>
        /// Writes to a hidden output are dropped without any message.
        /// </summary>
        protected void SetOutput(IGH_DataAccess DA, int templateIndex, object data)
        {
            int index = GetOutputIndex(templateIndex);
            if (index >= 0)
            {
                DA.SetData(index, data);
            }
        }

        protected void SetOutputList(IGH_DataAccess DA, int templateIndex, System.Collections.IEnumerable data)
        {
            int index = GetOutputIndex(templateIndex);
            if (index >= 0)
            {
                DA.SetDataList(index, data);
            }
        }

        /// <summary>
        /// Hidden inputs are skipped. The cast compares message levels numerically, so Error and
        /// any higher level count.
        /// </summary>
        protected bool HasInputErrors(IEnumerable<int> templateIndices)
        {
            foreach (int templateIndex in templateIndices)
            {
                int inputIndex = GetInputIndex(templateIndex);
                if (inputIndex >= 0
                    && (int)Params.Input[inputIndex].RuntimeMessageLevel
                    >= (int)GH_RuntimeMessageLevel.Error)
                {
                    return true;
                }
            }

            return false;
        }

        // Menu Appendices

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);

            // Uses the lazily resolved documentation path for the link.
            menu.AppendDocumentationLink("ElviDex Documentation", DocumentationPath, "https://help.docs.example/doc/");

            if (HasAnyRemovableParameter())
            {
                // Management Menu
                bool canShowMore = Params.Input.Count < TotalParamCount
                                   || Params.Output.Count < TotalParamCount;
                bool isCollapseAvailable = CanHideAnyParameter();

                Menu_AppendSeparator(menu);

                var hidePar = Menu_AppendItem(menu, "Hide unused parameters", HideUnusedParameters_Clicked);
                hidePar.Enabled = isCollapseAvailable;

                var showPar = Menu_AppendItem(menu, "Show more parameters", ShowMoreParameters_Clicked);
                showPar.Enabled = canShowMore;
            }
        }

        /// <summary>
        /// Checks if a Grasshopper parameter has no connections and no persistent data.
        /// </summary>
        public virtual bool IsParamUnused(IGH_Param param)
        {
            // An output counts as unused when it has no recipients. An input needs both no sources
            // and no persistent data.
            if (param.Kind == GH_ParamKind.output)
            {
                return param.Recipients.Count == 0;
            }

            if (param.SourceCount > 0)
            {
                return false;
            }

            // Compiled accessor for PersistentDataCount, cached per parameter type
            var compiled = _persistentDataFunctionCache.GetOrAdd(param.GetType(), type =>
            {
                // PersistentDataCount is read through a compiled expression rather than a cast to
                // a known type, so any parameter type with a public int property of that name
                // works. Types without it count as holding no persistent data.
                var pdcProp = type.GetProperty("PersistentDataCount", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                if (pdcProp != null && pdcProp.PropertyType == typeof(int))
                {
                    var paramParam = Expression.Parameter(typeof(IGH_Param), "param");
                    var convert = Expression.Convert(paramParam, type);
                    var prop = Expression.Property(convert, pdcProp);
                    return Expression.Lambda<Func<IGH_Param, int>>(prop, paramParam).Compile();
                }

                return _ => 0;
            });

            return compiled(param) == 0;
        }

        public void HideUnusedParameters_Clicked(object sender, EventArgs e)
        {
            bool changed = false;

            // Iterate backwards to safely unregister elements
            for (int i = Params.Input.Count - 1; i >= 0; i--)
            {
                var param = Params.Input[i];
                int templateIndex = GetTemplateIndex(param);
                if (templateIndex >= 0 && IsParameterRemovable(GH_ParameterSide.Input, templateIndex))
                {
                    if (IsParamUnused(param))
                    {
                        if (!changed)
                        {
                            // The undo event is recorded once, before the first change, so the
                            // whole hide becomes one undo step.
                            RecordUndoEvent("Hide unused parameters");
                        }

                        Params.UnregisterInputParameter(param);
                        changed = true;
                    }
                }
            }

            for (int i = Params.Output.Count - 1; i >= 0; i--)
            {
                var param = Params.Output[i];
                int templateIndex = GetTemplateIndex(param);
                if (templateIndex >= 0 && IsParameterRemovable(GH_ParameterSide.Output, templateIndex))
                {
                    if (IsParamUnused(param))
                    {
                        if (!changed)
                        {
                            RecordUndoEvent("Hide unused parameters");
                        }

                        Params.UnregisterOutputParameter(param);
                        changed = true;
                    }
                }
            }

            // The layout is refreshed and the solution recomputed only when something changed, so
            // a click with nothing to hide has no effect.
            if (changed)
            {
                Params.OnParametersChanged();
                ExpireSolution(true);
            }
        }

        public void ShowMoreParameters_Clicked(object sender, EventArgs e)
        {
            bool changed = false;

            // Scan for missing inputs and show them
            int insertIndex = 0;
            // Walks templates in order and remembers the position after the last visible one
            // found, so each missing template is inserted where it sorts. With 4 templates and
            // inputs at indices 0 and 2: template 0 sets the cursor to 1; template 1 is inserted
            // at 1 and the cursor moves to 2; template 2 is found at position 2 and sets it to 3;
            // template 3 is inserted at 3.
            for (int templateIndex = 0; templateIndex < TotalParamCount; templateIndex++)
            {
                bool exists = false;
                for (int i = 0; i < Params.Input.Count; i++)
                {
                    if (GetTemplateIndex(Params.Input[i]) == templateIndex)
                    {
                        exists = true;
                        insertIndex = i + 1; // Insert after this existing one
                        break;
                    }
                }

                if (!exists)
                {
                    var param = CreateTemplateParameter(templateIndex);
                    if (param != null)
                    {
                        if (!changed)
                        {
                            RecordUndoEvent("Show more parameters");
                        }

                        Params.RegisterInputParam(param, insertIndex);
                        insertIndex++; // Advance forward
                        changed = true;
                    }
                }
            }

            // Scan for missing outputs and show them
            insertIndex = 0;
            // Same ordered insertion for outputs, with the cursor reset to the front.
            for (int templateIndex = 0; templateIndex < TotalParamCount; templateIndex++)
            {
                bool exists = false;
                for (int i = 0; i < Params.Output.Count; i++)
                {
                    if (GetTemplateIndex(Params.Output[i]) == templateIndex)
                    {
                        exists = true;
                        insertIndex = i + 1;
                        break;
                    }
                }

                if (!exists)
                {
                    var param = CreateTemplateParameter(templateIndex);
                    if (param != null)
                    {
                        if (!changed)
                        {
                            RecordUndoEvent("Show more parameters");
                        }

                        Params.RegisterOutputParam(param, insertIndex);
                        insertIndex++;
                        changed = true;
                    }
                }
            }

            if (changed)
            {
                Params.OnParametersChanged();
                ExpireSolution(true);
            }
        }

        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();

            // Warns when the component ends up with no parameters on either side.
            if (Params.Input.Count == 0 && Params.Output.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "This component has no inputs or outputs and provides no data. It is recommended to delete it.");
            }
        }
    }
}
