using Grasshopper.GUI.Base;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Interfaces.Grasshopper.Utilities;
using ElviDex.Public.Interfaces.Model;
using ElviDex.Public.Misc;
using ElviDex.Public.Model;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace ElviDex.Public.Grasshopper.Utilities;

public class SdGhInputUtilSingleton : ISdGhInputUtil
{
    private readonly ICultureInfoProvider cultureInfoProvider;

    private Dictionary<Type, Func<object, string, bool, IGeometryBackendContext, Task<bool>>> Setters;

    public SdGhInputUtilSingleton(
        ICultureInfoProvider cultureInfoProvider
    )
    {
        this.cultureInfoProvider = cultureInfoProvider;

        // Required setters
        Setters = new Dictionary<Type, Func<object, string, bool, IGeometryBackendContext, Task<bool>>>(){
            { typeof(GH_BooleanToggle), (c, strval, expire, context) => Task.FromResult(SetValue((GH_BooleanToggle) c, strval, false, expire)) },
            { typeof(GH_ColourSwatch), (c, strval, expire, context) => Task.FromResult(SetValue((GH_ColourSwatch) c, strval, false, expire)) },
            { typeof(GH_ColourPickerObject), (c, strval, expire, context) => Task.FromResult(SetValue((GH_ColourPickerObject) c, strval, false, expire)) },
            { typeof(ISdTextInput), (c, strval, expire, context) => Task.FromResult(SetValue((ISdTextInput) c, strval, false, expire)) },
            { typeof(GH_ValueList), (c, strval, expire, context) => Task.FromResult(SetValue((GH_ValueList) c, strval, false, expire)) },
            { typeof(GH_DialKnob), (c, strval, expire, context) => Task.FromResult(SetValue((GH_DialKnob) c, strval, false, expire)) },
            { typeof(GH_NumberSlider), (c, strval, expire, context) => Task.FromResult(SetValue((GH_NumberSlider) c, strval, false, expire)) },
            { typeof(ISdFileInput), (c, strval, expire, context) => SetValue((ISdFileInput) c, strval, false, expire, context) },
            { typeof(ISdJsonInput), (c, strval, expire, context) => Task.FromResult(SetValue((ISdJsonInput) c, strval, false, expire)) },
        };
    }

