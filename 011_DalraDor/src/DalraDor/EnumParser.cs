using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ElviDex.SDK.Util;

namespace DalraDor
{
  /// <summary>
  /// Parses the text a user gives for an enum (the member's name, its [EnumMember] value or its [Description], in any case)
  /// and describes the valid options. The member standing for "unknown" is no valid option.
  /// </summary>
  public class EnumParser<TEnum> where TEnum : struct, Enum
  {
    private readonly TEnum _unknown;

    /// <param name="unknown">The member standing for an unknown value.</param>
    /// <param name="conjunction">The word joining the last two options ("and", "or").</param>
    public EnumParser(TEnum unknown, string conjunction)
    {
      _unknown = unknown;
      EnumDescriptionsDict = Enum.GetValues(typeof(TEnum)).Cast<TEnum>().ToDictionary(v => v, Description);
      ValidEnumDescriptionsDict = EnumDescriptionsDict.Where(kvp => !kvp.Key.Equals(unknown)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
      var options = ValidEnumDescriptionsDict.Keys.Select(v => $"\"{v.ToString().ToLower()}\"").ToList();
      ValidOptionsString = options.Count > 1
        ? string.Join(", ", options.Take(options.Count - 1)) + $" {conjunction} " + options.Last()
        : options.FirstOrDefault() ?? string.Empty;
    }

    /// <summary>Every member with its description (its [Description], else its name).</summary>
    public Dictionary<TEnum, string> EnumDescriptionsDict { get; }

    /// <summary>The members that are valid options, with their descriptions.</summary>
    public Dictionary<TEnum, string> ValidEnumDescriptionsDict { get; }

    /// <summary>The valid options as a user writes them, e.g. <c>"a", "b" or "c"</c>.</summary>
    public string ValidOptionsString { get; }

    /// <summary>
    /// Parses the text into a valid member.
    /// </summary>
    /// <param name="text">The text to parse.</param>
    /// <param name="invalidFormat">The message for a text that is no option: {0} the text, {1} the valid options.</param>
    /// <param name="missingMessage">The message for a missing text.</param>
    public bool TryParse(string text, string invalidFormat, string missingMessage, out TEnum value, out string errorMessage)
    {
      value = _unknown;
      errorMessage = null;
      if (string.IsNullOrWhiteSpace(text))
      {
        errorMessage = missingMessage;
        return false;
      }
      var trimmed = text.Trim();
      foreach (var kvp in ValidEnumDescriptionsDict)
      {
        if (string.Equals(kvp.Key.ToString(), trimmed, StringComparison.OrdinalIgnoreCase)
          || string.Equals(kvp.Key.GetEnumMemberValue(), trimmed, StringComparison.OrdinalIgnoreCase)
          || string.Equals(kvp.Value, trimmed, StringComparison.OrdinalIgnoreCase))
        {
          value = kvp.Key;
          return true;
        }
      }
      errorMessage = string.Format(invalidFormat, text, ValidOptionsString);
      return false;
    }

    private static string Description(TEnum value)
    {
      var field = typeof(TEnum).GetField(value.ToString());
      return field?.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault()?.Description
        ?? value.ToString();
    }
  }
}
