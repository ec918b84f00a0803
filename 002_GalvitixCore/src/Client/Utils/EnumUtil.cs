/*
 * IsValidValue checks for an EnumValue whose Value is a T; ToEnumValue casts without any check.
 */
namespace Galvitix.Core.Client.Utils
{
  internal static class EnumUtil
  {
    public static bool IsValidValue<T>(object value)
    {
      return value is EnumValue && ((EnumValue) value).Value is T;
    }

    public static EnumValue ToEnumValue(object value)
    {
      return (EnumValue) value;
    }
  }
}
