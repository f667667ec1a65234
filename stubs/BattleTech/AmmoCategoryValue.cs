// Stand-in for the game's ammunition category; in JSON a category is written by its name.
using System;
using Newtonsoft.Json;

namespace BattleTech
{
    [JsonConverter(typeof(ByName))]
    public class AmmoCategoryValue
    {
        public int AmmoCategoryID { get; }
        public string Name { get; }
        public string FriendlyName { get { return Name; } }
        public bool Is_NotSet { get { return AmmoCategoryID == 0; } }
        public bool UsesInternalAmmo { get; }

        public AmmoCategoryValue(int id, string name, bool usesInternalAmmo = false)
        {
            AmmoCategoryID = id;
            Name = name;
            UsesInternalAmmo = usesInternalAmmo;
        }

        public class ByName : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return objectType == typeof(AmmoCategoryValue); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return AmmoCategoryEnumeration.GetAmmoCategoryByName((string)reader.Value);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((AmmoCategoryValue)value).Name);
            }
        }
    }
}
