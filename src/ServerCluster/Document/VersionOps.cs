/*
 * Reads one document version by id and returns it converted to VersionLong by ItemOps.As.
 */
using System;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for document versions.</summary>
    public static class VersionOps
    {
        public static VersionLong Read(Access access, Guid versionId)
        {
            return ItemOps.As<VersionLong>(EntityDao<Version>.Read(access, versionId));
        }
    }
}
