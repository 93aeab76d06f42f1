using System;
using Newtonsoft.Json;

namespace Models
{
    /// <summary>
    /// One column of a data record; a column the record does not have is null.
    /// </summary>
    [JsonConverter(typeof(ColumnConverter))]
    public class Column<T>
    {
        public T Value;
    }

    /// <summary>
    /// Reads a column from its plain JSON value.
    /// </summary>
    class ColumnConverter : JsonConverter
    {
        public override bool CanWrite { get { return false; } }

        public override bool CanConvert(Type objectType)
        {
            return objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Column<>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object column = Activator.CreateInstance(objectType);
            objectType.GetField("Value").SetValue(column, serializer.Deserialize(reader, objectType.GetGenericArguments()[0]));
            return column;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The record types of the static data.
    /// </summary>
    public class StaticData
    {
        public class text
        {
            public Column<string> key;
            public Column<string> en;
            public Column<string> ru;
            public Column<string> pl;
        }

        public class vehicle
        {
            public Column<int> id;
            public Column<int> hardness;
            public Column<int> damage;
            public Column<int> speed;
            public Column<int> attackspeed;
            public Column<float> gold_mult;
            public Column<int> show_in_game;
        }

        public class level
        {
            public Column<int> xp;
            public Column<string> name;
        }
    }
}
