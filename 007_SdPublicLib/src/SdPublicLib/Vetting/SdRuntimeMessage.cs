/*
 * Builds user-facing vetting messages from a message code. An SdRuntimeMessage takes a code and a
 * provider when it is built and immediately asks the provider for the text, severity and origin,
 * so all three are fixed from then on. SdRuntimeMessageProviderSingleton derives all three from
 * the code alone: the text from a switch over known codes plus a header made from the enum name,
 * the severity from the second underscore-separated word of that name, and the origin from whether
 * the name starts with "gh".
 */
using System;

namespace ElviDex.Public.Vetting
{
  /// <summary>
  /// A public implementation of the ISdRuntimeMessage interface. Provides
  /// a means to create new runtime messages. 
  /// </summary>
  public class SdRuntimeMessage : ISdRuntimeMessage
  {
    /// <summary>
    /// Provider that specifies
    /// the error/warning message to be broadcasted
    /// </summary>
    private ISdRuntimeMessageProvider MessageProvider { get; set; }

    /// <summary>
    /// The internal identification number
    /// of this runtime message
    /// </summary>
    public SdRuntimeMessageCodes RuntimeMessageCode { get; private set; }

    /// <summary>
    /// The string message describing
    /// the issue detected with the users
    /// definition file
    /// </summary>
    public string Message { get; private set; }

    /// <summary>
    /// The severity of the message
    /// </summary>
    public SdRuntimeMessageSeverity Severity { get; private set; }

    /// <summary>
    /// The origin component of the message
    /// </summary>
    public SdRuntimeMessageOrigin Origin { get; private set; }

    /// <summary>
    /// The provider must not be null; valOne and valTwo fill placeholders in the message body only
    /// for codes whose text uses them, and are otherwise ignored.
    /// </summary>
    public SdRuntimeMessage(SdRuntimeMessageCodes code, ISdRuntimeMessageProvider provider, string componentName, string valOne = "", string valTwo = "")
    {
      RuntimeMessageCode = code;
      MessageProvider = provider;
      Message = MessageProvider.GetRuntimeMessage(code, componentName, valOne, valTwo);
      Severity = MessageProvider.DetermineSeverity(code);
      Origin = MessageProvider.DetermineOrigin(code);
    }
  }

  /// <summary>
  /// Keeps no state: every method depends only on its arguments, so one instance can serve any
  /// number of SdRuntimeMessage objects.
  /// </summary>
  public class SdRuntimeMessageProviderSingleton : ISdRuntimeMessageProvider
  {

