/*
 * Runs the service classes against the real database: a Frequency is inserted, listed both whole
 * and by id, then deleted. The tests also check the seeded institution row, and that a database
 * error comes back on the record instead of as an exception.
 */
using System.Linq;
using Xunit;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// The chain the pages rest on: AppService, BusLogic, DataAccess, Enterprise Library, SqlClient, the SQL Server
    /// stand-in and MariaDB.
    /// </summary>
    public class DatabaseTests
    {
        [Fact]
        public void FrequencyIsInsertedListedAndDeleted()
        {
            var service = new FrequencyServices();
            var saved = service.Frequency_InsertOrUpdate(new Frequency { FrequencyName = "Quarterly" });
            // ErrId is 0 on success; the failure test below expects -1.
            Assert.Equal(0, saved.ErrId);

            // Single fails if a Quarterly row is already there, so the delete at the end is needed
            // for the next run.
            var quarterly = service.Frequency_List(new Frequency()).Single(f => f.FrequencyName == "Quarterly");
            // A FrequencyId in the filter narrows the list to that one row.
            Assert.Equal("Quarterly", service.Frequency_List(new Frequency { FrequencyId = quarterly.FrequencyId }).Single().FrequencyName);

            service.Frequency_Delete(quarterly);
            Assert.DoesNotContain(service.Frequency_List(new Frequency()), f => f.FrequencyName == "Quarterly");
        }

        [Fact]
        public void InstitutionListHasTheSeededState()
        {
            var states = new InstitutionServices().Institution_List(new Institution());
            Assert.Contains(states, s => s.InstitutionCode == 1 && s.StateName == "Demo State" && s.StateId == "2501");
        }

        [Fact]
        public void DatabaseErrorIsReportedOnTheRecord()
        {
            var unnamed = new Frequency();
            // The record passed in is the one that gets filled in with the error; no exception
            // reaches the caller.
            new FrequencyServices().Frequency_InsertOrUpdate(unnamed);
            Assert.Equal(-1, unnamed.ErrId);
            Assert.Contains("Column 'FrequencyName' cannot be null", unnamed.ErrMsg);
        }
    }
}
