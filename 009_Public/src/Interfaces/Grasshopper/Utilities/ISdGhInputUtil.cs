using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ElviDex.Public.Interfaces.Model;
using ElviDex.Public.Model;
using ElviDex.SDK.GeometryBackend;

namespace ElviDex.Public.Interfaces.Grasshopper.Utilities
{
    /// <summary>
    /// Util methods related to all kinds of input types
    /// </summary>
    public interface ISdGhInputUtil
    {
        /// <summary>
        /// Sets strval on the input type bool special param GH_BooleanToggle
        /// </summary>
        /// <param name="value">to set</param>
        bool SetValue(GH_BooleanToggle gH_Boolean, string value, bool force, bool expire);
        /// <summary>
        /// Sets strval on the input type GH_ColourSwatch
        /// </summary>
        /// <param name="value">to set</param>
        bool SetValue(GH_ColourSwatch gH_ColourSwatch, string value, bool force, bool expire);
        /// <summary>
        /// Sets strval on the input type IGH_Param system.object 
        /// - input provided by GH_ColourPickerObject gh_colourPicker
        /// </summary>
        bool SetValue(GH_ColourPickerObject gH_ColourPickerObject, string colorString, bool force, bool expire);
        /// <summary>
        /// Sets strval on the input type ISdTextInput extendable textInput 
        /// </summary>
        /// <param name="strval">to set</param>
        bool SetValue(ISdTextInput textInput, string strval, bool force, bool expire);
        /// <summary>
        /// Sets strval on the input type IGh_Param system.object 
        /// - input provided by gl_valueList
        /// </summary>
        /// <param name="strVal">to set</param>
        bool SetValue(GH_ValueList gl_ValueList, string strVal, bool force, bool expire);
        /// <summary>
        /// Method that sets a double value to a special param input provided by gHDialKnob gHDialKnob
        /// </summary>
        /// <param name="gH_DialKnob">The dependent grasshopper param</param>
        /// <param name="strVal">to set, will be cast to double</param>
        bool SetValue(GH_DialKnob gH_DialKnob, string strVal, bool force, bool expire);
        /// <summary>
        /// Method that sets a double val to a special number slider special param provided by gh_numberSlider
        /// </summary>
        /// <param name="gh_NumberSlider">The dependend grasshopper param</param>
        /// <param name="strVal">to set, cast to double (Rhino Unit Agnostic)</param>
        bool SetValue(GH_NumberSlider gh_NumberSlider, string strVal, bool force, bool expire);

        /// <summary>
        /// Method to set scriptinput with a hyperlink value using the <paramref name="fileInput"/> & <paramref name="strVal"/>.
        /// Both parameters are needed cause the <paramref name="strVal"/> might be obsolete, especially when setting the parameter's value via model url.
        /// The hyperlink is not checked for existence of file.
        /// </summary>
        /// <param name="fileInput">input param <see cref="ISdFileInput"/></param>
        /// <param name="strVal">URL as string, URLs without a present file are accepted</param>
        Task<bool> SetValue(ISdFileInput fileInput, string strVal, bool force, bool expire, IGeometryBackendContext context = null);

        System.Drawing.Color ConvertColor(string colorString);

        /// <summary>
        /// Sets values for a list of params using the supplied <see cref="ISdGhInputUtilParamDto"/>s
        /// The dtos og supplied <paramref name="dtos"/> contain ids or names for <see cref="IGH_Param"/> found in <see cref="GH_Document"/><paramref name="doc"/> to resolve a match
        /// If the dtos contain names, the document search will be exectued recursively
        /// <para> If <see cref="IGH_Param"/> with <paramref name="dtos"/> names are found multiple times in <paramref name="doc"/> all param's values will be set according to the same dto </para>
        /// </summary>
        /// <param name="doc"> <inheritdoc cref="GH_Document"/> to search for params</param>
        /// <param name="dtos"> <inheritdoc cref="ISdGhInputUtilParamDto"/> to resolve param, with the value to set the param to</param>
        /// <exception cref="Exception">Throws exception if valuegetter or valueSetter are missing</exception>
        /// <exception cref="TypeMismatchException">Throws exception if values to set are not valid for their destined params</exception>
        Task<IEnumerable<ISdGhInputUtilParamDto>> SetParameterValues(
            GH_Document doc,
            IEnumerable<ISdGhInputUtilParamDto> dtos,
            IGeometryBackendContext context = null);
        /// <summary>
        /// Sets the value for a param in the grasshopper <see cref="IGH_DocumentObject"/> <paramref name="doc"/>
        /// The param must be added as <see cref="ISdGhInputUtilParamDto"/> <paramref name="dto"/>
        /// which provides either the id or name of the param, as well as the value to set it to.
        /// If the dtos contains a name, the document will be searched recursively.
        /// In that case, make sure to provide unambiguous names, or use ids instead.
        /// </summary>
        /// <param name="doc"> <inheritdoc cref="IGH_DocumentObject"/> to search for params</param>
        /// <param name="dto"> <inheritdoc cref="ISdGhInputUtilParamDto"/> to resolve param, with the value to set the param to</param>
        /// <exception cref="Exception">Exception if SetValue fails</exception>
        Task<ISdGhInputUtilParamDto> SetParameterValue(
            IGH_DocumentObject doc,
            ISdGhInputUtilParamDto dto,
            IGeometryBackendContext context = null);

        /// <summary>
        /// Method to quickly create a param dto to be used by SetParameterValue and SetParameterValue
        /// </summary>
        /// <param name="id"><inheritdoc cref="ISdGhInputUtilParamDto"/></param>
        /// <param name="name"><inheritdoc cref="ISdGhInputUtilParamDto"/></param>
        /// <param name="value"><inheritdoc cref="ISdGhInputUtilParamDto"/></param>
        /// <returns><inheritdoc cref="ISdGhInputUtilParamDto"/> Instance </returns>
        ISdGhInputUtilParamDto CreateParamDto(Guid id, string name, string value);
    }

    public interface ISdGhInputUtilParamDto
    {
        /// <summary>
        /// Gets the unique Guid for a param.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the name of the param.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the string value of the param to be set.
        /// </summary>
        string Value { get; }

        /// <summary>             
        /// <inheritdoc cref="ISdGhInputUtilParamDtoStatus"/>
        /// </summary>
        ISdGhInputUtilParamDtoStatus Status { get; set; }

        /// <summary>             
        /// Indicates when  param is not found or the value could not be set (TypeMismatchException)
        /// </summary>
        Exception Exception { get; set; }
        
        /// <summary>
        /// Flags if the value of the param is to be set or has already been set
        /// </summary>
        bool ValueSet { get; set; }
        /// <summary>
        /// Flags if the value provided differs from the current value of the param
        /// Indication that the dto value was applied to param 
        /// or that a cascade of computation for the document param is required
        /// </summary>
        bool ValueChanged { get; set; }
        
        
        /// <summary>
        /// This property indicates that a param needs special context access context for set value.
        /// </summary>
        bool RequiresContext { get; set; } 
    }

    /// <summary>
    /// Marks the ISdGhParamDto as resolved when an param in a GH_Document is found by Id or Name
    /// </summary>
    public enum ISdGhInputUtilParamDtoStatus
    {
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
        None,
        MatchedById,
        MatchedByName
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
    }
}
