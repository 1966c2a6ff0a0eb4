// Stand-in for the outside web services ConsolidatedBillingSystem calls (the base URLs in the web
// root's Web.config appSettings), one small HTTP server for all of them, each under its own path:
//   /                   ZaldetorWebUrl: the central online service - assessment items, mapped payers,
//                       harmonized demand notices, local governments, report and dashboard figures (Online.cs)
//   /collection/        CollectionUrl, NormalizationCollectionUrl: the collection system's payments (Collection.cs)
//   /paymentvalidation/ PaymentValidationApiUrl: assessments opened for payment, payment lists (Collection.cs)
//   /confirmpayment/    ConfirmPaymentUrl: applying collected payments to assessments (Collection.cs)
//   /registration/      RegistrationUrl, ModificationUrl: payer registration and lookup (Registration.cs)
//   /localizedpayer/    LocalizedPayerUrl: the same payer registry (Registration.cs)
//   /taxsmart/          TaxSmartUrl: tax clearance certificates (TaxSmart.cs)
// AssessmentUrl (/assessment/) and Icmaurl (/icma/) are configured but the code calls nothing there.
// It keeps what is posted to it in its own MariaDB database CMBS_Service (Database/CMBS_Service) and
// answers from what it holds. Two endpoints of its own put in what in real life comes from outside:
// payments (POST /collection/api/collection/payment/Add, see Collection.cs) and tax clearance
// certificates (POST /taxsmart/api/tcc/clearance/Add, see TaxSmart.cs); payers come in through the
// registration form (Registration.cs).
//
// Start: dotnet stubs/RemoteServices/bin/Debug/net10.0/RemoteServices.dll --urls http://127.0.0.1:5080
// Database: environment CMBS_SERVICE_CONNECTION or setting ConnectionStrings:CMBS_Service, default
//   Server=127.0.0.1;Port=3307;Database=CMBS_Service;User ID=cmbs;Password=cmbs
using System.Text.Json;
using RemoteServices;

var builder = WebApplication.CreateBuilder(args);
var connectionString = Environment.GetEnvironmentVariable("CMBS_SERVICE_CONNECTION") is { Length: > 0 } fromEnvironment
    ? fromEnvironment
    : builder.Configuration.GetConnectionString("CMBS_Service") ??
      "Server=127.0.0.1;Port=3307;Database=CMBS_Service;User ID=cmbs;Password=cmbs";
builder.Services.AddSingleton(new Db(connectionString));
// The app's classes are read with Newtonsoft (case-insensitive); the answers keep their C# names.
builder.Services.ConfigureHttpJsonOptions(options =>
{
    options.SerializerOptions.PropertyNamingPolicy = null;
    options.SerializerOptions.PropertyNameCaseInsensitive = true;
});

var app = builder.Build();

// The pages' browser scripts call some of these URLs from the site's own origin.
app.Use(async (context, next) =>
{
    context.Response.Headers["Access-Control-Allow-Origin"] = "*";
    if (HttpMethods.IsOptions(context.Request.Method))
    {
        context.Response.Headers["Access-Control-Allow-Methods"] = "GET, POST, OPTIONS";
        context.Response.Headers["Access-Control-Allow-Headers"] = "Content-Type, Accept, Authorization";
        context.Response.StatusCode = StatusCodes.Status204NoContent;
        return;
    }
    await next();
});

Online.Map(app);
Collection.Map(app);
Registration.Map(app);
TaxSmart.Map(app);

app.Run();

namespace RemoteServices
{
    /// <summary>
    /// Options for the bodies read by hand (those that may be one object or a list).
    /// </summary>
    public static class Json
    {
        public static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web) { PropertyNamingPolicy = null };
    }
}
