/*
 * Stores each concrete account kind in its own table and reaches them through EntityDao<T>, chosen
 * by runtime type. Methods that take a base-typed account or only an id either dispatch on the
 * item's type or try every known kind. Dispatch goes through the reflective Dao helper, which
 * picks the generic DAO method by name and argument shape. Bag updates run in one transaction and
 * are then re-read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// The accounts of the users; each kind of account is stored in a table of its own.
    /// </summary>
    public class AccountService : ObjectService<AccountBase>, IAccountService
    {
        /// <summary>
        /// Computed once per process: every non-abstract AccountBase subclass in AccountBase's own
        /// assembly. Subclasses defined in other assemblies are not included.
        /// </summary>
        private static readonly Type[] Kinds = typeof(AccountBase).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && typeof(AccountBase).IsAssignableFrom(t)).ToArray();

        public IList<TAccount> LoadAll<TAccount>(bool isIncludeDisabled) where TAccount : AccountBase
        {
            using (var access = Access.NewAccess())
            {
                return isIncludeDisabled
                    ? EntityDao<TAccount>.LoadAll(access)
                    : EntityDao<TAccount>.LoadWhere(access, "IsDisabled = false");
            }
        }

        public IList<AccountBase> LoadAll(Guid userId, bool isIncludeDisabled)
        {
            // When isIncludeDisabled is false, the filter is "OwnerId = @ownerId AND IsDisabled =
            // false"; the same clause is sent to every kind's table.
            return Load("OwnerId = @ownerId" + (isIncludeDisabled ? "" : " AND IsDisabled = false"), new Parameters { { "@ownerId", userId } });
        }

        public override IList<AccountBase> LoadAll()
        {
            return Load(null, null);
        }

        public bool HasAccount<TAccount>() where TAccount : AccountBase
        {
            using (var access = Access.NewAccess())
            {
                // Counts only enabled accounts of the given kind.
                return EntityDao<TAccount>.Count(access, "IsDisabled = false") > 0;
            }
        }

        public override AccountBase Get(Guid id)
        {
            using (var access = Access.NewAccess())
            {
                // Tries each kind's table in turn and returns the first hit, or null if no table
                // holds the id.
                return Kinds.Select(kind => (AccountBase)Dao(kind, "Read", access, id)).FirstOrDefault(a => a != null);
            }
        }

        public override AccountBase Save(AccountBase item)
        {
            using (var access = Access.NewAccess())
            {
                Dao(item.GetType(), "Save", access, item);
            }
            return item;
        }

        /// <summary>
        /// Saves the account and then re-reads it, so the caller gets the stored state rather than
        /// the instance it passed in.
        /// </summary>
        public override AccountBase Update(AccountBase item)
        {
            Save(item);
            return Get(item.Id);
        }

        /// <summary>
        /// Deletes run before saves, all in one transaction. Null lists count as empty.
        /// </summary>
        public override UpdateBag<AccountBase> Update(UpdateBag<AccountBase> bag)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                foreach (var item in bag.Deleted ?? new List<AccountBase>())
                {
                    Dao(item.GetType(), "Delete", access, item.Id);
                }
                foreach (var item in (bag.Added ?? new List<AccountBase>()).Concat(bag.Updated ?? new List<AccountBase>()))
                {
                    Dao(item.GetType(), "Save", access, item);
                }
                access.CommitTransaction();
            }
            // Added and updated accounts are re-read one by one after the commit. Deleted accounts
            // are returned as passed in.
            return new UpdateBag<AccountBase>
            {
                Added = (bag.Added ?? new List<AccountBase>()).Select(a => Get(a.Id)).ToList(),
                Updated = (bag.Updated ?? new List<AccountBase>()).Select(a => Get(a.Id)).ToList(),
                Deleted = bag.Deleted ?? new List<AccountBase>()
            };
        }

        public override void Delete(Guid id)
        {
            using (var access = Access.NewAccess())
            {
                foreach (var kind in Kinds)
                {
                    // The id is not typed, so a delete is sent to every kind's table.
                    Dao(kind, "Delete", access, id);
                }
            }
        }

        private static IList<AccountBase> Load(string where, Parameters parameters)
        {
            using (var access = Access.NewAccess())
            {
                // A null where clause loads every row of each kind, and the results of all kinds
                // are concatenated.
                return Kinds.SelectMany(kind => (IEnumerable<AccountBase>)Dao(kind, "LoadWhere", access, where, parameters, 30)).ToList();
            }
        }

        /// <summary>Calls the EntityDao method of that name for the stored kind of account.</summary>
        private static object Dao(Type kind, string name, params object[] args)
        {
            // Finds the static method of EntityDao<kind> with this name and argument count. When
            // args[1] is not null, its second parameter must also accept args[1]. For example,
            // ("Read", access, id) matches Read(access, Guid). If nothing matches, First throws.
            return typeof(EntityDao<>).MakeGenericType(kind).GetMethods()
                .First(m => m.Name == name && m.GetParameters().Length == args.Length &&
                            (args[1] == null || m.GetParameters()[1].ParameterType.IsInstanceOfType(args[1])))
                .Invoke(null, args);
        }
    }
}
