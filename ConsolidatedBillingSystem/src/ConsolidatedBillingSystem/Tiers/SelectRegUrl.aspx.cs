/*
 * On the first load for a logged-in user, the page works out the registrable domain of the request
 * host and looks it up with usp_StateUrl_Compare. On a match it stores the StateID in the session
 * and replaces the response with a form that posts itself to that state's configured registration
 * address. Requests whose authority contains "localhost" skip all of this, as do hosts with no
 * domain match or no database row, and the page then renders as normal. Users without a session
 * name are redirected to AccessDenied.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using ConsolidatedBillingSystem.Serivces;
using Zaldetor.DataAccess.Entity;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class SelectRegUrl : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");
                }
                else
                {
                    Geturl();
                }
            }
        }

        public static string GetDomainNameFromRequest(HttpRequest request)
        {
            // The pattern takes the last label of any length plus one or two short suffixes of up
            // to three characters. For example, "billing.example.co.uk" gives "example.co.uk", and
            // a host with no dot gives null.
            string hostName = Regex.Match(request.Url.Host, @"([^.]+\.[^.]{1,3}(\.[^.]{1,3})?)$").Groups[1].Success
                ? Regex.Match(request.Url.Host, @"([^.]+\.[^.]{1,3}(\.[^.]{1,3})?)$").Groups[1].Value
                : null;
            return hostName;
        }

        public static bool IsLocal => HttpContext.Current.Request.Url.Authority.Contains("localhost");

        private void Geturl()
        {
            if (IsLocal) return;

            //Declaration 
            var con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
            var cmd = new SqlCommand();

            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }

            var hostName = GetDomainNameFromRequest(Request);
            // The host name is stored even when it is null, before the early return below.
            Session["geturl"] = hostName;

            if (string.IsNullOrWhiteSpace(hostName))
            {
                con.Close();
                return;
            }
            cmd = new SqlCommand("usp_StateUrl_Compare", con)
            {
                CommandType = System.Data.CommandType.StoredProcedure
            };
            cmd.Parameters.Add("@StateUrlName", System.Data.SqlDbType.VarChar).Value = hostName;
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read; its StateID is used and any other rows are ignored.
            dr.Read();
            if (dr.HasRows)
            {
                var stateId = dr["StateID"].ToString();
                Session["StateID"] = stateId;
                dr.Close();
                con.Close();
                CallPersonalReg();
            }
            else
            {
                dr.Close();
                con.Close();
                return;
            }

            con.Close();
        }

        /// <summary>
        /// Builds an HTML page whose body submits a hidden-field form to destinationUrl on load, so
        /// the browser issues the POST itself. Keys, values and the URL are HTML-encoded.
        /// </summary>
        public static void PostFormData(System.Web.UI.Page page, string destinationUrl,
            NameValueCollection data)
        {
            var form = data;
            var url = destinationUrl;
            var strForm = new StringBuilder();
            strForm.Append("<html><head>");
            strForm.Append("</head><body onload='document.forms[0].submit()'>");
            strForm.Append($"<form name='PostForm' method='POST' action='{HttpUtility.HtmlEncode(url)}'>");
            foreach (var key in form.Keys)
            {
                strForm.Append($"<input name='{HttpUtility.HtmlEncode(key.ToString())}' type='hidden' value='{HttpUtility.HtmlEncode(form[key.ToString()])}'>");
            }
            strForm.Append("</form></body></html>");
            page.Response.Clear();
            page.Response.ContentEncoding = Encoding.GetEncoding("ISO-8859-1");
            page.Response.HeaderEncoding = Encoding.GetEncoding("ISO-8859-1");
            page.Response.Charset = "ISO-8859-1";
            page.Response.Write(strForm);
            // Response.End stops the request here, so the statements after this call in the
            // callers do not run.
            page.Response.End();
        }

        private MessageClass CallPersonalReg()
        {
            var msgClass = new MessageClass();
            // The target address is the appSettings entry keyed by StateID plus "/Organization"; a
            // missing key leaves only "/Organization".
            var data = ConfigurationManager.AppSettings[Session["StateID"].ToString()] + "/Organization";
            string urlString = Request.Url.AbsoluteUri;
            // The return address is this page's URL (route "Registrations") with the route replaced by
            // the return page path; if the text is absent the URL stays unchanged.
            var replaceUrl = urlString.Replace("Registrations", "Tiers/RegReturnUrl.aspx");

            var postForm = new NameValueCollection
            {
                {"channelcode", "SE"},
                {"returnUrl", replaceUrl},
                {"merchantCode", Session["StateID"].ToString()}
            };
            if (postForm.HasKeys())
            {
                // redirect
                PostFormData(this, data, postForm);

            }
            else
            {
                msgClass.StatusMessage = "Empty data to post to gateway";

            }

            return msgClass;
        }
    }
}
