/*
 * MSWordField storage: load all, insert returning a Guid, update returning the field, and delete
 * by id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IMSWordFieldDB
    {
        IList<MSWordField> LoadAll();
        Guid Insert(MSWordField msWordField);
        MSWordField Update(MSWordField msWordField);
        void Delete(Guid id);
    }
}
