/*
 * Shows the registration outcome left in session. On the first load Geturl looks up the state that
 * belongs to the request's domain and fills the state labels. Only then does it call
 * DisplayMessage, which picks GudMsg or BadMsg and triggers the client-side ShowPopup. On
 * localhost, or when the domain yields no name or no state row, no message is shown.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using Zaldetor.DataAccess;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RegStatusMsg : System.Web.UI.Page
    {
        private readonly SqlConnection _con =
            new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        private SqlCommand _cmd;
        private string _str;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Geturl();
            }

        }
        /// <summary>
        /// Keeps the last labels of the host: a name, a final label of one to three characters, and
        /// an optional second short label. So sub.name.co.uk gives name.co.uk. A host with no dot,
        /// or whose last label is longer than three characters (such as name.info), gives null.
        /// </summary>
        public static string GetDomainNameFromRequest(HttpRequest request)
        {
            var match = Regex.Match(request.Url.Host, @"([^.]+\.[^.]{1,3}(\.[^.]{1,3})?)$");
            string domainName = match.Groups[1].Success ? match.Groups[1].Value : null;

            return domainName;
        }
        public static bool IsLocal
        {
            get
            {
                return HttpContext.Current.Request.Url.Authority.Contains("localhost");
            }
        }

        private void Geturl()
        {
            if (IsLocal)
            {

                return;

            }
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
            SqlCommand cs = new SqlCommand();
            if (con.State == System.Data.ConnectionState.Closed)
                con.Open();
            var u = GetDomainNameFromRequest(Request);

            if (string.IsNullOrWhiteSpace(u)) { con.Close(); return; }


            cs = new SqlCommand("usp_StateUrl_Compare", con)
            {
                CommandType = System.Data.CommandType.StoredProcedure
            };
            cs.Parameters.Add("@StateUrlName", System.Data.SqlDbType.VarChar).Value = u;
            SqlDataReader reader = cs.ExecuteReader();
            // Only the first row is read; HasRows tells whether the procedure matched the domain
            // at all.
            reader.Read();

            if (reader.HasRows)
            {
                string stname = reader["StateName"].ToString();
                // Lower-casing first lets ToTitleCase capitalise all-caps names, which it would
                // otherwise leave unchanged: NORTH WEST becomes North West.
                var n = stname.ToLowerInvariant();
                string stnname = n;

                TxtSTIN.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(stnname);
                LblState.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(stnname);
                DisplayMessage();
            }
            con.Close();
        }

        protected void DisplayMessage()
        {
            var gudmsg = Convert.ToString(Session["GudMsg"]);
            var gudstatusid = Session["gudstatusid"];


            // Convert.ToInt32 turns a missing gudstatusid into 0, so any value other than 1 shows
            // BadMsg. Both branches register under the same alert key.
            if (Convert.ToInt32(gudstatusid) == 1)
            {
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopup();", true);
                lblMessage.Text = gudmsg;
                return;
            }

            var badmsg = Convert.ToString(Session["BadMsg"]);
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopup();", true);
            lblMessage.Text = badmsg;


        }

        protected void BtnRtnWebsite_OnClick(object sender, EventArgs e)
        {
            Response.Redirect("~/Issues");

        }
    }
}
