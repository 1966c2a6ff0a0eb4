/*
 * Sets up the web application's process-wide behaviour. At start-up it maps extensionless page
 * URLs to WebForms pages and adds an action-based Web API route. It also keeps two in-memory
 * counters in Application state, which the session start and end events adjust under a lock. Every
 * request passes through a hook that adds a wildcard CORS header and answers preflight OPTIONS
 * requests itself. A nested static class exposes settings read once from appSettings, plus one
 * fixed API path, for the rest of the program to use.
 */
using System;
using System.Web;
using System.Web.Http;
using System.Web.Routing;
using System.Configuration;

namespace ConsolidatedBillingSystem
{
    /// <summary>
    /// ASP.NET binds these handlers to lifecycle events by their method names (Application_Start,
    /// Session_Start, Session_End, Application_BeginRequest), so renaming one silently stops it
    /// from firing.
    /// </summary>
    public class Global : HttpApplication
    {
        /// <summary>
        /// Runs once per application domain, before the first request is served, so routes and
        /// counters exist from the first request on. A restart of the domain runs it again and
        /// resets both counters to zero.
        /// </summary>
        protected void Application_Start(object sender, EventArgs e)
        {
            // Fires when the application is started
            RegisterRoutes(RouteTable.Routes);
            // Seeded as boxed ints; the session handlers read them back through Convert.ToInt32,
            // which would also turn a missing (null) entry into 0.
            Application["SiteVisitedCounter"] = 0;
            Application["OnlineUserCounter"] = 0;
            #region List all page here for rOUTING
            // Lets the action be chosen by name from the URL rather than by HTTP verb alone, and
            // id may be left off, so both api/assessment/list and api/assessment/get/5 match. It
            // is registered on RouteTable.Routes, the collection hosted Web API shares, before
            // WebApiConfig.Register adds its own settings.
            RouteTable.Routes.MapHttpRoute("ActionApi", "api/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
            // Configure runs WebApiConfig.Register against the global HttpConfiguration and then
            // finalises that configuration.
            GlobalConfiguration.Configure(App_Start.WebApiConfig.Register);

            #endregion

        }

        /// <summary>
        /// Fires on the first request from a client that has no live session.
        /// </summary>
        void Session_Start(object sender, EventArgs e)
        {
            // The lock serialises writers to Application state, so two sessions starting together
            // cannot lose an increment: for example, without it both could read 4 and write 5
            // instead of 6.
            Application.Lock();
            // Nothing in this class decrements SiteVisitedCounter, so it counts sessions started
            // since application start, not distinct visitors.
            Application["SiteVisitedCounter"] = Convert.ToInt32(Application["SiteVisitedCounter"]) + 1;
            // Goes up here and down in Session_End, so it tracks sessions currently alive.
            Application["OnlineUserCounter"] = Convert.ToInt32(Application["OnlineUserCounter"]) + 1;
            Application.UnLock();
        }


        /// <summary>
        /// ASP.NET raises Session_End only for in-process session state, on timeout or abandonment;
        /// under other session modes the decrement below does not run.
        /// </summary>
        void Session_End(object sender, EventArgs e)
        {
            // Same lock as Session_Start, so increments and decrements of OnlineUserCounter cannot
            // interleave.
            Application.Lock();
            // No floor at zero: whatever the subtraction gives is stored.
            Application["OnlineUserCounter"] = Convert.ToInt32(Application["OnlineUserCounter"]) - 1;
            Application.UnLock();
        }

        /// <summary>
        /// Maps each extensionless URL to a physical page via MapPageRoute(routeName, url,
        /// physicalFile). Route names must be unique in the collection, and a duplicate name throws
        /// at start-up, so a new line needs a fresh first argument. URL matching ignores case, so
        /// /ministry and /Ministry both reach MinistrySetup.aspx.
        /// </summary>
        static void RegisterRoutes(RouteCollection routes)
        {
            // The query string plays no part in route matching, so /PrintTccDetails?x=1 still
            // resolves to PrintOnlineTccDetails.aspx.
            routes.MapPageRoute("PrintTccDetails", "PrintTccDetails", "~/Tiers/PrintOnlineTccDetails.aspx");
            routes.MapPageRoute("StartPage", "StartPage", "~/Tiers/Index.aspx");
            routes.MapPageRoute("Start", "Start", "~/Tiers/Default.aspx");
            routes.MapPageRoute("State", "State", "~/Tiers/StateSetup.aspx");
            routes.MapPageRoute("Ministry", "Ministry", "~/Tiers/MinistrySetup.aspx");
            routes.MapPageRoute("CreateUser", "CreateUser", "~/Tiers/CreateUserSetup.aspx");
            routes.MapPageRoute("PayerAssessmentHarmonizedApproval", "PayerAssessmentHarmonizedApproval", "~/Tiers/PayerAssmtReversalHarmApp.aspx");

            
            routes.MapPageRoute("Manage", "Manage", "~/Tiers/ManageSetup.aspx");
            // The only route here whose page sits outside ~/Tiers.
            routes.MapPageRoute("Loginn", "Loginn", "~/Boss/Volt.aspx");
            routes.MapPageRoute("Loading", "Loading", "~/Tiers/Initiate.aspx");
            routes.MapPageRoute("Revenuesetup", "Revenuesetup", "~/Tiers/RevenueLocSetup.aspx");
            routes.MapPageRoute("RevenueApp", "RevenueApp", "~/Tiers/RevenueAppSetup.aspx");
            routes.MapPageRoute("ApproveRateModification", "ApproveRateModification", "~/Tiers/RevenueEditedRateApp.aspx");
            routes.MapPageRoute("RevenueLocation", "RevenueLocation", "~/Tiers/RevLocationName.aspx");
            routes.MapPageRoute("RevenueLocApp", "RevenueLocApp", "~/Tiers/RevenueLocAppSetUp.aspx");
            routes.MapPageRoute("PayerCreate", "PayerCreate", "~/Tiers/AssPayerSetUp.aspx");
            routes.MapPageRoute("AdditionalPayerSetup", "AdditionalPayerSetup", "~/Tiers/AdditionalPayerSetups.aspx");
            routes.MapPageRoute("CreatePayer", "CreatePayer", "~/Tiers/SetupPayerForAssemt.aspx");
            routes.MapPageRoute("CreatedRevenuePayer", "CreatedRevenuePayer", "~/Tiers/RevenuePayerSetupCleanUp.aspx");
            routes.MapPageRoute("RegisterAssessment", "RegisterAssessment", "~/Tiers/RegisterAssessment.aspx");
            routes.MapPageRoute("AddendumAssessment", "AddendumAssessment", "~/Tiers/RegisterAddendumAssessment.aspx");
            routes.MapPageRoute("ReAssessPayers", "ReAssessPayers", "~/Tiers/ReAssessPayer.aspx");
            routes.MapPageRoute("PayerApp", "PayerApp", "~/Tiers/PayerAppSetUp.aspx");
            routes.MapPageRoute("PayerSetUpModificationApp", "PayerSetUpModificationApp", "~/Tiers/PayerSetupModificationApp.aspx");
            routes.MapPageRoute("AssessPayer", "AssessPayer", "~/Tiers/AssessPayerSetup.aspx");
            routes.MapPageRoute("AssessPayerApp", "AssessPayerApp", "~/Tiers/AssessPayerAppSetUp.aspx");
            routes.MapPageRoute("ApprovalNonAnnualPayerAsst", "ApprovalNonAnnualPayerAsst", "~/Tiers/AssessNonAnnualPayerAsst.aspx");
            // URLs stay flat even when the page sits in a subfolder, so moving a page only means
            // changing the third argument.
            routes.MapPageRoute("UnAppPayerAsst", "UnAppPayerAsst", "~/Tiers/AssessmentsApproval/UnAppPayerAsstList.aspx");
            routes.MapPageRoute("ViewAssess", "ViewAssess", "~/Tiers/ViewAll_AssessmentApprove.aspx");
            routes.MapPageRoute("ViewAllTodayApprovedAssesment", "ViewAllTodayApprovedAssesment", "~/Tiers/ViewAllTodayApprovedAssesment.aspx");
            routes.MapPageRoute("PrintAssess", "PrintAssess", "~/Tiers/PrintAssessSetup.aspx");
            routes.MapPageRoute("ViewUsers", "ViewUsers", "~/Tiers/ViewUsers.aspx");
            routes.MapPageRoute("ViewHarmonizedUsers", "ViewHarmonizedUsers", "~/Tiers/ViewHarmonizedUsers.aspx");
            routes.MapPageRoute("ManageModules", "ManageModules", "~/Tiers/ManageModule.aspx");
            routes.MapPageRoute("ManageHarmonizedModule", "ManageHarmonizedModule", "~/Tiers/ManageHarmonizedModule.aspx");
            routes.MapPageRoute("Harmonize", "Harmonize", "~/Tiers/Harmonized.aspx");
            // Harmonize and Harmonze are separate URLs that serve two different pages,
            // Harmonized.aspx and Harmonize.aspx, so they are not interchangeable.
            routes.MapPageRoute("Harmonze", "Harmonze", "~/Tiers/Harmonize.aspx");
            routes.MapPageRoute("AppLogs", "AppLogs", "~/Tiers/CMBSLog.aspx");
            routes.MapPageRoute("PrintHarmoAss", "PrintHarmoAss", "~/Tiers/PrintHarmoAss.aspx");
            routes.MapPageRoute("ViewHarmonized", "ViewHarmonized", "~/Tiers/ViewHarmonReport.aspx.aspx");
            routes.MapPageRoute("Revenueheads", "Revenueheads", "~/Tiers/Revenueheads.aspx");
            routes.MapPageRoute("CatTypeSetup", "CatTypeSetup", "~/Tiers/CategTypeRevSetup.aspx");
            routes.MapPageRoute("CatSubSetup", "CatSubSetup", "~/Tiers/CategSubRevSetup.aspx");
            routes.MapPageRoute("CatSubAddRev", "CatSubAddRev", "~/Tiers/CatSubAddRevSetup.aspx");
            routes.MapPageRoute("active", "active", "~/Tiers/UserActivation.aspx");
            routes.MapPageRoute("Userinfo", "Userinfo", "~/Tiers/PasswordDecrypt.aspx");
            routes.MapPageRoute("ViewHarmReport", "ViewHarmReport", "~/Tiers/ViewHarmReport.aspx");
            routes.MapPageRoute("DemandNoticesIssued", "DemandNoticesIssued", "~/Tiers/DemandNoticesIssued.aspx");
            routes.MapPageRoute("ViewHarmHistory", "ViewHarmHistory", "~/Tiers/ViewHarmHistory.aspx");
            routes.MapPageRoute("ViewAllHarm", "ViewAllHarm", "~/Tiers/ViewAllHarmonized.aspx");
            routes.MapPageRoute("PrintHarmonized", "PrintHarmonized", "~/Tiers/PrintHarmonizedReport.aspx");
            routes.MapPageRoute("RePrintHarmonized", "RePrintHarmonized", "~/Tiers/PrintHarmonizedReportReprint.aspx");
            routes.MapPageRoute("RePrintDemandNotice", "RePrintDemandNotice", "~/Tiers/PrintHarmonizedReportReprintView.aspx");
            routes.MapPageRoute("DemandNoticeFeedBack", "DemandNoticeFeedBack", "~/Tiers/DemandNoticeFeedBacks.aspx");
            routes.MapPageRoute("AssessPayerBulky", "AssessPayerBulky", "~/Tiers/AssessPayerBulkySetup.aspx");
            routes.MapPageRoute("PayerAwaitingAssessments", "PayerAwaitingAssessments", "~/Tiers/UnAssessedPayers.aspx");
            routes.MapPageRoute("DisabledPayers", "DisabledPayers", "~/Tiers/AssessmentInProgress.aspx");
            routes.MapPageRoute("RenewPayerAssessment", "RenewPayerAssessment", "~/Tiers/HarmAssessPayerBulkySetup.aspx");
            routes.MapPageRoute("RevisedAssPayer", "RevisedAssPayer", "~/Tiers/RevisedPayerAssmt.aspx");
            routes.MapPageRoute("RevenueRate", "RevenueRate", "~/Tiers/RevenueRateSetupNew.aspx");
            routes.MapPageRoute("FreshAssessment", "FreshAssessment", "~/Tiers/FreshAssessment.aspx");
            routes.MapPageRoute("PaymentNormalization", "PaymentNormalization", "~/Tiers/Normalization.aspx");
            routes.MapPageRoute("AbsorbPayer", "AbsorbPayer", "~/Tiers/LocalizedPayer.aspx");
            routes.MapPageRoute("ViewAbsorbPayer", "ViewAbsorbPayer", "~/Tiers/ViewAbsorbPayer.aspx");
            routes.MapPageRoute("RevisedPayer", "RevisedPayer", "~/Tiers/RevisedPayerAsst.aspx");
            routes.MapPageRoute("AppRevisedPayer", "AppRevisedPayer", "~/Tiers/PayerAssmtReversalApp.aspx");
            routes.MapPageRoute("DisablePayer", "DisablePayer", "~/Tiers/DisablePayerForAss.aspx");
            routes.MapPageRoute("GlanceCatSubCat", "GlanceCatSubCat", "~/Tiers/ViewCategory_SubCat.aspx");
            routes.MapPageRoute("Rates", "Rates", "~/Tiers/ListOfRates.aspx");
            routes.MapPageRoute("RevenueModify", "RevenueModify", "~/Tiers/RevenueLocSetupModify.aspx");
            routes.MapPageRoute("MapRevenue", "MapRevenue", "~/Tiers/RevenueClassification.aspx");
            routes.MapPageRoute("ViewRevenueRate", "ViewRevenueRate", "~/Tiers/ViewRevenueRate.aspx");
            routes.MapPageRoute("RevenueInUsed", "RevenueInUsed", "~/Tiers/ViewRevenueRateUsed.aspx");
            routes.MapPageRoute("LocalRate", "LocalRate", "~/Tiers/LocalRate.aspx");
            routes.MapPageRoute("RateCategry", "RateCategry", "~/Tiers/RateCategry.aspx");
            routes.MapPageRoute("PayerRates", "PayerRates", "~/Tiers/PayerRates.aspx");
            routes.MapPageRoute("Clearance", "Clearance", "~/Tiers/Clearance.aspx");
            routes.MapPageRoute("DisapprovedPayerSetup", "DisapprovedPayerSetup", "~/Tiers/DisapprovedPayerSetups.aspx");
            routes.MapPageRoute("DisapprovedAssessment", "DisapprovedAssessment", "~/Tiers/DisapprovedAssessments.aspx");
            routes.MapPageRoute("HarmSum", "HarmSum", "~/Tiers/HarmSum.aspx");
            routes.MapPageRoute("HarmonizedSummaryByYear", "HarmonizedSummaryByYear", "~/Tiers/HarmSumByYear.aspx");
            routes.MapPageRoute("HarmSumDetail", "HarmSumDetail", "~/Tiers/SumOfHarmDetails.aspx");
            routes.MapPageRoute("PayaHarmSum", "PayaHarmSum", "~/Tiers/SumOfHarmPayer.aspx");
            routes.MapPageRoute("DetailsOfRates", "DetailsOfRates", "~/Tiers/DetailsOfRate.aspx");
            routes.MapPageRoute("PayaHistory", "PayaHistory", "~/Tiers/PayerHistory.aspx");
            routes.MapPageRoute("RevUsedHistory", "RevUsedHistory", "~/Tiers/RevenueUsedHistory.aspx");
            routes.MapPageRoute("PayerClearance", "PayerClearance", "~/Tiers/PayerClearance.aspx");
            routes.MapPageRoute("ClearanceDetails", "ClearanceDetails", "~/Tiers/PayaClearanceDetails.aspx");
            routes.MapPageRoute("PayerPaymentsDetails", "PayerPaymentsDetails", "~/Tiers/PayerPaymentsDetails.aspx");
            routes.MapPageRoute("PendingAsst", "PendingAsst", "~/Tiers/PayaAsstNotification.aspx");
            routes.MapPageRoute("PendingAsstStatus", "PendingAsstStatus", "~/Tiers/PayerAsstNofifications.aspx");
            routes.MapPageRoute("PendingAsstDetails", "PendingAsstDetails", "~/Tiers/PendingAsstDetails.aspx");
            routes.MapPageRoute("BasisOfAssessment", "BasisOfAssessment", "~/Tiers/PrintBasisOfAssessment.aspx");
            routes.MapPageRoute("MinistryClearance", "MinistryClearance", "~/Tiers/PayerAsstPendClearMinis.aspx");
            routes.MapPageRoute("AgencyRevMap", "AgencyRevMap", "~/Tiers/MapRevenueWithAgencyNewPage.aspx");
            routes.MapPageRoute("AgencyRevMapDetails", "AgencyRevMapDetails", "~/Tiers/MapRevenueWithAgency.aspx");
            routes.MapPageRoute("AgencyMap", "AgencyRevMap", "~/Tiers/MapRevenueWithAgencyNewPage.aspx");
            routes.MapPageRoute("AgencyCategoryMapping", "AgencyCategoryMapping", "~/Tiers/MapCategoriesWithMda.aspx");
            routes.MapPageRoute("Registration", "Registration", "~/Tiers/RegistrationPage.aspx");
            routes.MapPageRoute("Registrations", "Registrations", "~/Tiers/SelectRegUrl.aspx");
            routes.MapPageRoute("LockScreen", "LockScreen", "~/Tiers/Lockscren.aspx");
            routes.MapPageRoute("LgaReport", "LgaReport", "~/Tiers/LocalGovtReport.aspx");
            routes.MapPageRoute("PaymentLedger", "PaymentLedger", "~/Tiers/PaymentLedger.aspx");
            routes.MapPageRoute("AwaitingPayer", "AwaitingPayer", "~/Tiers/PayerAwaitingAsst.aspx");
            routes.MapPageRoute("DefaultersPayer", "DefaultersPayer", "~/Tiers/PayerDefaultersList.aspx");
            routes.MapPageRoute("PayerPayments", "PayerPayments", "~/Tiers/PayerPaymentsList.aspx");
            routes.MapPageRoute("UserProfile", "UserProfile", "~/Tiers/UserProfiling.aspx");
            routes.MapPageRoute("EditPayerDetails", "EditPayerDetails", "~/Tiers/EditUpdatePayerDetails.aspx");
            routes.MapPageRoute("CleanDuplicate", "CleanDuplicate", "~/Tiers/CleanDuplicate.aspx");
            routes.MapPageRoute("GenerationRevenue", "GenerationRevenue", "~/Tiers/GenerationRevenue.aspx");
            routes.MapPageRoute("Upload", "Upload", "~/Tiers/UploadAssessments.aspx");
            // Error and access pages are routed like any other, reachable at /Issues,
            // /UnAuthorized and /AccessDenied.
            routes.MapPageRoute("Issues", "Issues", "~/Tiers/ErrorPage.aspx");
            routes.MapPageRoute("UnAuthorized", "UnAuthorized", "~/Tiers/UnAthorizedAccess.aspx");
            routes.MapPageRoute("AccessDenied", "AccessDenied", "~/Tiers/AccessDenied.aspx");
            routes.MapPageRoute("Change", "Change", "~/Tiers/ChangedPassword.aspx");
            routes.MapPageRoute("RecoverPassword", "RecoverPassword", "~/Tiers/RecoveryPassword.aspx");
            routes.MapPageRoute("PayerProfile", "PayerProfile", "~/Tiers/TogetMyTemplate.aspx");
            routes.MapPageRoute("ResetPass", "ResetPass", "~/Tiers/ForceResetPassword.aspx");
            routes.MapPageRoute("ResetPassword", "ResetPassword", "~/Tiers/ResetPassword.aspx");
            routes.MapPageRoute("createyear", "createyear", "~/Tiers/CreateYear.aspx");
            routes.MapPageRoute("GenerateHarmOverride", "GenerateHarmOverride", "~/Tiers/GenerateHarmOverride.aspx");
            routes.MapPageRoute("GenerateManualHarmOverride", "GenerateManualHarmOverride", "~/Tiers/GenerateManualHarmOverride.aspx");
            routes.MapPageRoute("BusinessAcqired", "BusinessAcqired", "~/Tiers/BusinessAcqired.aspx");
            routes.MapPageRoute("BusinessApproved", "BusinessApproved", "~/Tiers/ApproveBusinessAcqired.aspx");
            routes.MapPageRoute("AssessmentItem", "AssessmentItem", "~/Tiers/AssessmentListByItem.aspx");
            // Payment and assessment reports live under ~/Tiers/PaymentAssessmentReport but are
            // still exposed as single-segment URLs.
            routes.MapPageRoute("AllAssessmentsSummary", "AllAssessmentsSummary", "~/Tiers/PaymentAssessmentReport/AllAssessmentsList.aspx");
            routes.MapPageRoute("AllAssessmentsDetails", "AllAssessmentsDetails", "~/Tiers/PaymentAssessmentReport/AllAssessmentsDetails.aspx");
            routes.MapPageRoute("FullyPaidAssessments", "FullyPaidAssessments", "~/Tiers/PaymentAssessmentReport/FullyPaidAssessments.aspx");
            routes.MapPageRoute("FullyPaidAsstDetails", "FullyPaidAsstDetails", "~/Tiers/PaymentAssessmentReport/FullyPaidAssessmentsDetails.aspx");
            routes.MapPageRoute("PartiallyPaidAssessments", "PartiallyPaidAssessments", "~/Tiers/PaymentAssessmentReport/PartiallyPaidAssessments.aspx");
            routes.MapPageRoute("PartiallyPaidAsstDetails", "PartiallyPaidAsstDetails", "~/Tiers/PaymentAssessmentReport/PartiallyPaidAsstDetails.aspx");
            routes.MapPageRoute("UnpaidAssessment", "UnpaidAssessment", "~/Tiers/PaymentAssessmentReport/UnpaidAssessments.aspx");
            routes.MapPageRoute("UnpaidAssessmentsDetail", "UnpaidAssessmentsDetail", "~/Tiers/PaymentAssessmentReport/UnpaidAssessmentsDetails.aspx");
            routes.MapPageRoute("PaymentInExcess", "PaymentInExcess", "~/Tiers/PaymentAssessmentReport/PaymentInExcessList.aspx");
            routes.MapPageRoute("TotalPayments", "TotalPayments", "~/Tiers/PaymentAssessmentReport/TotalGlobalPaymentList.aspx");
            routes.MapPageRoute("TotalTodaysPayment", "TotalTodaysPayment", "~/Tiers/PaymentAssessmentReport/TotalTodayPaymentList.aspx");
            routes.MapPageRoute("TotalWhtOutPayments", "TotalWhtOutPayments", "~/Tiers/PaymentAssessmentReport/TotalPaymentWthOutAsstList.aspx");
            routes.MapPageRoute("PayerPaymentLedgerList", "PayerPaymentLedgerList", "~/Tiers/PaymentAssessmentReport/PayaPaymentLedgerList.aspx");
            routes.MapPageRoute("PayerPendingAsstStatus", "PayerPendingAsstStatus", "~/Tiers/PaymentAssessmentReport/PayerPendingAsstStatusList.aspx");
            routes.MapPageRoute("SuccessfulEnrol", "SuccessfulEnrol", "~/Tiers/RegStatusMsg.aspx");


        }

        /// <summary>
        /// Runs at the start of every request that reaches ASP.NET, before routing hands it to a
        /// page or API controller, so the header below lands on page and API responses alike.
        /// </summary>
        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            // Access the current HTTP context
            var context = HttpContext.Current;
            // The wildcard Access-Control-Allow-Origin added next lets scripts from any origin
            // read responses. Browsers do not accept a wildcard origin together with credentials,
            // so cookie-bearing cross-origin calls are not enabled by it.
            var response = context.Response;

            // Set the CORS header for the response
            response.AddHeader("Access-Control-Allow-Origin", "*");

            // Check if the request method is OPTIONS to handle preflight requests
            if (context.Request.HttpMethod == "OPTIONS")
            {
                // A browser sends OPTIONS before a cross-origin call with a non-simple method or
                // header. This answer permits only GET, POST and OPTIONS, and only the
                // Content-Type and Accept request headers, so a cross-origin PUT, or a call that
                // adds an Authorization header, fails its preflight.
                response.AddHeader("Access-Control-Allow-Methods", "GET, POST, OPTIONS");
                response.AddHeader("Access-Control-Allow-Headers", "Content-Type, Accept");
                // Ends the request here, skipping the rest of the pipeline, so no page or
                // controller handles an OPTIONS request.
                response.End();
            }
        }
        /// <summary>
        /// Reached elsewhere as Global.Configs. Each static readonly field is read from appSettings
        /// once, when the class is first touched, and stays fixed for the life of the application
        /// domain. A missing key leaves its field null rather than throwing, so the gap shows only
        /// where the value is used. Every value is a string, so callers must parse ids and amounts
        /// themselves.
        /// </summary>
        public static class Configs
        {
            //WebSite
            public static string CMBSServiceUrl
            {
                get
                {
                    // Fixed app-relative path, not read from config. The leading ~ must be
                    // resolved (for example with VirtualPathUtility.ToAbsolute) before it works as
                    // a URL. It fits the api/{controller}/{action}/{id} route with controller
                    // assessment.
                    return "~/api/assessment";
                }
            }

