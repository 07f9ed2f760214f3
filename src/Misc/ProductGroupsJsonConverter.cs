using IXRIVAN.DAL;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXRIVAN.Misc
{
    /// <summary>
    /// Writes and reads a list of product groups through ClsPrdGroup.ToJson and
    /// ClsPrdGroup.SetProductGroupProperty, the same way CustomerSummaryJsonConvert does for customers.
    /// </summary>
    public class ProductGroupsJsonConverter : JsonConverter
    {
        private static readonly Type ModelType = typeof(IEnumerable<ClsPrdGroup>);

        public override bool CanConvert(Type objectType)
        {
            return ModelType.IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            foreach (var group in (IEnumerable<ClsPrdGroup>)value)
                group.ToJson(ref writer);
            writer.WriteEndArray();
        }

        /// <summary>
        /// Every StartObject starts a new group and each property name goes to the most recent one;
        /// the first EndArray ends the read.
        /// </summary>
        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            List<ClsPrdGroup> resultList = new List<ClsPrdGroup>();
            ClsPrdGroup tmpGroup = null;
            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        tmpGroup = new ClsPrdGroup();
                        resultList.Add(tmpGroup);
                        break;
                    case JsonToken.PropertyName:
                        ClsPrdGroup.SetProductGroupProperty(reader, tmpGroup);
                        break;
                    case JsonToken.EndArray:
                        return resultList;
                }
            }
            return resultList;
        }
    }
}
