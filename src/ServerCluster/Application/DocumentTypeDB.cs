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
		DocumentType result = null;
		using (Access access = Access.NewAccess())
		{
			result = DocumentTypeOps.Read(access, documentTypeId);
		}
		return result;
	}

	public IList<DocumentType> ReadAll()
	{
		IList<DocumentType> result = null;
		using (Access access = Access.NewAccess())
		{
			result = DocumentTypeOps.ReadAll(access);
		}
		return result;
	}

	public Guid Insert(DocumentType documentType)
	{
		Guid result = Guid.Empty;
		using (Access access = Access.NewAccess())
		{
			result = DocumentTypeOps.Insert(access, documentType);
		}
		return result;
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
