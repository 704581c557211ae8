/*
 * Manages document templates keyed by file extension for remote callers, opening a fresh database
 * Access for each read, insert or delete and disposing it on return. Insert stores only the
 * DocumentTemplate carried inside the long form.
 */
using System;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application;

public class DocumentTemplateDB : MarshalByRefObject, IDocumentTemplateDB
{
	public DocumentTemplateLong Read(string ext)
	{
		using Access access = Access.NewAccess();
		return DocumentTemplateOps.Read(access, ext);
	}

	public void Insert(DocumentTemplateLong docTemplateLong, FileUploadArgs fileUploadArgs)
	{
		using Access access = Access.NewAccess();
		EntityDao<DocumentTemplate>.Insert(access, docTemplateLong.DocumentTemplate);
	}

	public void Delete(string ext)
	{
		using Access access = Access.NewAccess();
		DocumentTemplateOps.Delete(access, ext);
	}

	public event EventHandler<FileTransferEventArgs> OnProgress;

	public void CancelFileUpload()
	{
	}

	/// <summary>
	/// A null lease means the remoted instance never expires on its own.
	/// </summary>
	public override object InitializeLifetimeService()
	{
		return null;
	}
}
