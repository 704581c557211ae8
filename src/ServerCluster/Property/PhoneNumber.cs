using System;
using System.Linq;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>A phone number of a contact or company.</summary>
    [Serializable]
    public class PhoneNumber : EntityBase
    {
        public string Label { get; set; }
        public string CountryCode { get; set; }
        public string AreaCode { get; set; }
        public string LocalNumber { get; set; }
        public string Extension { get; set; }
        public bool IsDefault { get; set; }
        public EntityType EntityType { get; set; }
        public Guid EntityId { get; set; }

        /// <summary>Whether a dialled number reaches this one: its digits end with this area code and local number.</summary>
        public bool Matches(string number)
        {
            var own = Digits(AreaCode + LocalNumber);
            return own.Length > 0 && Digits(number).EndsWith(own, StringComparison.Ordinal);
        }

        private static string Digits(string text)
        {
            return new string((text ?? string.Empty).Where(char.IsDigit).ToArray());
        }

        /// <summary>The number as dialled: "+country area local ext. extension".</summary>
        public override string ToString()
        {
            var number = string.Join(" ", new[]
            {
                string.IsNullOrWhiteSpace(CountryCode) ? null : "+" + CountryCode.TrimStart('+'),
                AreaCode,
                LocalNumber
            }.Where(s => !string.IsNullOrWhiteSpace(s)));
            return string.IsNullOrWhiteSpace(Extension) ? number : number + " ext. " + Extension;
        }
    }
}
