/*
 * Pairs one company with its phone numbers; the list starts empty, so numbers can be added without
 * a null check.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A company with its phone numbers.</summary>
    [Serializable]
    public class CompanyLong
    {
        public Company Company { get; set; }
        public IList<PhoneNumber> PhoneNumbers { get; set; } = new List<PhoneNumber>();
    }
}
