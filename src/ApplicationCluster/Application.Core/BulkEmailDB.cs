/*
 * Gives remote callers read-only access to bulk emails and their sent records through two ops
 * objects it creates itself. A category query either uses the given id alone or, when recursive,
 * first expands it into the ids of its descendant categories through a database lookup. Most list
 * loads pass their result through LargeQuery.HandleList before returning it.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application {
	public class BulkEmailDB : MarshalByRefObject, IBulkEmailDB {
		private readonly IBulkEmailOps _bulkEmailOps;
		private readonly IBulkEmailSentOps _bulkEmailSentOps;

		public BulkEmailDB() {
			_bulkEmailOps = new BulkEmailOps();
			_bulkEmailSentOps = new BulkEmailSentOps();
		}

		public IList<BulkEmailLong> LoadAllByCategoryId(Guid categoryId, bool recursive) {
			IList<Guid> categoryIds;
			if(recursive) {
				// The access is used only for the id lookup and is disposed before the emails are
				// loaded.
				using(var access = Access.NewAccess("DB")) {
					categoryIds = Entity.CategoryOps.LoadAllIdsByParentIdRecursive(access, categoryId);
				}
			} else {
				categoryIds = new List<Guid> {categoryId};
			}
			// Unlike the other list loads, this result is returned without going through
			// LargeQuery.HandleList.
			return _bulkEmailOps.LoadAllByCategoryIds(categoryIds);
		}

		public IList<BulkEmailLong> LoadAllByUserId(Guid userId) {
			var result = _bulkEmailOps.LoadAllByUserId(userId);
			LargeQuery.HandleList(result);
			return result;
		}

		public IList<BulkEmailSent> LoadAllBulkEmailSent(Guid bulkEmailId) {
			var result = _bulkEmailSentOps.LoadAllByBulkEmailId(bulkEmailId);
			LargeQuery.HandleList(result);
			return result;
		}

		public IList<BulkEmail> LoadAll() {
			var result = _bulkEmailOps.LoadAll();
			LargeQuery.HandleList(result);
			return result;
		}

		public int GetBulkEmailMessageCount(Guid bulkEmailId) {
			return _bulkEmailOps.GetBulkEmailMessageCount(bulkEmailId);
		}

		public override object InitializeLifetimeService() {
			//Persist indefinitely
			return null;
		}

		/// <summary>
		/// This overload summarises every bulk email, while the overload below takes the id of a
		/// single one.
		/// </summary>
		public IDictionary<string, double> GetBulkEmailStatusSummary() {
			return _bulkEmailOps.GetBulkEmailStatusSummary();
		}

		public IDictionary<string, double> GetBulkEmailStatusSummary(Guid bulkEmailId) {
			return _bulkEmailOps.GetBulkEmailStatusSummary(bulkEmailId);
		}

		public BulkEmailLong Read(Guid bulkEmailId) {
			return _bulkEmailOps.Read(bulkEmailId);
		}

	}
}
