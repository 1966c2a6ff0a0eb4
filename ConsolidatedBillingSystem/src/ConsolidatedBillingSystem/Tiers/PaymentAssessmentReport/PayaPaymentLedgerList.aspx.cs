/*
 * Supplies its markup with the configured CMBS service URL, both in a label and through a
 * property, and with a Decider string computed from session values and configuration.
 */
namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
  using System;
  using System.Web;
  using System.Web.Security;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.WebControls.WebParts;
  using System.Web.UI.HtmlControls;
  using Zaldetor.Core.Entity;
  using Zaldetor.DataAccess.Utils;
  using Zaldetor.DataAccess.Entity;

  public partial class PayaPaymentLedgerList : System.Web.UI.Page
  {

    protected void Page_Load(object sender, EventArgs e)
    {
      if (!IsPostBack)
      {
        // Set only on the first request; ResolveUrl turns an application-relative "~/" path into
        // one the browser can use.
        this.lblCmbsServiceUrl.Text = this.ResolveUrl(Global.Configs.CMBSServiceUrl);
      }
    }

    protected string CMBSServiceUrlPath
    {
      get
      {
        var url = Global.Configs.CMBSServiceUrl;
        return url;
      }
    }

    protected string Decider
    {
      get
      {
        var name = Convert.ToString(Session["MinName"]);
        var minCode = Convert.ToString(Session["MinID"]);
        var harmonizedName = Global.Configs.HarmonizedName;
        var tierUserHarmonizedSt = SessionNullChecker.ObjectToString(Session["HarmonizedStatus"]);
        var harmonizedStatus = Global.Configs.HarmonizedStatus;
        string decider;

        // Since && binds tighter than ||, the harmonized status must parse as true and also equal
        // the configured status text. Convert.ToBoolean throws on text that is not a boolean, and
        // it runs only when the first two checks fail.
        if (name == harmonizedName || minCode == "1" || Convert.ToBoolean(tierUserHarmonizedSt) && tierUserHarmonizedSt == Convert.ToString(harmonizedStatus))
        {
          // This is the literal text "null", not a null reference.
          decider = "null";
        }
        else
        {
          decider = minCode;
        }

        return decider;
      }
    }
  }
}
