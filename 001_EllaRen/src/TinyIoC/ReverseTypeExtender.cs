/*
 * Exposes properties of System.Type as extension methods, so callers can write type.IsClass() or
 * type.BaseType() instead of reading the property. Each method only returns the property of the
 * same name on its argument and keeps no state. A null argument throws NullReferenceException.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace TinyIoC
{
  [ExcludeFromCodeCoverage]
  static class ReverseTypeExtender
  {
    public static bool IsClass(this System.Type type)
    {
      return type.IsClass;
    }

    public static bool IsAbstract(this System.Type type)
    {
      return type.IsAbstract;
    }

    public static bool IsInterface(this System.Type type)
    {
      return type.IsInterface;
    }

    public static bool IsPrimitive(this System.Type type)
    {
      return type.IsPrimitive;
    }

    public static bool IsValueType(this System.Type type)
    {
      return type.IsValueType;
    }

    public static bool IsGenericType(this System.Type type)
    {
      return type.IsGenericType;
    }

    public static bool IsGenericParameter(this System.Type type)
    {
      return type.IsGenericParameter;
    }

    public static bool IsGenericTypeDefinition(this System.Type type)
    {
      return type.IsGenericTypeDefinition;
    }

    /// <summary>
    /// Returns null for System.Object and for interfaces, so a loop walking up the hierarchy should
    /// stop on null.
    /// </summary>
    public static System.Type BaseType(this System.Type type)
    {
      return type.BaseType;
    }

    public static Assembly Assembly(this System.Type type)
    {
      return type.Assembly;
    }
  }
}
