/*
 * Parses a string into an enum value ignoring case, and returns null instead of throwing when the
 * text matches no member name.
 */
#region

using System;
using System.Linq;

#endregion

public static class EnumUtils {

  public static T? Parse<T>(string input) where T : struct {
    if (!typeof (T).IsEnum) throw new ArgumentException("Generic Type 'T' must be an Enum");

    // Names are compared trimmed and upper-cased, so " red " matches Red; numeric strings never
    // match a name and give null.
    if (!String.IsNullOrEmpty(input) && Enum.GetNames(typeof (T)).Any(e => e.Trim().ToUpperInvariant() == input.Trim().ToUpperInvariant())) {
      return (T) Enum.Parse(typeof (T), input, true);
    }

    return null;
  }
}
