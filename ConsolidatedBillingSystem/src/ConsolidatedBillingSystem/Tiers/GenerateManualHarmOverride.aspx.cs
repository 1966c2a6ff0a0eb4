/*
 * Lists harmonized assessment records by tax year for the session's institution and posts the
 * checked ones for approval to a remote service. On the first request Page_Load fills the year
 * list. That list calls the year-change handler, which binds the records into the repeater and
 * updates the count label. The approve button runs GetSelectedRecords. For each checked row it
 * copies the row's values into page labels and session, then GetAssessment posts a payload built
 * from those values. That is why the copies must come before the post. A row's ViewDetails command
 * stores the row key and year in session and moves to another page.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using Hangfire;
using Console = System.Console;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.ErrorLog;

#endregion

namespace ConsolidatedBillingSystem.Tiers
{
    public class GenerateManualHarmOverride : System.Web.UI.Page
    {
        /// <summary>
        /// Controls bound from the markup; Lblpayaname, Lblpayaid and LblPresentAddress also hold
        /// the current row's values for GenerateHarRefOnline to read back.
        /// </summary>
        protected Label lblBadMessage;
        protected Label LblGudMsg;
        protected ScriptManager ScriptManager1;
        protected Label LblMsg;
        protected Label lblCount;
        protected Label LblUserName;
        protected Label LlbModuleID;
        protected Label lbl_InstitutionCode;
        protected Label LblMinID;
        protected Label lbl_HarmID;
        protected Label Lblpayaname;
        protected Label Lblpayaid;
        protected Label LblMincode;
        protected Label LblPresentAddress;
        protected PlaceHolder PlaceHarmForMins;
        protected DropDownList Ddltaxyear;
        protected Button lblgenerate;
        protected Repeater VwRevenueListRepeater;

        /// <summary>
        /// Runs its setup only on the first request; postbacks keep the bound controls through view
        /// state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Without an institution in session, the user is sent to ~/Start and nothing is
                // bound.
                if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
                {
                    Response.Redirect("~/Start");
                    return;
                }
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                BindTaxYearOnline();
                LblMsg.Visible = false;
            }

        }
        private class TaxYears
        {
            public int TaxYear { get; set; }
        }

        /// <summary>
        /// Fetches the years that have harmonized records for this institution. With at least one
        /// year, it selects the first and calls the selection handler directly with null arguments,
        /// so the repeater is bound without a postback. With none, it shows a message and hides the
        /// approve button.
        /// </summary>
        private void BindTaxYearOnline()
        {
            lblCount.Visible = true;
            var httpClientService = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            var TaxYear = httpClientService.GetRemoteService<List<HarmonizedDl>>($"api/SelectAssHarmGeneratedYear/{InstitutionCode}");

            if (TaxYear.Any())
            {
                Ddltaxyear.DataSource = TaxYear;
                Ddltaxyear.DataTextField = "TaxYear";
                Ddltaxyear.DataValueField = "TaxYear";
                Ddltaxyear.DataBind();
                Ddltaxyear.SelectedIndex = 0;
                Ddltaxyear_OnSelectedIndexChanged(null, null);

                lblgenerate.Visible = true;
            }
            else
            {
                lblCount.Text = "There are no available Assessment Record(s) Globally Awaiting Harmonized Approval.";
                lblgenerate.Visible = false;
            }
        }



        /// <summary>
        /// Walks every repeater row and posts one approval per checked row, in row order. The first
        /// null or unsuccessful reply clears the repeater, disables the button, shows the failure
        /// popup and returns. Rows posted before it stay posted; later rows are not sent. With
        /// nothing checked, it only asks for a selection. After all replies succeed, it clears the
        /// repeater and shows the success popup.
        /// </summary>
        private void GetSelectedRecords()
        {
            var selectedRecords = 0;
            try
            {
                foreach (RepeaterItem item in VwRevenueListRepeater.Items)
                {
                    CheckBox chk = (CheckBox)item.FindControl("cbSelect");
                    if (chk != null && chk.Checked)
                    {
                        selectedRecords++;
                        Label lblHarmID = (Label)item.FindControl("lblagentid");
                        Label lblagentname = (Label)item.FindControl("lblAgentName");
                        Label lblamount = (Label)item.FindControl("Lbltotalamount");
                        Label lblpadd = (Label)item.FindControl("lblPresentAddress");
                        Label lblassrepo = (Label)item.FindControl("LblAssRepoRefNo");
                        // Stores the Label control itself in session, not its text.
                        Session["lblHarmID"] = lblHarmID;
                        // These copies must happen before GetAssessment, because
                        // GenerateHarRefOnline reads Lblpayaid, Lblpayaname, LblPresentAddress and
                        // Session["assRepoRefNo"] to build the request.
                        Lblpayaname.Text = Convert.ToString(lblagentname.Text);
                        LblPresentAddress.Text = Convert.ToString(lblpadd.Text);
                        Lblpayaid.Text = Convert.ToString(lblHarmID.Text);
                        // A row amount that is not a decimal throws here and ends in the catch
                        // below, which redirects to ~/Issues.
                        Session["harmamount"] = Convert.ToDecimal(lblamount.Text);
                        Session["assRepoRefNo"] = Convert.ToString(lblassrepo.Text);



                        MessageClass statusflag = GetAssessment(Convert.ToDecimal(lblamount.Text));

                        // A null reply means the HTTP status was not a success. A non-null reply
                        // with StatusId other than 1 supplies its own message; for a null reply
                        // LblMsg keeps whatever text it had.
                        if (statusflag == null || !statusflag.IsSuccessful)
                        {
                            if (statusflag != null)
                            {
                                LblMsg.Text = statusflag.StatusMessage;
                            }

                            LblMsg.Visible = true;
                            VwRevenueListRepeater.DataSource = null;
                            VwRevenueListRepeater.DataBind();
                            lblgenerate.Enabled = false;
                            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            return;

                        }

                    }

                }
                // Reached only when no row was checked or every checked row succeeded; the count
                // decides which.
                if (selectedRecords == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    return;
                }
                VwRevenueListRepeater.DataSource = null;
                VwRevenueListRepeater.DataBind();
                LblMsg.Visible = true;
                LblMsg.Text = "Harmonized Assessment Successfully Approved.";
                lblgenerate.Visible = true;
                ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = LblMsg.Text;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                CreateLogFiles Errorlog = new CreateLogFiles(); Errorlog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, Context.Request.Url.ToString()));
                Response.Redirect("~/Issues");
            }
        }

        protected void lblgenerate_OnClick(object sender, EventArgs e)
        {
            GetSelectedRecords();
        }

        /// <summary>
        /// A count of zero also disables the approve button; picking a year enables it again.
        /// </summary>
        private void GrdselectedyearCount(int count)
        {

            lblCount.Visible = true;
            // A positive count leaves the button's enabled state unchanged; only the zero branch
            // disables it.
            if (count > 0)
            {
                lblCount.Text = "There are " + count + " Assessment Record(s) Awaiting Harmonized Approval" +
                                        " for the year " + Ddltaxyear.SelectedItem.Text + "; Please Approve by clicking the Approve Button.";
            }
            else
            {
                lblCount.Text = "There are no available Assessment Record(s) awaiting harmonized approval for the selected year.";
                lblgenerate.Enabled = false;
            }
        }

        private void BindAllHarmAssGridViewOnline()
        {

            
            var httpClientService = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

            int i;
            bool result = int.TryParse(Ddltaxyear.SelectedValue, out i);

            if (!result)
            {
                LblMsg.Visible = true;
                return;
            }

            var payelists = httpClientService.GetRemoteService<List<HarmonizedDl>>($"api/Harmonized/{Ddltaxyear.SelectedValue}/{InstitutionCode}");

            VwRevenueListRepeater.DataSource = payelists;
            VwRevenueListRepeater.DataBind();
            LblMsg.Visible = false;
            LblMsg.ForeColor = Color.Red;
            GrdselectedyearCount(payelists.Count);
        }



        /// <summary>
        /// Loads the chosen year's records from the manual-override endpoint, which takes the
        /// institution code before the year. A year that does not parse as an integer shows LblMsg
        /// and leaves the repeater as it was.
        /// </summary>
        private void BindSelectedPaya()
        {
            var httpClientService = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

            int i;
            // The parse only validates; the request sends SelectedValue as text.
            bool result = int.TryParse(Ddltaxyear.SelectedValue, out i);

            if (!result)
            {
                LblMsg.Visible = true;
                return;
            }

            var payelists = httpClientService.GetRemoteService<List<HarmonizedDl>>($"api/Bindmanualoverridepaya/{InstitutionCode}/{Ddltaxyear.SelectedValue}");

            VwRevenueListRepeater.DataSource = payelists;
            VwRevenueListRepeater.DataBind();
            LblMsg.ForeColor = Color.Red;
            LblMsg.Visible = false;
            // Enabling must come before GrdselectedyearCount, which disables the button again when
            // the list is empty; for example, 0 records leaves it disabled.
            lblgenerate.Enabled = true;
            GrdselectedyearCount(payelists.Count);


        }

        /// <summary>
        /// Ignores its arguments, so BindTaxYearOnline can call it with nulls after the first bind.
        /// </summary>
        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindSelectedPaya();


        }

        /// <summary>
        /// Reply read from api/Harmonized; a StatusId of 1 is the only value treated as success.
        /// </summary>
        private class MessageClass
        {
            public int StatusId { get; set; }
            public string StatusMessage { get; set; }

            public bool IsSuccessful
            {
                get { return StatusId == 1; }
            }
        }

        private MessageClass Statusflag()
        {
            var message = new MessageClass();
            foreach (RepeaterItem item in VwRevenueListRepeater.Items)
            {
                Label lblstatusgud = (Label)item.FindControl("lblGudStatus");
                Label lblstatusbad = (Label)item.FindControl("lblFailStatus");
                Label lblstatusmin = (Label)item.FindControl("lblexpectMinAsst");
                Label lblstatusminavail = (Label)item.FindControl("lblAvalMinsAsst");

                lblstatusbad.Visible = false;
                lblstatusgud.Visible = false;

                if (Convert.ToInt32(lblstatusmin.Text) == Convert.ToInt32(lblstatusminavail.Text))
                {
                    lblstatusbad.Visible = false;
                    lblstatusgud.Visible = true;

                }
                else
                {
                    lblstatusbad.Visible = true;
                    lblstatusgud.Visible = false;
                }

            }

            return message;
        }

        /// <summary>
        /// Builds the payload from the current row's values and posts it to api/Harmonized. A
        /// non-success status returns null. A success body is read into MessageClass by blocking on
        /// Result.
        /// </summary>
        private MessageClass GetAssessment(decimal harmamount)
        {

            var NewAsset = GenerateHarRefOnline(harmamount);

            var httpClientService = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            HttpResponseMessage response = httpClientService.PostToRemoteService("api/Harmonized", NewAsset);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }


            var dynamicData = response.Content.ReadAsAsync<MessageClass>().Result;

            return dynamicData;


        }
        /// <summary>
        /// Only the amount comes from the argument. The year comes from the dropdown's text, the
        /// agent fields from labels filled by GetSelectedRecords, and the institution, state and
        /// user from session. DateCreated is the server's local time.
        /// </summary>
        private HarmonizedDl GenerateHarRefOnline(decimal harmamounts)
        {
            HarmonizedDl harmonizedDl = new HarmonizedDl
            {

                TaxYear = Convert.ToString(Ddltaxyear.SelectedItem.Text),
               
                AgentUtin = Convert.ToString(Lblpayaid.Text),
                AgentName = Lblpayaname.Text,
                PresentAddress = LblPresentAddress.Text,
                MerchantCode = Convert.ToString(Session["InstitutionCode"]),
                StateCode = Convert.ToString(Session["StateID"]),
                MerchantName = Convert.ToString(Session["StateName"]),
                Createdby = Convert.ToString(Session["UserName"]),
                DateCreated = DateTime.Now,
                HarmonizedAmount = Convert.ToDecimal(harmamounts),
                AssReposRefNo = Convert.ToString(Session["assRepoRefNo"])
            };
            return harmonizedDl;

        }


        protected void VwRevenueListRepeater_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {


        }

        /// <summary>
        /// For ViewDetails, it stores the row's command argument and the selected year in session
        /// for the next page. Every command ends in a redirect to ~/MinistryClearance.
        /// </summary>
        protected void VwRevenueListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {

            var logserrorsion = false;
            var payeaid = Convert.ToString(e.CommandArgument);
            string selyr = Ddltaxyear.SelectedItem.Text;
            try
            {

                if (e.CommandName.Equals("ViewDetails"))
                {

                    Session["asspayaUTIN"] = payeaid;
                    Session["selectedyr"] = selyr;

                   
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                CreateLogFiles Errorlog = new CreateLogFiles(); Errorlog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, Context.Request.Url.ToString()));

                // The redirect is deferred until after the catch. Response.Redirect with its
                // default arguments ends the response, so the ~/Issues redirect stops the final
                // one from running.
                logserrorsion = true;
            }

            if (logserrorsion)
            {
                Response.Redirect("~/Issues");
            }

            Response.Redirect("~/MinistryClearance");
            
        }



    }
}
