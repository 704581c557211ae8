/*
 * Checks three client-side facades over server services. A project type counts as used only once a
 * project of that type is stored. A company's latest opportunities come newest first and are cut
 * to the requested count. A due popup opportunity reminder reaches the owner's session carrying
 * the opportunity's id, name and addition time, reusing the messaging start and session helpers of
 * MessagingTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using Spring.Context;
using Xunit;
using Entity = PELDEBEX.ServerCluster.Object.Entity;

namespace PELDEBEX.AppServer.Tests
{
    [Collection("Server")]
    public class OpportunityProjectTests
    {
        private readonly IApplicationContext context;

        public OpportunityProjectTests(ServerFixture fixture)
        {
            context = fixture.Context;
        }

        [Fact]
        public void ProjectTypeIsUsedOnceAProjectOfThatTypeIsStored()
        {
            var types = new ProjectTypeDB(context.GetObject<IProjectTypeService>("ProjectTypeService"));
            var type = new ProjectType { Name = "Fit-out" };
            // Save returns the new id, which the type needs before a project can refer to it.
            type.Id = types.Save(type);
            Assert.False(types.IsUsed(type.Id));

            new ProjectDB(context.GetObject<PELDEBEX.ServerCluster.Client.IProjectService>()).Insert(new ProjectLong { Project = new Project { Name = "Office", Type = type } });

            Assert.True(types.IsUsed(type.Id));
        }

        [Fact]
        public void LatestOpportunitiesOfACompanyComeLastAddedFirst()
        {
            var service = context.GetObject<IOpportunityService>("OpportunityService");
            var company = new Entity(EntityType.Company, Guid.NewGuid());
            // Addition times are one, two and three days from today, so ids[2] is the latest; with
            // a count of 2 the expected result is ids[2] then ids[1].
            var ids = Enumerable.Range(1, 3).Select(i => service.Save(new Opportunity { Name = "Deal " + i, AdditionTime = DateTime.Today.AddDays(i) }).Id).ToList();
            new RelationService().Save(company, ItemType.Opportunity, ids);

            var latest = new OpportunityDB(service).LoadAllLatest(company, false, 2);

            Assert.Equal(new[] { ids[2], ids[1] }, latest.Select(o => o.Id));
        }

        [Fact]
        public void DuePopupOpportunityReminderReachesTheOwnerWithTheOpportunityAsListed()
        {
            // Starts messaging only if MessagingTests has not already done so in this process.
            MessagingTests.StartMessaging(context);
            Guid owner = Guid.NewGuid();
            Guid session = MessagingTests.OpenSession(owner);
            var service = context.GetObject<IOpportunityService>("OpportunityService");
            // An addition time three days back lets the assert show that the message carries the
            // stored time.
            var opportunity = service.Save(new Opportunity { Name = "Renewal", OwnerId = owner, AdditionTime = DateTime.Today.AddDays(-3) });
            var reminder = new OpportunityReminder { OpportunityId = opportunity.Id, ReminderType = ReminderType.Popup, ReminderTime = DateTime.UtcNow };
            using (var access = Access.NewAccess())
            {
                EntityDao<OpportunityReminder>.Insert(access, reminder);
            }

            var manager = new OpportunityReminderManager(service, context.GetObject<IAccountService>("AccountService"));
            manager.Start();
            try
            {
                // Only the first OpportunityMessage is checked; other records among the session's
                // messages are ignored.
                var listed = MessagingTests.AwaitMessages(session).Select(m => m.Record).OfType<OpportunityMessage>().First().Opportunity;
                Assert.Equal(new object[] { opportunity.Id, "Renewal", opportunity.AdditionTime }, new object[] { listed.Id, listed.Name, listed.AdditionTime });
            }
            finally
            {
                manager.Stop();
                // Runs after Stop so the manager cannot act on the reminder meanwhile, and removes
                // it in case it is still stored.
                service.RemoveReminder(reminder);
            }
        }
    }
}
