using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using GH_IO.Serialization;
using ElviDex.Public.Grasshopper.Menu;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalraDor.ParameterComponents;

namespace DalraDor.Components
{
    /// <summary>
    /// Base class for components that contain value list inputs.
    /// </summary>
    public abstract class ValueListBaseComponent : GH_Component
    {
        protected Dictionary<int, Tuple<List<string>, List<string>>> InputIndexToValueListOptionsMap = new Dictionary<int, Tuple<List<string>, List<string>>>();

        private string documentationPath;

        public ValueListBaseComponent(string name, string nickname, string description, string category, string subcategory) : base(name, nickname, description, category, subcategory)
        {
            IsBrandNew = true;
        }

        /// <summary>
        /// The endpoint (uri) part of the documentation page on the help site
        /// </summary>
        public virtual string DocumentationPath
        {
            get
            {
                if(documentationPath == null && Params.Output.Count > 0 && Params.Output[0] is ISdParam sdParam)
                    documentationPath = sdParam.GetDocumentationPath();
                return documentationPath;
            }
            set
            {
                documentationPath = value;
            }
        }

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);

            // add item to open output parameter documentation
            menu.AppendDocumentationLink("ElviDex Documentation", DocumentationPath, "https://help.example/doc/");
        }


        /// <summary>
        /// Add value list options for a specific input parameter.
        /// </summary>
        /// <param name="inputIndex">The input index.</param>
        /// <param name="valueListOptions">List of string values (visible in drop down list).</param>
        /// <param name="valueListExpressions">List of string expressions (set to output when value is selected).</param>
        protected void AddValueListOptions(int inputIndex, List<string> valueListOptions, List<string> valueListExpressions = default)
        {
            InputIndexToValueListOptionsMap[inputIndex] = new Tuple<List<string>, List<string>>(valueListOptions, valueListExpressions);
        }

        /// <summary>
        /// The value list options added for a specific input parameter (none if there are none).
        /// </summary>
        /// <param name="inputIndex">The input index.</param>
        protected List<string> GetValueList(int inputIndex)
        {
            return InputIndexToValueListOptionsMap.TryGetValue(inputIndex, out var options) ? options.Item1 : new List<string>();
        }

        /// <summary>
        /// Calculate the center point for a floating parameter placed to the left of the component.
        /// </summary>
        /// <param name="inputIndex">The input index.</param>
        /// <param name="numberOfInputs">The number of inputs of the component.</param>
        /// <param name="componentWidth">The width of the floating parameter.</param>
        /// <returns>The center point.</returns>
        private PointF CalculateFloatingParamCenter(int inputIndex, int numberOfInputs, float componentWidth)
        {
            PointF pivot = Attributes.Pivot;
            int inputHeight = 22;
            float verticalOffset = (float)((numberOfInputs * 0.5 - inputIndex) * inputHeight);
            float horizontalGap = 80f;
            return new PointF(pivot.X - componentWidth - horizontalGap, pivot.Y - verticalOffset);
        }

        /// <summary>
        /// Public method to instantiate a new value list in the canvas. Useful when it needs to be done in a Loop.
        /// </summary>
        /// <param name="paramIndex">The input index.</param>
        /// <param name="valueListOptions">List of string values (visible in drop down list).</param>
        /// <param name="valueListExpressions">List of string expressions (set to output when value is selected).</param>
        /// <returns>True when value list was created.</returns>
        protected bool InstantiateValueList(int paramIndex, List<string> valueListOptions, List<string> valueListExpressions = default)
        {
            IGH_Param input = Params.Input[paramIndex];

            if (input.SourceCount != 0) return false;

            GH_ValueList valueList = new GH_ValueList();

            valueList.CreateAttributes();

            string name = input.Name;
            PopulateValueListContent(valueList, valueListOptions, name, true, valueListExpressions);

            PointF valueListCenterPoint = CalculateFloatingParamCenter(paramIndex, Params.Input.Count, valueList.Attributes.Bounds.Width);
            valueList.Attributes.Pivot = valueListCenterPoint;
            valueList.Attributes.ExpireLayout();
            valueList.Attributes.PerformLayout();

            input.AddSource(valueList);
            input.CollectData();

            return true;
        }

        /// <summary>
        /// Public method to overwrite current value list values with new values.
        /// </summary>
        /// <param name="paramIndex">The input index.</param>
        /// <param name="valueListOptions">List of string values (visible in drop down list).</param>
        /// <param name="valueListExpressions">List of string expressions (set to output when value is selected).</param>
        /// <returns>The overwritten value lists.</returns>
        protected List<GH_ValueList> OverwriteValueListOptions(int paramIndex, List<string> valueListOptions, List<string> valueListExpressions = default)
        {
            var overwrittenValueLists = new List<GH_ValueList>();

            List<int> valueListSourceIndices = GetValueListSourceIndices(paramIndex);

            if (valueListSourceIndices.Count == 0) return overwrittenValueLists;

            foreach (int sourceIndex in valueListSourceIndices)
            {
                IGH_Param input = Params.Input[paramIndex];
                GH_ValueList valueList = input.Sources[sourceIndex] as GH_ValueList;

                if (valueList != null)
                {
                    string name = input.Name;
                    PopulateValueListContent(valueList, valueListOptions, name, false, valueListExpressions);
                    overwrittenValueLists.Add(valueList);
                }
            }

            // expire all overwritten lists (one by one) on main thread
            foreach (var valueList in overwrittenValueLists)
            {
                Instances.ActiveCanvas.BeginInvoke((Action)(() => valueList.ExpireSolution(true)));
            }

            return overwrittenValueLists;
        }

        /// <summary>
        /// Populate the content of a value list with options.
        /// </summary>
        /// <param name="valueList">The value list.</param>
        /// <param name="valueListOptions">List of string values (visible in drop down list).</param>
        /// <param name="name">Name for the value list component.</param>
        /// <param name="createNew">If true: the value list will be added to the document.</param>
        /// <param name="valueListExpressions">List of string expressions (set to output when value is selected).</param>
        /// <returns>The populated value list.</returns>
        private GH_ValueList PopulateValueListContent(GH_ValueList valueList, List<string> valueListOptions, string name, bool createNew = false, List<string> valueListExpressions = default)
        {
            valueList.ListMode = GH_ValueListMode.DropDown;
            valueList.ListItems.Clear();

            var valueListItems = new List<GH_ValueListItem>();
            var valueListExpression = valueListExpressions == null || valueListExpressions.Count != valueListOptions.Count ?
                valueListOptions.GetEnumerator() : valueListExpressions.GetEnumerator();

            foreach (var option in valueListOptions)
            {
                valueListExpression.MoveNext();
                valueListItems.Add(new GH_ValueListItem(option, "\"" + valueListExpression.Current + "\""));
            }

            valueList.ListItems.AddRange(valueListItems);

            // set name
            if (!String.IsNullOrEmpty(name))
                valueList.NickName = name;

            // add value list to canvas
            if (createNew)
                OnPingDocument().AddObject(valueList, false);

            valueList.Attributes.ExpireLayout();
            valueList.Attributes.PerformLayout();

            return valueList;
        }

        /// <summary>
        /// Get the list of value list sources for a specified input parameter.
        /// </summary>
        /// <param name="inputIndex">The input index.</param>
        /// <returns></returns>
        protected List<int> GetValueListSourceIndices(int inputIndex)
        {
            var valueListSourceIndices = new List<int>();

            var sources = Params.Input[inputIndex].Sources;
            for (var i = 0; i < sources.Count; ++i)
            {
                if (sources[i].GetType() == typeof(GH_ValueList))
                {
                    valueListSourceIndices.Add(i);
                }
            }
            return valueListSourceIndices;
        }

        /// <summary>
        /// Indicates whether component is brand new.
        /// </summary>
        protected bool IsBrandNew { get; private set; }

        /// <summary>
        /// Grasshopper callback that is called when added to document canvas.
        /// </summary>
        /// <param name="document"></param>
        public override void AddedToDocument(GH_Document document)
        {
            if (InputIndexToValueListOptionsMap.Count > 0)
            {
                Params.ParameterSourcesChanged += Params_ParameterSourcesChanged;

                if (IsBrandNew)
                {
                    // instantiate all value lists
                    foreach (KeyValuePair<int, Tuple<List<string>, List<string>>> entry in InputIndexToValueListOptionsMap)
                    {
                        InstantiateValueList(entry.Key, entry.Value.Item1, entry.Value.Item2);
                    }
                }
            }

            base.AddedToDocument(document);
        }

        /// <summary>
        /// Grasshopper callback that is called when parameter sources changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Params_ParameterSourcesChanged(object sender, GH_ParamServerEventArgs e)
        {
            if (e.ParameterSide == GH_ParameterSide.Input)
            {
                if (InputIndexToValueListOptionsMap.ContainsKey(e.ParameterIndex))
                {
                    // Update value list options of existing value list sources
                    var valueListOptions = InputIndexToValueListOptionsMap[e.ParameterIndex];
                    OverwriteValueListOptions(e.ParameterIndex, valueListOptions.Item1, valueListOptions.Item2);
                }
            }
        }

        /// <summary>
        /// Callback for writing to a file.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public override bool Write(GH_IWriter writer)
        {
            // store that component is not new (if it uses value lists)
            if (InputIndexToValueListOptionsMap.Count > 0)
            {
                writer.SetBoolean("N", false);
            }
            return base.Write(writer);
        }

        /// <summary>
        /// Callback for reading from a file.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override bool Read(GH_IReader reader)
        {
            IsBrandNew = false;
            if (InputIndexToValueListOptionsMap.Count > 0)
            {
                try
                {
                    IsBrandNew = reader.GetBoolean("N");
                }
                catch { }
            }
            return base.Read(reader);
        }
    }
}