    /// <summary>
    /// Returns "[header]-[name: component]: body", or "[header]: body" when componentName is null
    /// or empty. For GH_FATAL_ERR_PARAM_TYPE_NOT_SUPPORTED_102 with firstValue "Mesh" and component
    /// "Out" the result is "[GH-FATAL-ERR-PARAM-TYPE-NOT-SUPPORTED-102]-[name: Out]: Parameter of
    /// type Mesh is not supported".
    /// </summary>
    public string GetRuntimeMessage(SdRuntimeMessageCodes code, string componentName, string firstValue="", string secondValue="")
    {
      //Create header
      var codeString = CodeToString(code);

      //Create body
      string msgBody = string.Empty;
      // Only codes 102, 302, 305, 306 and 404 insert firstValue, and only 404 also uses
      // secondValue; for every other code the extra values do not appear in the text.
      switch (code)
      {

        //GH runtime fatal errors 1XX
        //Ide runtime fatal errors 2XX
        case SdRuntimeMessageCodes.GH_FATAL_ERR_ONLY_FLOAT_INPUT_SUPPORTED_101:
          msgBody = "Only floating parameters are allowed as inputs";
          break;
        case SdRuntimeMessageCodes.GH_FATAL_ERR_PARAM_TYPE_NOT_SUPPORTED_102:
          msgBody = $"Parameter of type {firstValue} is not supported";
          break;
        case SdRuntimeMessageCodes.GH_FATAL_ERR_PARAM_EITHER_INPUT_OR_OUTPUT_103:
          msgBody = "A parameter is either an input or an output, but not both";
          break;
        case SdRuntimeMessageCodes.GH_FATAL_ERR_INPUT_NO_MORE_THAN_ONE_SOURCE_104:
          msgBody = "Each input of this component can have no more than one source";
          break;
        case SdRuntimeMessageCodes.GH_FATAL_ERR_INVALID_DATA_STRUCTURE_105:
          msgBody = "Invalid data structure";
          break;
        case SdRuntimeMessageCodes.GH_FATAL_ERR_OUTPUT_LIMIT_EXCEEDED_106:
          msgBody = "ElviDexOutput output limit exceeded";
          break;
        case SdRuntimeMessageCodes.IDE_FATAL_ERR_DUPLICATE_PARAM_DECL_SAME_COMPONENT_201:
          msgBody = $"Duplicate parameter declaration on the same component";
          break;
        case SdRuntimeMessageCodes.IDE_FATAL_ERR_DUPLICATE_PARAM_DECL_ACROSS_COMPONENTS_202:
          msgBody = $"Duplicate parameter declaration on two components of the same type";
          break;
        case SdRuntimeMessageCodes.IDE_FATAL_ERR_UNNAMED_PARAM_OUTPUTS_DETECTED_203:
          msgBody = $"Unnamed parameters detected";
          break;
        case SdRuntimeMessageCodes.IDE_FATAL_ERR_MULTIPLE_PARAMS_SAME_NAME_204:
          msgBody = $"Multiple parameters with the same name";
          break;
        case SdRuntimeMessageCodes.IDE_FATAL_ERR_DETECT_GROUP_IN_INPUT_205:
          msgBody = "The input contains a group that will be ignored. Please break up all groups within connected inputs";
          break;
        case SdRuntimeMessageCodes.IDE_FATAL_ERR_BITMAP_TOO_BIG_206:
          msgBody = "A bitmap is bigger than 4 Mb";
          break;
        case SdRuntimeMessageCodes.IDE_FATAL_ERR_OVERWRITE_ATTRIBUTES:
          msgBody = "Some input objects already contain attributes. " +
                    "Those attributes will be overwritten. " +
                    "Use the “Add Key-Value Pair” component to add keys to an existing attributes object.";
          break;
        case SdRuntimeMessageCodes.GENERIC_FATAL_ERR_SOME_INPUTS_OUTPUTS_THROW_301:
          msgBody = $"Some of the ElviDex Input and Output components in your definition are throwing errors. Please review the components and fix the issues before uploading your definition";
          break;
        case SdRuntimeMessageCodes.GENERIC_FATAL_ERR_COMPONENT_NOT_SUPPORTED_302:
          msgBody = $"The component {firstValue} is not supported";
          break;
        case SdRuntimeMessageCodes.FATAL_ERR_UNSUPPORTED_3P_COMPONENT_303:
          msgBody = $"Unsupported component from a 3rd party plugin";
          break;
        case SdRuntimeMessageCodes.FATAL_ERR_UNSUPPORTED_PLUGIN_VERS_304:
          msgBody = $"Unsupported version of a supported plugin";
          break;
        case SdRuntimeMessageCodes.FATAL_ERR_EXCEED_FILE_PARTS_NUM_305:
          msgBody = $"Definition exceeds the total number of file parts ({firstValue})";
          break;
        case SdRuntimeMessageCodes.FATAL_ERR_EXCEED_DATA_PARTS_NUM_306:
          msgBody = $"Definition exceeds the total number of data parts ({firstValue})";
          break;
        case SdRuntimeMessageCodes.GENERIC_FATAL_ERR_IO_COMP_NOT_FOUND_307:
          msgBody = $"Definition has neither inputs, nor outputs";
          break;
        case SdRuntimeMessageCodes.GENERIC_FATAL_ERR_VERY_SHORT_APPNAME_308:
          msgBody = $"App name is too short. Please, make sure your name is at least 5 characters long";
          break;
        case SdRuntimeMessageCodes.GENERIC_WARN_SOME_INPUTS_OUTPUTS_WARN_401:
          msgBody = "Some of the ElviDex Input and Output components of your definition are throwing warnings";
          break;
        case SdRuntimeMessageCodes.GENERIC_WARN_NO_INPUT_PARAMETERS_402:
          msgBody = $"Your app doesn't have any inputs. Use the ElviDex Input component to declare input parameters";
          break;
        case SdRuntimeMessageCodes.GENERIC_WARN_NO_OUTPUT_PARAMETERS_403:
          msgBody = $"Your app doesn't have any outputs. Use the ElviDex Output or Display Geometry components to declare geometry and data";
          break;
        case SdRuntimeMessageCodes.GENERIC_WARN_PUM_COMPUTE_TIME_EXCEEDS_ACCOUNT_LIMIT_404:
          msgBody = $"Your app computes in {firstValue} seconds, but your account is limited to {secondValue} seconds. The definition might be rejected by our servers";
          break;
        // A code with no case here keeps an empty body, so the result is only the header and
        // optional name followed by ": ".
        default:
          break;
      }

      //Add the component name
      if (!string.IsNullOrEmpty(componentName))
        return $"[{codeString}]-[name: {componentName}]: {msgBody}";
      else
        return $"[{codeString}]: {msgBody}";
    }

    public string CodeToString(SdRuntimeMessageCodes code)
    {
      // The header is the enum member name with underscores turned into hyphens; for a value with
      // no named member, ToString gives the number instead.
      return code.ToString().Replace("_","-");
    }

    public SdRuntimeMessageSeverity DetermineSeverity(SdRuntimeMessageCodes code)
    {
      // Severity comes from the second word of the enum name: GENERIC_WARN_NO_INPUT_PARAMETERS_402
      // gives "WARN" and so WARNING, while GH_FATAL_ERR_INVALID_DATA_STRUCTURE_105 gives "FATAL"
      // and so ERROR. Any name whose second word is not "warn", in any letter case, counts as an
      // error. The name needs at least one underscore for split[1] to exist.
      var split = code.ToString().Split('_');

      if (split[1].ToLower() == "warn")
        return SdRuntimeMessageSeverity.WARNING;
      else
        return SdRuntimeMessageSeverity.ERROR;
    }

    public SdRuntimeMessageOrigin DetermineOrigin(SdRuntimeMessageCodes code)
    {
      // Only names starting with "gh", compared case-insensitively, are GH_RUNTIME; IDE_, GENERIC_
      // and FATAL_ codes such as FATAL_ERR_EXCEED_FILE_PARTS_NUM_305 all fall to IDE_RUNTIME.
      if (code.ToString().ToLower().StartsWith("gh"))
        return SdRuntimeMessageOrigin.GH_RUNTIME;
      else
        return SdRuntimeMessageOrigin.IDE_RUNTIME;
    }
  }
}
