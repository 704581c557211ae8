/*
 * Task-property service built on BaseDB<TaskProperty> that adds a usage check and a batch save,
 * and narrows the parameterless ReadAll to active rows.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Task;

namespace PELDEBEX.ServerCluster.Application
{
  public class TaskPropertyDB : BaseDB<TaskProperty>, Client.ITaskPropertyDB
  {
    public void SaveAll(IList<TaskProperty> properties)
    {
      // Each property is saved through BaseDB.Update in its own transaction, so a failure throws
      // TransactionException after the earlier properties have already been committed.
      foreach (TaskProperty p in properties) Update(p);
    }

    public bool IsUsed(Guid taskPropertyId)
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        return TaskPropertyOps.IsUsed(access, taskPropertyId);
      }
    }

    /// <summary>
    /// Only the parameterless ReadAll is narrowed to active rows; the user-filtered overloads still
    /// return every row.
    /// </summary>
    public override IList<TaskProperty> ReadAll()
    {
      return base.ReadAllActive();
    }
  }
}
