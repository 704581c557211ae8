/*
 * Exposes document operations to remote callers, each call opening its own database Access that is
 * disposed when the method returns. Writes run inside a RepeatableRead transaction: insert, both
 * MoveSpecial forms, check-out, rename, delete, check-in, undo check-out and update. On any
 * exception these roll back, build a message from the session's user id, log it and rethrow it as
 * a TransactionException that wraps the original. Reads, Contains, Load, Link and Move call the
 * operations directly without an explicit transaction. Check-out also copies the chosen version's
 * stored file through the file-transfer server before its transaction starts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application;

public class DocumentDB : MarshalByRefObject, IDocumentDB
{
	/// <summary>
	/// Logger named after this class, found by reflection; the ?. passes a missing declaring type
	/// on as null rather than throwing here.
	/// </summary>
	private static readonly ILogger Log = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

	/// <summary>
	/// In the code shown, only CheckOut uses it, to duplicate binary files.
	/// </summary>
	private readonly IFileTransferServer _fileTransferServer;

	public DocumentDB(IFileTransferServer fileTransferServer)
	{
		_fileTransferServer = fileTransferServer;
	}

	public DocumentLong Read(Guid userId, Guid documentId, Guid versionId)
	{
		using Access access = Access.NewAccess();
		return DocumentOps.Read(access, userId, documentId, versionId);
	}

	public DocumentLong Insert(Guid userId, DocumentLong documentLong, VersionRequest verRequest)
	{
		using Access access = Access.NewAccess();
		try
		{
			// RepeatableRead keeps rows the insert has read from being changed by others until
			// commit or rollback.
			access.BeginTransaction(IsolationLevel.RepeatableRead);
			// The returned instance replaces the argument, so the caller receives what
			// DocumentOps.Insert produced rather than the object it sent.
			documentLong = DocumentOps.Insert(access, userId, documentLong, verRequest);
			access.CommitTransaction();
		}
		catch (Exception exception)
		{
			access.RollbackTransaction();
			// The user id in the message comes from the current session, not from the userId
			// argument, and is looked up after the rollback on the same Access.
			string transactionExceptionMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), 46775, GetType().Name);
			Log.LogError(exception, transactionExceptionMessage);
			// The original exception becomes the inner exception, so callers see one exception
			// type for every failed write while the cause is kept.
			throw new TransactionException(transactionExceptionMessage, exception);
		}
		return documentLong;
	}

	public void Link(Guid userId, DocumentLong docLong)
	{
		using Access access = Access.NewAccess();
		DocumentOps.Link(access, docLong);
	}

	public DocumentLong MoveSpecial(Guid userId, DocumentLong docLong, ItemRelation oldRelation, VersionRequest verRequest)
	{
		using Access access = Access.NewAccess();
		try
		{
			access.BeginTransaction(IsolationLevel.RepeatableRead);
			DocumentOps.MoveSpecial(access, userId, docLong, oldRelation, verRequest);
			access.CommitTransaction();
		}
		catch (Exception exception)
		{
			access.RollbackTransaction();
			string transactionExceptionMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), 46791, GetType().Name);
			Log.LogError(exception, transactionExceptionMessage);
			throw new TransactionException(transactionExceptionMessage, exception);
		}
		// Returns the same docLong reference the caller passed; this overload takes no result from
		// DocumentOps.MoveSpecial.
		return docLong;
	}

	/// <summary>
	/// Second MoveSpecial form: the move is described by the original owner entity and the source
	/// folder instead of an old relation and a version request, and nothing is returned.
	/// </summary>
	public void MoveSpecial(Guid userId, DocumentLong docLong, PELDEBEX.ServerCluster.Object.Entity origOwnerEntity, FolderShort sourceFolder)
	{
		using Access access = Access.NewAccess();
		try
		{
			access.BeginTransaction(IsolationLevel.RepeatableRead);
			DocumentOps.MoveSpecial(access, docLong, origOwnerEntity, sourceFolder);
			access.CommitTransaction();
		}
		catch (Exception exception)
		{
			access.RollbackTransaction();
			string transactionExceptionMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), 46791, GetType().Name);
			Log.LogError(exception, transactionExceptionMessage);
			throw new TransactionException(transactionExceptionMessage, exception);
		}
	}

	public bool Contains(ItemRelation itemRelation)
	{
		using Access access = Access.NewAccess();
		// Passes the relation's two type/id pairs and its direction as separate values instead of
		// the relation object.
		return ItemRelationOps.Contains(access, itemRelation.LeftType, itemRelation.LeftId, itemRelation.RightType, itemRelation.RightId, itemRelation.Direction);
	}

	public PELDEBEX.ServerCluster.Document.Document Load(Guid documentId)
	{
		using Access access = Access.NewAccess();
		PELDEBEX.ServerCluster.Document.Document document = DocumentOps.Read(access, documentId);
		// Fills TaskId from the Task row whose DocumentId matches. The id is bound as a parameter,
		// not spliced into the SQL text; for a document with one linked task, TaskId becomes that
		// task's Id.
		document.TaskId = EntityDao.Load<Guid>(access, "SELECT Id FROM Task WHERE DocumentId = @DocumentId", new Parameters { { "@DocumentId", document.Id } }, 30);
		return document;
	}

	public IList<DocumentLong> LoadAllCheckedOut(Guid userId)
	{
		using Access access = Access.NewAccess();
		return DocumentOps.LoadAllCheckedOut(access, userId);
	}

	public PELDEBEX.ServerCluster.Document.Document CheckOut(Guid userId, PELDEBEX.ServerCluster.Document.Document document, Guid versionId)
	{
		using Access access = Access.NewAccess();
		try
		{
			// A new delegate is created for each call, over the injected file-transfer server.
			FileServerDelegate fileServerDelegate = new FileServerDelegate(_fileTransferServer, 2);
			// Reloads the stored document by id, so the latest version is taken from the database
			// and not from the caller's copy.
			PELDEBEX.ServerCluster.Document.Document storedDocument = DocumentOps.Read(access, document.Id);
			// An empty versionId means the latest version. For example, Guid.Empty selects
			// storedDocument.LatestVersionId, and any other id is used as given.
			Guid sourceVersionId = versionId != Guid.Empty ? versionId : storedDocument.LatestVersionId;
			// The chosen version's binary file is duplicated, and the copy's id goes to the
			// check-out. This happens before BeginTransaction, so the copy is outside the database
			// transaction.
			Guid binaryFileId = fileServerDelegate.Duplicate(EntityDao<PELDEBEX.ServerCluster.Document.Version>.Read(access, sourceVersionId).BinaryFileId);
			access.BeginTransaction(IsolationLevel.RepeatableRead);
			// Passes the caller's document, not storedDocument, together with the id of the new
			// file copy.
			PELDEBEX.ServerCluster.Document.Document result = DocumentOps.CheckOut(access, userId, binaryFileId, document);
			access.CommitTransaction();
			return result;
		}
		catch (Exception exception)
		{
			access.RollbackTransaction();
			string transactionExceptionMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), 46809, GetType().Name);
			Log.LogError(exception, transactionExceptionMessage);
			throw new TransactionException(transactionExceptionMessage, exception);
		}
	}

	public void Rename(Guid userId, Guid documentId, string newName)
	{
		using Access access = Access.NewAccess();
		try
		{
			access.BeginTransaction(IsolationLevel.RepeatableRead);
			DocumentOps.Rename(access, userId, documentId, newName);
			access.CommitTransaction();
		}
		catch (Exception exception)
		{
			access.RollbackTransaction();
			string transactionExceptionMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), 46829, GetType().Name);
			Log.LogError(exception, transactionExceptionMessage);
			throw new TransactionException(transactionExceptionMessage, exception);
		}
	}

	public void Delete(Guid userId, Guid documentId, Guid folderId)
	{
		using Access access = Access.NewAccess();
		// Here the session's user id is resolved before the transaction begins, so building the
		// failure message needs no database lookup after the rollback.
		Guid userIdFromSessionId = CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId);
		try
		{
			access.BeginTransaction(IsolationLevel.RepeatableRead);
			DocumentOps.Delete(access, userId, documentId, folderId);
			access.CommitTransaction();
		}
		catch (Exception exception)
		{
			access.RollbackTransaction();
			string transactionExceptionMessage = CheckRights.GetTransactionExceptionMessage(userIdFromSessionId, 46845, GetType().Name);
			Log.LogError(exception, transactionExceptionMessage);
			throw new TransactionException(transactionExceptionMessage, exception);
		}
	}

	public void Move(Guid userId, Guid documentId, Guid srcFolderId, Guid dstFolderId)
	{
		using Access access = Access.NewAccess();
		DocumentOps.Move(access, userId, documentId, srcFolderId, dstFolderId);
	}

	public Guid CheckIn(Guid userId, VersionRequest versionRequest)
	{
		using Access access = Access.NewAccess();
		Guid userIdFromSessionId = CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId);
		try
		{
			access.BeginTransaction(IsolationLevel.RepeatableRead);
			// The new version id is returned only after the commit has succeeded.
			Guid newVersionId = DocumentOps.CheckIn(access, userId, versionRequest);
			access.CommitTransaction();
			return newVersionId;
		}
		catch (Exception exception)
		{
			access.RollbackTransaction();
			string transactionExceptionMessage = CheckRights.GetTransactionExceptionMessage(userIdFromSessionId, 46871, GetType().Name);
			Log.LogError(exception, transactionExceptionMessage);
			throw new TransactionException(transactionExceptionMessage, exception);
		}
	}

	public void UndoCheckOut(Guid userId, Guid documentId)
	{
		using Access access = Access.NewAccess();
		Guid userIdFromSessionId = CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId);
		try
		{
			access.BeginTransaction(IsolationLevel.RepeatableRead);
			DocumentOps.UndoCheckOut(access, userId, documentId);
			access.CommitTransaction();
		}
		catch (Exception exception)
		{
			access.RollbackTransaction();
			string transactionExceptionMessage = CheckRights.GetTransactionExceptionMessage(userIdFromSessionId, 46891, GetType().Name);
			Log.LogError(exception, transactionExceptionMessage);
			throw new TransactionException(transactionExceptionMessage, exception);
		}
	}

	public void Update(Guid userId, PELDEBEX.ServerCluster.Document.Document document)
	{
		using Access access = Access.NewAccess();
		Guid userIdFromSessionId = CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId);
		try
		{
			access.BeginTransaction(IsolationLevel.RepeatableRead);
			DocumentOps.Update(access, document);
			access.CommitTransaction();
		}
		catch (Exception exception)
		{
			access.RollbackTransaction();
			string transactionExceptionMessage = CheckRights.GetTransactionExceptionMessage(userIdFromSessionId, 46909, GetType().Name);
			Log.LogError(exception, transactionExceptionMessage);
			throw new TransactionException(transactionExceptionMessage, exception);
		}
	}

	public event EventHandler<FileTransferEventArgs> OnProgress;

	public void CancelFileUpload()
	{
	}

	/// <summary>
	/// A null lease keeps this remoted instance alive for as long as its host holds it.
	/// </summary>
	public override object InitializeLifetimeService()
	{
		return null;
	}
}
