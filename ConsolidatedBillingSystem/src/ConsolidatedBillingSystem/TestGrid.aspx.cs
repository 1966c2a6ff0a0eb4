/*
 * Page whose load handler does nothing; it nests DataTableClass, which holds record counts as
 * strings under lowercase property names that serializers emit unchanged.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem
{
    public class TestGrid : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
        public class DataTableClass
        {
            public string recordsFiltered { get; set; }
            public string recordsTotal { get; set; }
        }
    }
}
