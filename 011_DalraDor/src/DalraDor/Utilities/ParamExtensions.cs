using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDexParams.ViewModels;
using ElviDexSharedIO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Utilities
{
    /// <summary>
    /// Tool for converting ValueListParam items to proper values
    /// </summary>
    internal static class ParamExtensions
    {
        /// <summary>
        /// Converts a Grasshopper Value List into a list of key/value items
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static List<SdValueListItem> ToKeyValuePairList(this List<GH_ValueListItem> items)
        {
            return items.Select(o => o.ToKeyValuePair()).ToList();
        }

        /// <summary>
        /// Converts a single valula list item to a key/value representation
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static SdValueListItem ToKeyValuePair(this GH_ValueListItem item)
        {
            // The cast from goo to value might fail
            object obj = null;
            if (item.Value != null)
            {
                item.Value.CastTo(out obj);
                return new SdValueListItem(item.Name, obj);
            }
            else return new SdValueListItem(item.Name, null); 
        }


        /// <summary>
        /// Converts a Grasshopper Value List into a list of CheckListItem
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static List<ElviDexParams.ViewModels.SdCheckListItem> ToSdCheckListItemList(this List<GH_ValueListItem> items)
        {
            return items.Select(o => o.ToSdCheckListItem()).ToList();
        }

        /// <summary>
        /// Converts a single valula list item to a key/value representation
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static SdCheckListItem ToSdCheckListItem(this GH_ValueListItem item)
        {
            object obj = null;
            item.Value?.CastTo(out obj);
            return new SdCheckListItem(new SdValueListItem(item.Name, obj), item.Selected);
        }


        /// <summary>
        /// Extracts the <see cref="ElviDexParams.ViewModels.ColorValue"/> from a <see cref="GH_Colour"/>
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static List<ElviDexParams.ViewModels.ColorValue> ToColorValues(this IGH_Param param)
        {
            List<ElviDexParams.ViewModels.ColorValue> colorList = new List<ElviDexParams.ViewModels.ColorValue>();

            if (param is Param_Colour)
            {
                param.CollectData();
                var data = param.VolatileData;

                foreach (var path in data.Paths)
                {
                    foreach (var branch in data.get_Branch(path))
                    {
                        var colorValue = new ElviDexParams.ViewModels.ColorValue(((GH_Colour)branch).Value, path.ToString());

                        colorList.Add(colorValue);
                    }
                }
            }
            return colorList;
        }

        /// <summary>
        /// Extracts the <see cref="TextPanel"/> data from an <see cref="IGH_Param"/>
        /// </summary>
        /// <param name="param"></param>
        /// <param name="paramViewModelTypedFactory"></param>
        /// <returns></returns>
        public static List<ElviDexParams.ViewModels.ITextPanelBranch> ToPanelBranches(this IGH_Param param,
            IParamViewModelTypedFactory paramViewModelTypedFactory)
        {
            param.CollectData();
            var data = param.VolatileData;

            var branches = new List<ElviDexParams.ViewModels.ITextPanelBranch>();

            foreach (var path in data.Paths)
            {
                var texts = new List<string>();

                foreach (var goo in data.get_Branch(path))
                {
                    if (goo is GH_String ghStringGoo)
                        texts.Add(StringFromGoo<string>(goo));
                    else if (goo is GH_Boolean ghBoolGoo)
                        texts.Add(StringFromGoo<bool>(goo));
                    else if (goo is GH_Number ghNmbrGoo)
                        texts.Add(StringFromGoo<double>(goo));
                    else if (goo is GH_Integer ghIntGoo)
                        texts.Add(StringFromGoo<int>(goo));
                    else if (goo is GH_Colour ghClrGoo)
                        texts.Add(StringFromGoo<System.Drawing.Color>(goo));
                    else if (goo is GH_Interval ghIntrvlGoo)
                        texts.Add(StringFromGoo<Rhino.Geometry.Interval>(goo));
                    else if (goo is GH_Interval2D ghIntrvl2DGoo)
                        texts.Add(StringFromGoo<Grasshopper.Kernel.Types.UVInterval>(goo));
                    else if (goo is GH_Time ghTimeGoo)
                        texts.Add(StringFromGoo<DateTime>(goo));
                }

                var textPanelBranch = paramViewModelTypedFactory.CreateTextPanelBranch(path.ToString(), texts);
                branches.Add(textPanelBranch);
            }

            return branches;
        }

        public static string StringFromGoo<T>(IGH_Goo goo)
        {
            var o = goo as GH_Goo<T>;

            if (o != null)
                return o.ToString();

            return null;
        }
    }
}
