/*
 * Tests the parameter helpers of DaBaseClass without a database. A nested subclass puts a
 * SqlCommand holding the given parameters into DbCmd, a helper is called, and the parameter values
 * are read back from the command.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Xunit;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess;

namespace ConsolidatedBillingSystem.Tests
{
    public class DaBaseClassTests
    {
        /// <summary>
        /// The subclass only exists to put a prepared command into DbCmd, which the base helpers
        /// read and write.
        /// </summary>
        private sealed class Da : DaBaseClass
        {
            public Da(params SqlParameter[] parameters)
            {
                var command = new SqlCommand();
                command.Parameters.AddRange(parameters);
                DbCmd = command;
            }
        }

        private static object Sent(object value, bool allowNulls)
        {
            // SqlDbType.Variant accepts every value the test sends. The helper is given "Value"
            // without the @, while the parameter itself is named "@Value".
            var da = new Da(new SqlParameter("@Value", SqlDbType.Variant));
            da.SetSqlParameterValue("Value", value, allowNulls);
            return da.DbCmd.Parameters["@Value"].Value;
        }

        [Fact]
        public void AllowNullsTurnsNoValueMarkersIntoDbNull()
        {
            // With allowNulls, each of these becomes DBNull: null, an empty string, zero, a
            // negative number, default DateTime and false. Values such as 5, "Lagos" and true pass
            // through unchanged, and without allowNulls zero and false are kept.
            foreach (var empty in new object[] { null, "", 0, -3, default(DateTime), false })
            {
                Assert.Equal(DBNull.Value, Sent(empty, true));
            }
            Assert.Equal(5, Sent(5, true));
            Assert.Equal("Lagos", Sent("Lagos", true));
            Assert.Equal(true, Sent(true, true));
            Assert.Equal(0, Sent(0, false));
            Assert.Equal(false, Sent(false, false));
        }

        [Fact]
        public void OutParametersFillTheResultFields()
        {
            // The parameter names are the ones GetOutParameterValues reads into Return, ErrId,
            // ErrMsg and SuccessMsg.
            var da = new Da(
                new SqlParameter("@Return", 7),
                new SqlParameter("@ErrID", 2),
                new SqlParameter("@ErrMsg", DBNull.Value),
                new SqlParameter("@SuccessMsg", "Saved"));
            var frequency = new Frequency();
            da.GetOutParameterValues(frequency);
            Assert.Equal(7, frequency.Return);
            Assert.Equal(2, frequency.ErrId);
            // When @ErrMsg is DBNull, ErrMsg is given the default "Transaction Updated
            // successfully" text.
            Assert.Equal("Transaction Updated successfully", frequency.ErrMsg);
            Assert.Equal("Saved", frequency.SuccessMsg);

            da.DbCmd.Parameters["@ErrMsg"].Value = "Revenue name already exists";
            da.GetOutParameterValues(frequency);
            Assert.Equal("Revenue name already exists", frequency.ErrMsg);
        }
    }
}
