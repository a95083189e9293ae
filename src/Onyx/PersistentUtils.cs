/*
 * Writes and reads save values in binary. Each Write has a matching Read, and the pairs must be
 * called in the same order on save and on load. The JSON helpers append name and value pieces to a
 * StringBuilder for the text form.
 */
using System;
using System.IO;
using System.Text;

namespace Onyx
{
    /// <summary>
    /// The save file's value layouts: each Read reads back what its Write wrote.
    /// </summary>
    public static class PersistentUtils
    {
        public static void WriteInt(BinaryWriter writer, int value)
        {
            writer.Write(value);
        }

        public static int ReadInt(BinaryReader reader)
        {
            return reader.ReadInt32();
        }

        public static void WriteBool(BinaryWriter writer, bool value)
        {
            writer.Write(value);
        }

        public static bool ReadBool(BinaryReader reader)
        {
            return reader.ReadBoolean();
        }

        public static void WriteGuid(BinaryWriter writer, Guid value)
        {
            // Guid.ToByteArray gives the 16 bytes that ReadGuid reads back.
            writer.Write(value.ToByteArray());
        }

        public static Guid ReadGuid(BinaryReader reader)
        {
            return new Guid(reader.ReadBytes(16));
        }

        public static void WriteEnum(BinaryWriter writer, Enum value)
        {
            // Stored as the member's Int32 value, so renaming a member keeps saves loadable, but
            // renumbering changes what they load as.
            writer.Write(Convert.ToInt32(value));
        }

        public static object ReadEnum(BinaryReader reader, Type enumType)
        {
            // Returns a value of enumType even for a number that no member has.
            return Enum.ToObject(enumType, reader.ReadInt32());
        }

        public static void WriteJsonBool(StringBuilder writer, string name, bool value)
        {
            // Names are written without escaping, so a name must hold no quotes or backslashes for
            // the JSON to stay valid.
            writer.Append('"').Append(name).Append("\":").Append(value ? "true" : "false");
        }

        public static void WriteJsonEnum(StringBuilder writer, string name, Enum value)
        {
            // Append(Enum) writes the member's name, for example "Mode":"Enabled", unlike
            // WriteEnum, which writes the number.
            writer.Append('"').Append(name).Append("\":\"").Append(value).Append('"');
        }

        public static void WriteJsonArrayBegin(StringBuilder writer, string name)
        {
            writer.Append('"').Append(name).Append("\":[");
        }

        public static void WriteJsonArrayValue(StringBuilder writer, string value)
        {
            writer.Append('"').Append(value).Append('"');
        }

        public static void WriteJsonArrayEnd(StringBuilder writer)
        {
            writer.Append(']');
        }

        public static void WriteJsonComma(StringBuilder writer)
        {
            // No other piece adds a comma, so callers place one between members and between array
            // values.
            writer.Append(',');
        }
    }
}
