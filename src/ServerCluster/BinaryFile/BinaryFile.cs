using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.BinaryFile
{
    /// <summary>A file stored in the database (template, attachment, scan content).</summary>
    [Serializable]
    public class BinaryFile : EntityBase
    {
    }
}
