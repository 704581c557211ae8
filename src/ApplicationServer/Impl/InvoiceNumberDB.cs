/*
 * Manages invoice number counters through IInvoiceNumberService, with plain pass-through load,
 * save, update and delete calls. GetNewInvoiceNumber finds the counter row for an invoice type. It
 * then bumps that row directly in the database with a single UPDATE ... RETURNING statement on a
 * fresh Access and returns the value from before the increment as text.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using System.Linq;

namespace PELDEBEX.ServerCluster.Application
{
    public class InvoiceNumberDB : MarshalByRefObject, IInvoiceNumberDB
    {
        private readonly IInvoiceNumberService m_invoiceNumberService;

        public InvoiceNumberDB(IInvoiceNumberService invoiceNumberService)
        {
            this.m_invoiceNumberService = invoiceNumberService;
        }

        public IList<InvoiceNumber> LoadAll()
        {
            return this.m_invoiceNumberService.LoadAll(new PageSortFilter()).Data;
        }

        public InvoiceNumber Save(InvoiceNumber invoiceNumber)
        {
            return this.m_invoiceNumberService.Save(invoiceNumber);
        }

        public InvoiceNumber Load(Guid id)
        {
            return this.m_invoiceNumberService.Load(id);
        }

        public InvoiceNumber Get(Guid id)
        {
            return this.m_invoiceNumberService.Get(id);
        }

        public InvoiceNumber Update(InvoiceNumber invoiceNumber)
        {
            return this.m_invoiceNumberService.Update(invoiceNumber);
        }

        public void Delete(InvoiceNumber invoiceNumber)
        {
            this.m_invoiceNumberService.Delete(invoiceNumber);
        }

        public void Delete(Guid id)
        {
            this.m_invoiceNumberService.Delete(id);
        }

        public string GetNewInvoiceNumber(InvoiceType type)
        {
            // SingleOrDefault yields null when no counter exists for the type, and throws
            // InvalidOperationException if two or more counters share it.
            InvoiceNumber invoiceNumber = this.LoadAll().SingleOrDefault(e => e.Type == type);
            if(invoiceNumber == null)
            {
                // An invoice type with no counter produces an empty string rather than an error.
                return string.Empty;
            }

            int number;
            // RETURNING Number - 1 hands back the value from before the increment: if Number is
            // 41, the row becomes 42 and "41" is returned.
            using (Access access = Access.NewAccess())
            {
                // Counted up and read in one statement: two requests at the same time never get the same number.
                number = Convert.ToInt32(access.ExecuteScalar("UPDATE " + EntityDao<InvoiceNumber>.TableName + " SET Number = Number + 1 WHERE Id = @id RETURNING Number - 1",
                    new Parameters { { "@id", invoiceNumber.Id } }));
            }
            return number.ToString();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
