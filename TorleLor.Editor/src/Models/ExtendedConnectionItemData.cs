/*
 * Stores drawing data for a connection, namely the smart-line flag and the bend points, identified
 * by ID. Because of the OptIn setting, only members marked JsonProperty are serialized.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorleLor.Editor.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ExtendedConnectionItemData : DataItemBase
    {
        [JsonProperty]
        public bool UsesSmartLines { get; set; }

        [JsonProperty]
        public List<(double X, double Y)> Points { get; set; } = new List<(double X, double Y)>();

        public ExtendedConnectionItemData()
        {
        }

        public ExtendedConnectionItemData(Guid id)
        {
            ID = id;
        }

        protected override string GetDescription()
        {
            return $"Extended connection data for id {ID}";
        }
    }
}