    /// <summary>
    /// Sets the value of a GH_BooleanToggle object.
    /// </summary>
    /// <param name="toggle">The GH_BooleanToggle object whose value needs to be set.</param>
    /// <param name="strval">The string representation of the value to be set.</param>
    /// <param name="force">A boolean value indicating whether to force the value setting regardless of the current state.</param>
    /// <param name="expire">A boolean value indicating whether to expire the solution after setting the value.</param>
    /// <returns>True if the value was successfully set, false otherwise.</returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Thrown if the <paramref name="strval"/> cannot be converted to a boolean value.
    /// </exception>
    public bool SetValue(GH_BooleanToggle toggle, string strval, bool force, bool expire)
    {
        bool value;
        try
        {
            value = Convert.ToBoolean(strval, cultureInfoProvider.Default);
        }
        catch (Exception e)
        {
            throw new ArgumentOutOfRangeException($"Could not convert value {strval} to boolean", e);
        }

        if (toggle.Value != value || force)
        {
            toggle.Value = value;
            if (expire)
                toggle.ExpireSolution(false);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the value of a GH_ColourSwatch object.
    /// </summary>
    /// <param name="gH_ColourSwatch">The GH_ColourSwatch object.</param>
    /// <param name="colorString">The color string to convert.</param>
    /// <param name="force">Flag indicating whether to force the color change.</param>
    /// <param name="expire">Flag indicating whether to expire the solution.</param>
    /// <returns>True if the color was changed, false otherwise.</returns>
    public bool SetValue(GH_ColourSwatch gH_ColourSwatch, string colorString, bool force, bool expire)
    {
        var colour = ConvertColor(colorString);

        if (gH_ColourSwatch.SwatchColour != colour || force)
        {
            gH_ColourSwatch.SwatchColour = colour;
            if (expire)
                gH_ColourSwatch.ExpireSolution(false);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the value of a GH_ColourPickerObject object.
    /// </summary>
    /// <param name="gH_ColourPickerObject">The GH_ColourPickerObject object.</param>
    /// <param name="colorString">The color string to convert.</param>
    /// <param name="force">Flag indicating whether to force the color change.</param>
    /// <param name="expire">Flag indicating whether to expire the solution.</param>
    /// <returns>True if the color was changed, false otherwise.</returns>
    public bool SetValue(GH_ColourPickerObject gH_ColourPickerObject, string colorString, bool force, bool expire)
    {
        var colour = ConvertColor(colorString);

        if (gH_ColourPickerObject.Colour != colour || force)
        {
            gH_ColourPickerObject.Colour = colour;
            if (expire)
                gH_ColourPickerObject.ExpireSolution(false);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the value of a text input field.
    /// </summary>
    /// <param name="textInput">The text input field to set the value for.</param>
    /// <param name="strval">The value to set.</param>
    /// <param name="force">A flag indicating whether to force the value to be set, even if it is unchanged.</param>
    /// <param name="expire">A flag indicating whether to expire the solution after setting the value.</param>
    /// <returns>True if the value was successfully set, false otherwise.</returns>
    public bool SetValue(ISdTextInput textInput, string strval, bool force, bool expire)
    {
        var success = false;
        var maxLength = textInput.MaxLength;
        if (maxLength > 0)
        {
            var value = strval.Length > maxLength ? strval.Substring(0, maxLength) : strval;

            if ((textInput.Text == null || textInput.Text != value) || force)
            {
                textInput.Text = value;

                if (expire)
                    textInput.Expire();

                success = true;
            }
        }

        return success;
    }

    /// <summary>
    /// Sets the value of an ISdJsonInput object.
    /// </summary>
    /// <param name="jsonInput">The ISdJsonInput object.</param>
    /// <param name="strval">The value to set.</param>
    /// <param name="force">Flag indicating whether to force the value change.</param>
    /// <param name="expire">Flag indicating whether to expire the solution.</param>
    /// <returns>True if the value was changed, false otherwise.</returns>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when the value is not valid.</exception>
    public bool SetValue(ISdJsonInput jsonInput, string strval, bool force, bool expire)
    {
        var success = false;
        try
        {
            success = jsonInput.SetDefaultValue(strval, force, expire);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw;
        }
        catch (Exception e)
        {
            throw new ArgumentOutOfRangeException($"Error setting parameter value from \"{strval}\"", e);
        }
        return success;
    }

    /// <summary>
    /// Sets the value of a dropdown component based on the given input.
    /// </summary>
    /// <param name="valList">The dropdown component.</param>
    /// <param name="strVal">The input value.</param>
    /// <param name="force">Indicates whether to force the value update.</param>
    /// <param name="expire">Indicates whether to expire the solution after setting the value.</param>
    /// <returns>True if the value was successfully set, false otherwise.</returns>
    public bool SetValue(GH_ValueList valList, string strVal, bool force, bool expire)
    {
        var success = false;
        string[] vals = strVal.Split(',');

        var lst = valList.ListItems.Count;
        var multiSelectMode = valList.ListMode == GH_ValueListMode.CheckList;

        var indexes = new HashSet<int>();

        foreach (var s in vals)
        {
            if (s != null && s.Length > 0)
            {
                int index;
                try
                {
                    index = Convert.ToInt32(s, cultureInfoProvider.Default);
                }
                catch (Exception ex)
                {
                    throw new ArgumentOutOfRangeException($"Could not convert value {s} to integer", ex);
                }

                indexes.Add(index);

                // If the component is not in checklist mode, we can break after the first index is parsed, as only one value can be selected
                if (!multiSelectMode) break;
            }
        }

        for (var j = 0; j < lst; j++)
        {
            if (indexes.Contains(j))
            {
                if (!valList.ListItems[j].Selected)
                {
                    valList.ListItems[j].Selected = true;
                    success = true;
                }
            }
            else
            {
                if (valList.ListItems[j].Selected)
                {
                    valList.ListItems[j].Selected = false;
                    success = true;
                }
            }
        }

        if (expire && (success || force))
            valList.ExpireSolution(false);

        return success;
    }

    /// <summary>
    /// Sets the value of a GH_DialKnob object.
    /// </summary>
    /// <param name="gH_DialKnob">The GH_DialKnob object.</param>
    /// <param name="strVal">The value to set.</param>
    /// <param name="force">Flag indicating whether to force the value change.</param>
    /// <param name="expire">Flag indicating whether to expire the solution.</param>
    /// <returns>True if the value was changed, false otherwise.</returns>
    public bool SetValue(GH_DialKnob gH_DialKnob, string strVal, bool force, bool expire)
    {
        var val = ValidateSliderAndGetValue(strVal, gH_DialKnob.Decimals);
        if (gH_DialKnob.Value != val || force)
        {
            gH_DialKnob.Value = val;
            if (expire)
                gH_DialKnob.ExpireSolution(false);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the value of a GH_NumberSlider object.
    /// </summary>
    /// <param name="gh_NumberSlider">The GH_NumberSlider object.</param>
    /// <param name="strVal">The value to set.</param>
    /// <param name="force">Flag indicating whether to force the value change.</param>
    /// <param name="expire">Flag indicating whether to expire the solution.</param>
    /// <returns>True if the value was changed, false otherwise.</returns>
    public bool SetValue(GH_NumberSlider gh_NumberSlider, string strVal, bool force, bool expire)
    {
        var val = ValidateSliderAndGetValue(strVal, gh_NumberSlider.Slider.DecimalPlaces, gh_NumberSlider.Slider.Type);
        if (gh_NumberSlider.Slider.Value != val || force)
        {
            gh_NumberSlider.SetSliderValue(val);
            if (expire)
                gh_NumberSlider.ExpireSolution(false);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the value of a file parameter based on the provided string value.
    /// </summary>
    /// <param name="fileInput">The file parameter to set the value for.</param>
    /// <param name="strVal">The string value representing the file URI, a file ID, or empty string to clear the value.</param>
    /// <param name="force">A flag indicating whether to force the value update even if it is the same as the current value.</param>
    /// <param name="expire">A flag indicating whether to expire the file parameter.</param>
    /// <returns>True if the value was successfully set; otherwise, false.</returns>
    public async Task<bool> SetValue(ISdFileInput fileInput, string strVal, bool force, bool expire, IGeometryBackendContext? context = null)
    {
        if (!strVal.StartsWith("http://") && !strVal.StartsWith("https://") && strVal.Length > 0)
        {
            // This function was called with a file ID, i.e. the input file has to be downloaded first.

            // If no context is provided, throw an exception so that the calling party does not try again.
            if (context == null)
                throw new ContextMissingException();

            if (!context.Scopes.Where(s => s == TokenScopeEnum.FileDownload).Any())
                throw new Exception("Missing permission to download files for the model.");

            var response = await context.GeometryBackendClient.DownloadFileEx(context, fileInput.ParameterId.ToString().ToLowerInvariant(), strVal);
            var stream = await response.AsStream();
            if (stream.CanSeek)
                stream.Seek(0, System.IO.SeekOrigin.Begin);

            fileInput.CustomUri = null;
            fileInput.CustomStream = stream;
            fileInput.CustomStreamContentType = response.ContentType;
            fileInput.CustomFilename = response.ContentDispositionFilename;
            if (expire)
                fileInput.Expire();

            return true;
        }

        var currentStrValue = fileInput.CustomUri;
        if ((currentStrValue == null || currentStrValue != strVal) || force)
        {
            fileInput.CustomUri = strVal;
            fileInput.CustomStream = null;
            fileInput.CustomStreamContentType = null;
            fileInput.CustomFilename = null;

            if (expire)
                fileInput.Expire();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Converts a string representation of a color to a <see cref="Color"/> object.
    /// </summary>
    /// <param name="colorString">The string representation of the color.</param>
    /// <returns>The <see cref="Color"/> object representing the color.</returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Thrown when the length of the color string is invalid, or when the string cannot be parsed as a valid color value.
    /// </exception>
    public Color ConvertColor(string colorString)
    {
        // If the hex-string value starts with "0x", it might not be a full hex-string (i.e., 0xRRGGBBAA)
        // The component of the grasshopper env. is already able to handle partial hex-strings,
        // but if we are receiving a 0x-string, we need to parse it ourself.
        // Therefore, we are using the long version here (i.e. 0xRRGGBBAA)
        if (colorString.StartsWith("0x") || colorString.StartsWith("0X"))
            colorString = colorString.PadRight(10, 'F');

        if (colorString.Length != 10)
            throw new ArgumentOutOfRangeException($"Unexpected length {colorString.Length} of string color value for component.");

        try
        {
            return Color.FromArgb(Convert.ToInt32(colorString.Substring(8, 2), 16),
                                    Convert.ToInt32(colorString.Substring(2, 2), 16),
                                    Convert.ToInt32(colorString.Substring(4, 2), 16),
                                    Convert.ToInt32(colorString.Substring(6, 2), 16));
        }
        catch (Exception e)
        {
            throw new ArgumentOutOfRangeException($"Could not convert value {colorString} to color", e);
        }
    }

    /// <summary>
    /// Validates the slider and returns the value.
    /// </summary>
    /// <param name="strVal">The string value.</param>
    /// <param name="decimalPlaces">The number of decimal places.</param>
    /// <param name="sliderAccuracy">The slider accuracy.</param>
    /// <returns>The validated value.</returns>
    private decimal ValidateSliderAndGetValue(string strVal, int decimalPlaces, GH_SliderAccuracy? sliderAccuracy = null)
    {
        decimal value;
        // Attempt to parse the value
        try
        {
            value = Convert.ToDecimal(strVal, cultureInfoProvider.Default);
        }
        catch (Exception e)
        {
            throw new ArgumentOutOfRangeException($"Could not convert value {strVal} to decimal", e);
        }

        // Round the value to the number of decimal places
        value = Math.Round(value, decimalPlaces);

        // Check if the value meets the slider accuracy
        if (sliderAccuracy.HasValue && sliderAccuracy == GH_SliderAccuracy.Even)
        {
            // Even numbers are divisible by 2 with a remainder of 0
            if (Math.Abs((int)Math.Round(value, 0)) % 2 != 0)
            {
                throw new ArgumentOutOfRangeException($"Value must be even for parameter type Even");
            }
        }
        else if (sliderAccuracy.HasValue && sliderAccuracy == GH_SliderAccuracy.Odd)
        {
            // Odd numbers are divisible by 2 with a remainder of 1
            if (Math.Abs((int)Math.Round(value, 0)) % 2 != 1)
            {
                throw new ArgumentOutOfRangeException($"Value must be odd for parameter type Odd");
            }
        }

        // Return the rounded value
        return value;
    }

    /// <summary>
    /// Sets the parameter value for the specified document object.
    /// </summary>
    /// <param name="doc">The document object to set the parameter value for.</param>
    /// <param name="dto">The ISdGhInputUtilParamDto containing the parameter value.</param>
    /// <param name="context">The IGeometryBackendContext for performing network requests (only required for file parameters not starting with "http://" or "https://").</param>
    /// <returns>The ISdGhInputUtilParamDto with the updated parameter value.</returns>
    public async Task<ISdGhInputUtilParamDto> SetParameterValue(IGH_DocumentObject doc, ISdGhInputUtilParamDto dto, IGeometryBackendContext? context = null)
    {
        foreach (var setter in Setters)
        {
            if (setter.Key.IsAssignableFrom(doc.GetType()))
            {
                try
                {
                    dto.ValueChanged = await setter.Value(doc, dto.Value, true, context);
                    dto.ValueSet = true;
                    break;
                }
                catch (ContextMissingException)
                {
                    dto.RequiresContext = true;
                    break;
                }
                catch (Exception e)
                {
                    dto.Exception = e;
                    break;
                }
            }
        }

        return dto;
    }

    /// <summary>
    /// Sets the parameter values for the given document and parameter DTOs.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <param name="dtos">The parameter DTOs.</param>
    /// <param name="context">The geometry backend context.</param>
    /// <returns>The updated parameter DTOs.</returns>
    public async Task<IEnumerable<ISdGhInputUtilParamDto>> SetParameterValues(GH_Document doc, IEnumerable<ISdGhInputUtilParamDto> dtos, IGeometryBackendContext? context = null)
    {
        var result = new List<ISdGhInputUtilParamDto>();

        foreach (var dto in dtos)
        {
            var updatedDto = dto;
            var io = doc.Objects.Where(o => o.InstanceGuid == dto.Id).FirstOrDefault();

            if (io != null)
            {
                dto.Status = ISdGhInputUtilParamDtoStatus.MatchedById;
                updatedDto = await SetParameterValue(io, dto, context);
            }
            else
            {
                // Find by name
                foreach (var setter in Setters)
                {
                    io = doc.Objects.Where(o => (o.NickName == dto.Name || o.Name == dto.Name) && setter.Key.IsAssignableFrom(o.GetType())).FirstOrDefault();
                    if (io != null)
                    {
                        dto.Status = ISdGhInputUtilParamDtoStatus.MatchedByName;
                        updatedDto = await SetParameterValue(io, dto, context);
                        break;
                    }
                }
            }

            result.Add(updatedDto);
        }

        return result;
    }

    public ISdGhInputUtilParamDto CreateParamDto(Guid id, string name, string value) => new SdGhInputUtilParamDto(id, name, value);

    private class ContextMissingException : ArgumentException
    {
        public ContextMissingException() : base() { }
    }
}

internal class SdGhInputUtilParamDto : ISdGhInputUtilParamDto
{
    public SdGhInputUtilParamDto(Guid id, string name, string value)
    {
        Id = id;
        Name = name;
        Value = value;
    }

    public Guid Id { get; private set; }
    public string Name { get; private set; }
    public string Value { get; private set; }
    public ISdGhInputUtilParamDtoStatus Status { get; set; }
    public Exception? Exception { get; set; }
    public bool ValueSet { get; set; }
    public bool ValueChanged { get; set; }
    public bool RequiresContext { get; set; }
}