            /// <summary>
            /// DtServerSides passes this to HttpServiceWrapper and then requests relative api/...
            /// paths against it.
            /// </summary>
            public static readonly string ZaldetorWebUrl = ConfigurationManager.AppSettings["ZaldetorWebUrl"];
            public static readonly string TaxSmartUrl = ConfigurationManager.AppSettings["TaxSmartUrl"];
            public static readonly string PaymentValidationApiUrl = ConfigurationManager.AppSettings["PaymentValidationApiUrl"];

            public static readonly string CollectionUrl = ConfigurationManager.AppSettings["CollectionUrl"];
            public static readonly string AppName = ConfigurationManager.AppSettings["AppName"];
            public static readonly string Organization = ConfigurationManager.AppSettings["Organization"];
            public static readonly string Individual = ConfigurationManager.AppSettings["Individual"];
            public static readonly string Adhoc = ConfigurationManager.AppSettings["Adhoc"];
            public static readonly string ConfirmPaymentUrl = ConfigurationManager.AppSettings["ConfirmPaymentUrl"];
            public static readonly string RegistrationUrl = ConfigurationManager.AppSettings["RegistrationUrl"];
            public static readonly string ModificationUrl = ConfigurationManager.AppSettings["ModificationUrl"];
            public static readonly string LocalizedPayerUrl = ConfigurationManager.AppSettings["LocalizedPayerUrl"];
            /// <summary>
            /// Field name and key differ: this reads the key ZaldetorWebUrlQuadetro, so renaming
            /// either side needs the other kept in step.
            /// </summary>
            public static readonly string QuadetroZaldetorWebUrl = ConfigurationManager.AppSettings["ZaldetorWebUrlQuadetro"];
            public static readonly string AssessmentUrl = ConfigurationManager.AppSettings["AssessmentUrl"];
            public static readonly string AssessmentUsername = ConfigurationManager.AppSettings["AssessmentUsername"];
            public static readonly string AssessmentPassword = ConfigurationManager.AppSettings["AssessmentPassword"];
            public static readonly string NormalizationCollectionUrl = ConfigurationManager.AppSettings["NormalizationCollectionUrl"];
            public static readonly string SecretKey = ConfigurationManager.AppSettings["SecretKey"];
            /// <summary>
            /// Level ids stay strings, so callers comparing them with numeric levels must convert
            /// first.
            /// </summary>
            public static readonly string UserLevelId = ConfigurationManager.AppSettings["UserLevelId"];
            public static readonly string NonAsstAppUserLevelId = ConfigurationManager.AppSettings["NonAsstAppUserLevelId"];
            public static readonly string UserApprovalLevelId = ConfigurationManager.AppSettings["UserApprovalLevelId"];
            public static readonly string HarmonizedStatus = ConfigurationManager.AppSettings["HarmonizedStatus"];
            public static readonly string QuantityBase = ConfigurationManager.AppSettings["QuantityBase"];
            public static readonly string NonAssBaseSetUp = ConfigurationManager.AppSettings["NonAssBaseSetUp"];
            public static readonly string HarmonizedMinistryId = ConfigurationManager.AppSettings["HarmonizedMinistryId"];
            public static readonly string HarmonizedName = ConfigurationManager.AppSettings["HarmonizedName"];
            public static readonly string SuperAdmin = ConfigurationManager.AppSettings["SuperAdmin"];
            public static readonly string Icmaurl = ConfigurationManager.AppSettings["Icmaurl"];

