/*
 * Write-only System.Text.Json converters that emit float, double and decimal as raw numbers with
 * at least one and up to twelve fractional digits; Read throws, so these converters cannot
 * deserialize.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

#nullable enable

namespace TordeTra.Shared.Tools;

public abstract class JsonConverterBase<T> : JsonConverter<T>
{
    public abstract string AsString(T value);

    public override T Read(
        ref Utf8JsonReader reader,
        Type typeToConvert,
        JsonSerializerOptions options)
    {
        throw new NotImplementedException();
    }

    public override void Write(
        Utf8JsonWriter writer,
        T value,
        JsonSerializerOptions options)
    {
        // ToString follows the current culture, so a comma decimal separator is swapped for a dot:
        // 1.5 under a comma culture prints "1,5" and is written as 1.5, while 3 becomes 3.0.
        writer.WriteRawValue(
            AsString(value).Replace(',', '.'),
            skipInputValidation: true);
    }
}

public class FloatJsonConverter : JsonConverterBase<float>
{
    public override string AsString(float value) =>
        value.ToString("0.0###########");
}

public class DoubleJsonConverter : JsonConverterBase<double>
{
    public override string AsString(double value) =>
        value.ToString("0.0###########");
}

public class DecimalJsonConverter : JsonConverterBase<decimal>
{
    public override string AsString(decimal value) =>
        value.ToString("0.0###########");
}
