/*
 * Converts sequences of ClsCustomerDetail to and from a JSON array and hands each element's fields
 * to ClsCustomerDetail itself. Writing wraps every element's ToJson output in array brackets.
 * Reading walks the tokens by hand instead of asking the serializer to build objects.
 */
using IXRIVAN.DAL;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXRIVAN.Classes.Misc
{
    public class CustomerDetailJsonConvert : JsonConverter
    {
        /// <summary>
        /// A single shared instance, so the converter can be registered with a serializer without
        /// creating a new one each time.
        /// </summary>
        public static readonly CustomerDetailJsonConvert Instance = new CustomerDetailJsonConvert();

        private static readonly Type ModelType = typeof(IEnumerable<ClsCustomerDetail>);

        public override bool CanConvert(Type objectType)
        {
            // True for IEnumerable<ClsCustomerDetail> and any type assignable to it, such as
            // List<ClsCustomerDetail>.
            return ModelType.IsAssignableFrom(objectType);
        }


        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            IEnumerable<ClsCustomerDetail> classes = (IEnumerable<ClsCustomerDetail>)value;
            writer.WriteStartArray();
            foreach (var cls in classes)
                cls.ToJson(ref writer);


            writer.WriteEndArray();
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            List<ClsCustomerDetail> resultList = new List<ClsCustomerDetail>();
            ClsCustomerDetail tmpCus = null;
            // The first Read moves past the opening bracket. Each StartObject creates a record and
            // adds it to the list at once, and each property name is applied to the latest record.
            // The loop returns at the first EndArray or at the end of input, so [] gives an empty
            // list.
            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        tmpCus = new ClsCustomerDetail();
                        resultList.Add(tmpCus);
                        break;
                    case JsonToken.PropertyName:
                        SetProperty(reader, tmpCus);
                        break;
                    case JsonToken.EndArray:
                        return resultList;
                }
            }

            return resultList;
        }

        static void SetProperty(JsonReader reader, ClsCustomerDetail model)
        {
            ClsCustomerDetail.SetCustomerProperty(reader, model);
        }
    }
}
