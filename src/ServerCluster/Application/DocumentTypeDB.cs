/*
 * Reads, lists, inserts, updates and deletes document types for remote callers, each call opening
 * its own Access and delegating to DocumentTypeOps. The using blocks and using declarations behave
 * alike here: the Access is disposed after the returned value has been computed.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Document;

namespace PELDEBEX.ServerCluster.Application;

public class DocumentTypeDB : MarshalByRefObject, IDocumentTypeDB
{
	public DocumentType Read(Guid documentTypeId)
	{
		using (Access access = Access.NewAccess())
		{
			return DocumentTypeOps.Read(access, documentTypeId);
		}
	}

	public IList<DocumentType> ReadAll()
	{
		using (Access access = Access.NewAccess())
		{
			return DocumentTypeOps.ReadAll(access);
		}
	}

	public Guid Insert(DocumentType documentType)
	{
		using (Access access = Access.NewAccess())
		{
			// Returns the Guid that DocumentTypeOps.Insert yields for the new type.
			return DocumentTypeOps.Insert(access, documentType);
		}
	}

	public void Update(DocumentType documentType)
	{
		using Access access = Access.NewAccess();
		DocumentTypeOps.Update(access, documentType);
	}

	public void Delete(Guid documentTypeId)
	{
		using Access access = Access.NewAccess();
		DocumentTypeOps.Delete(access, documentTypeId);
	}

	public override object InitializeLifetimeService()
	{
		return null;
	}
}
