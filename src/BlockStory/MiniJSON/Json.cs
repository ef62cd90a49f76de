/*
 * Converts between JSON text and plain objects. Deserialize parses with JsonDocument, and the
 * recursive Read copies every element into dictionaries, lists, strings, longs, doubles and bools
 * before the document is disposed. Serialize runs the recursive Write into a Utf8JsonWriter over a
 * memory stream and returns the bytes as UTF-8 text. Both sides follow the same number rule:
 * fractional values travel as double and whole ones as long.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace BlockStory.MiniJSON
{
    /// <summary>
    /// JSON text to and from plain objects: objects become Dictionary&lt;string, object&gt;, arrays
    /// List&lt;object&gt;, whole numbers long and other numbers double. Parsing is done by System.Text.Json.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// Returns null for text that is not JSON, as callers test the result with "as" instead of
        /// catching.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    // Read copies everything out before the using block ends. This matters because
                    // JsonElement values are no longer valid once their document is disposed.
                    return Read(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> table = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        // The parser accepts repeated property names and enumerates each one, so
                        // the last value for a name wins.
                        table[p.Name] = Read(p.Value);
                    }
                    return table;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(Read(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    long l;
                    // A number becomes a long only when its text has no fraction or exponent and
                    // it fits in 64 bits. For example, "3" gives 3L, while "3.0" and "1e3" give
                    // the doubles 3.0 and 1000.0, and a whole number beyond long.MaxValue fails
                    // TryGetInt64 and becomes a double.
                    if (raw.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l))
                    {
                        return l;
                    }
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Floats and doubles are always written with a decimal point or exponent, so they read back
        /// as double, while whole-number types read back as long.
        /// </summary>
        public static string Serialize(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                JsonWriterOptions options = new JsonWriterOptions();
                // Relaxed escaping writes non-ASCII and HTML-sensitive characters as they are
                // instead of as escape sequences.
                options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
                // Disposing the writer flushes it, so this using block must close before ToArray
                // reads the stream; otherwise buffered output would be missing.
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    Write(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// The type tests run in order. An object that is both a dictionary and a list is written
        /// as an object, and anything unrecognised ends up as a string from ToString, with an enum
        /// written by its name.
        /// </summary>
        static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is string)
            {
                writer.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    // Keys go through ToString, so an int key 5 becomes the property "5" and reads
                    // back as a string.
                    writer.WritePropertyName(entry.Key.ToString());
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IList)
            {
                writer.WriteStartArray();
                foreach (object item in (IList)value)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else if (value is float || value is double || value is decimal)
            {
                double d = Convert.ToDouble(value);
                // JSON has no literal for NaN or infinity, so those values are written as null.
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    writer.WriteNullValue();
                    return;
                }
                // A float is formatted as a float so it keeps its short form: 0.1f gives "0.1",
                // whereas widening it to double first would give "0.10000000149011612".
                string text = value is float
                    ? ((float)value).ToString("R", CultureInfo.InvariantCulture)
                    : d.ToString("R", CultureInfo.InvariantCulture);
                // Whole values get ".0" appended so they read back as double: 3.0 formats as "3"
                // and is written as 3.0, while "1E+20" already has an exponent and is left as is.
                if (text.IndexOfAny(new char[] { '.', 'E', 'e' }) < 0)
                {
                    text += ".0";
                }
                writer.WriteRawValue(text);
            }
            else if (value is char)
            {
                writer.WriteStringValue(value.ToString());
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int
                || value is uint || value is long)
            {
                // Every signed type and uint fits in long, so they share one path. ulong is
                // handled separately because values above long.MaxValue would overflow the
                // conversion.
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (value is ulong)
            {
                writer.WriteNumberValue((ulong)value);
            }
            else
            {
                writer.WriteStringValue(value.ToString());
            }
        }
    }
}
