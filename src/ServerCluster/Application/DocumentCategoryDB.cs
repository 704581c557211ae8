/*
 * Serves document categories to remote callers: each read, insert, update, delete or full listing
 * opens its own database Access, makes one data-access call and disposes the Access on return.
 * Folder synchronisation runs instead as a background request in the injected cache. BeginSync
 * hands back the request id, which the caller then passes to GetProgress, Cancel, EndSync or
 * EndRequest.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application;

public class DocumentCategoryDB : MarshalByRefObject, IDocumentCategoryDB
{
	private readonly IAsyncRequestCache _asyncRequestCache;

	public DocumentCategoryDB(IAsyncRequestCache asyncRequestCache)
	{
		_asyncRequestCache = asyncRequestCache;
	}

	public DocumentCategory Read(Guid documentCategoryId)
	{
		using Access access = Access.NewAccess();
		return EntityDao<DocumentCategory>.Read(access, documentCategoryId);
	}

	public Guid Insert(DocumentCategory documentCategory)
	{
		using Access access = Access.NewAccess();
		return EntityDao<DocumentCategory>.Insert(access, documentCategory);
	}

	public void Update(DocumentCategory documentCategory)
	{
		using Access access = Access.NewAccess();
		EntityDao<DocumentCategory>.Update(access, documentCategory);
	}

	public void Delete(Guid documentCategoryId)
	{
		using Access access = Access.NewAccess();
		EntityDao<DocumentCategory>.Delete(access, documentCategoryId);
	}

	/// <summary>
	/// Returning null gives this remoted object no lease, so it does not expire while its host
	/// keeps it.
	/// </summary>
	public override object InitializeLifetimeService()
	{
		return null;
	}

	public IList<DocumentCategory> ReadAll()
	{
		using Access access = Access.NewAccess();
		return DocumentCategoryOps.ReadAll(access);
	}

	public Guid BeginSync()
	{
		// The progress reporter and cancellation token passed to the action are forwarded
		// unchanged to SyncFolder.
		return _asyncRequestCache.BeginRunAction(delegate(IProgress<AsyncRequestProgress> p, System.Threading.CancellationToken c)
		{
			DocumentCategoryOps.SyncFolder(p, c);
		});
	}

	public void EndRequest(Guid requestId)
	{
		_asyncRequestCache.EndRun(requestId);
	}

	public AsyncRequestProgress GetProgress(Guid requestId)
	{
		return _asyncRequestCache.GetProgress(requestId);
	}

	public void Cancel(Guid requestId)
	{
		_asyncRequestCache.Cancel(requestId);
	}

	/// <summary>
	/// Asks the cache for the request's result, typed as a DocumentCategory.
	/// </summary>
	public DocumentCategory EndSync(Guid requestId)
	{
		return _asyncRequestCache.EndRun<DocumentCategory>(requestId);
	}
}
