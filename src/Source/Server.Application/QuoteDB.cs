/*
 * Remoting service for quotes, offering insert, update, delete and loading by opportunity. Each
 * call uses its own PELDEBEXAppService Access context, and a null lease keeps the service alive
 * for the host's lifetime.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Opportunity;

namespace PELDEBEX.ServerCluster.Application
{
    public class QuoteDB : MarshalByRefObject, IQuoteDB
    {
        public Guid Insert(Quote quote)
        {
            using (Access ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                return EntityDao<Quote>.Insert(ctx, quote);
            }
        }
        public Quote Update(Quote quote)
        {
            using (Access ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                EntityDao<Quote>.Update(ctx, quote);
                // Reads the quote back within the same context, so the caller gets the stored
                // record rather than the object it passed in.
                return EntityDao<Quote>.Read(ctx,quote.Id);
            }
        }
        public void Delete(Guid quoteId)
        {
            using (Access ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                EntityDao<Quote>.Delete(ctx, quoteId);
            }
        }

        public IList<Quote> LoadAll(Guid opportunityId)
        {
            using (Access ctx = Access.NewAccess("PELDEBEXAppService"))
            {
                // Loading goes through QuoteOps by opportunity id instead of a generic EntityDao
                // load.
                return QuoteOps.LoadAllByOpportunityId(ctx, opportunityId);
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
