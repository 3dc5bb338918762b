/*
 * Null-tolerant readers for Windows.Data.Json values. Each getter checks the JSON type before
 * converting and returns a fallback instead of throwing. This lets lookups chain, as in
 * obj.TryGetValue(k).TryGetString(), across missing keys or wrong types. Fallbacks differ: empty
 * string, 0, -1, false, null or a caller's default.
 */
using System;
using System.Diagnostics;
using System.Text;
using Windows.Data.Json;

namespace Telvelor.Extensions
{
  public static class JsonValueExtensions
  {
    [DebuggerStepThrough]
    public static IJsonValue TryGetValue(this JsonObject jObject, string key)
    {
      // Calls JsonObject's own out-parameter overload; a null object or absent key yields null.
      if (jObject != null && jObject.TryGetValue(key, out IJsonValue jValue))
        return jValue;

      return null;
    }

    [DebuggerStepThrough]
    public static string TryGetString(this IJsonValue jValue)
    {
      if (jValue != null && jValue.ValueType == JsonValueType.String)
        return jValue.GetString();

      return string.Empty;
    }

    [DebuggerStepThrough]
    public static int TryGetInteger(this IJsonValue jValue)
    {
      if (jValue != null && jValue.ValueType == JsonValueType.Number)
        return (int)jValue.GetNumber();

      return 0;
    }

    [DebuggerStepThrough]
    public static bool TryGetBoolean(this IJsonValue jValue)
    {
      if (jValue != null && jValue.ValueType == JsonValueType.Boolean)
        return jValue.GetBoolean();

      return false;
    }

    [DebuggerStepThrough]
    public static JsonArray TryGetArray(this IJsonValue jValue)
    {
      if (jValue != null && jValue.ValueType == JsonValueType.Array)
        return jValue.GetArray();

      return null;
    }

    [DebuggerStepThrough]
    public static JsonObject TryGetObject(this IJsonValue jValue)
    {
      if (jValue != null && jValue.ValueType == JsonValueType.Object)
        return jValue.GetObject();
      
      return null;
    }

    /// <summary>
    /// A null array is skipped. The action runs once per element, in order, so a null action fails
    /// only when items exist.
    /// </summary>
    public static void TryForEach(this JsonArray jArray, Action<IJsonValue> action)
    {
      if (jArray == null)
        return;

      foreach (var item in jArray)
        action.Invoke(item);
    }

    [DebuggerStepThrough]
    public static string GetIfString(this IJsonValue jsonValue)
    {
      if (jsonValue != null && jsonValue.ValueType == JsonValueType.String)
        return jsonValue.GetString();

      return string.Empty;
    }

    [DebuggerStepThrough]
    public static int GetIfInt(this IJsonValue jsonValue)
    {
      if (jsonValue != null && jsonValue.ValueType == JsonValueType.Number)
        return (int)jsonValue.GetNumber();

      // -1 instead of 0 lets callers tell a missing number from a real zero, unless -1 is itself a
      // valid value.
      return -1;
    }

    [DebuggerStepThrough]
    public static int GetIfInt(this IJsonValue jsonValue, int defaultValue)
    {
      if (jsonValue != null && jsonValue.ValueType == JsonValueType.Number)
        return (int)jsonValue.GetNumber();

      return defaultValue;
    }

    [DebuggerStepThrough]
    public static IJsonValue TryGet(this JsonObject jsonObject, string key)
    {
        IJsonValue jsonValue = null;

        // jsonObject must not be null here; jsonValue stays null when the key is absent.
        jsonObject.TryGetValue(key, out jsonValue);

        return jsonValue;

    }

    [DebuggerStepThrough]
    public static int? GetNullableInt(this IJsonValue jsonValue)
    {
        // null separates absence from every number, including 0 and -1.
        if (jsonValue != null && jsonValue.ValueType == JsonValueType.Number)
            return (int)jsonValue.GetNumber();

        return null;
    }
  }
}