            public static readonly string PaydirectPrefix = ConfigurationManager.AppSettings["PaydirectPrefix"];
            /// <summary>
            /// Three approval codes, one each for assessments, payer setups and user creation, all
            /// kept as the configured strings.
            /// </summary>
            public static readonly string AssessmentApprovalCode = ConfigurationManager.AppSettings["AssessmentApprovalCode"];
            public static readonly string PayerSetupApprovalCode = ConfigurationManager.AppSettings["PayerSetupApprovalCode"];
            public static readonly string UserCreationApprovalCode = ConfigurationManager.AppSettings["UserCreationApprovalCode"];


            /// <summary>
            /// Fee values for one-off, annual and renewal charges; no parsing or validation happens
            /// here.
            /// </summary>
            public static readonly string OneOffFee = ConfigurationManager.AppSettings["OneOffFee"];
            public static readonly string AnnualFee = ConfigurationManager.AppSettings["AnnualFee"];
            public static readonly string RenewalFee = ConfigurationManager.AppSettings["RenewalFee"];

            /// <summary>
            /// Role identifiers come from config, so changing a role's id means editing web.config,
            /// not code.
            /// </summary>
            public static readonly string ProductAdmin = ConfigurationManager.AppSettings["ProductAdmin"];
            public static readonly string AgencyAdmin = ConfigurationManager.AppSettings["AgencyAdmin"];
            public static readonly string HarmonizedAdmin = ConfigurationManager.AppSettings["HarmonizedAdmin"];
            public static readonly string TccAgency = ConfigurationManager.AppSettings["TccAgency"];
            public static readonly string TccAddress = ConfigurationManager.AppSettings["TccAddress"];
        }
    }

}
