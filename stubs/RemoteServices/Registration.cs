using System.Net;
using System.Text;
using System.Text.Json;

namespace RemoteServices;

/// <summary>
/// The payer registration system (appSettings RegistrationUrl and ModificationUrl, paths under
/// "/registration/"; LocalizedPayerUrl, "/localizedpayer/", is the same registry), over the
/// Registration table.
///
/// Payers get in through the registration form, as the registration pages send the browser:
/// SelectRegUrl posts channelcode, returnUrl and merchantCode (the state's StateID) to
/// {appSetting named by the StateID}/Organization, here POST /registration/Organization, which shows
/// the form; the form posts to /registration/Organization/Register, which keeps the payer, gives it a
/// UTIN and sends the browser back to returnUrl with message_code=00, message, name, utin,
/// type=Organization and transactiontype=Registration (what RegReturnUrl reads).
/// </summary>
public static class Registration
{
    private const string PayerColumns =
        "MerchantCode, TaxAgentTIN AS TaxAgentTin, TaxAgentTIN AS PayerUtin, OrganizationName, OrganizationName AS PayerName, " +
        "BranchName, Address1, Address2, City, LgaName, Address, Phone, Email, PayerType, LgaId, BusinessTypeID, " +
        "BusinessTypeName, BusinessClassId, BusinessClassName";

    public static void Map(WebApplication app)
    {
        foreach (var prefix in new[] { "registration", "localizedpayer" })
        {
            var registry = app.MapGroup(prefix);

            // FreshAssessment, RegisterAssessment, RegisterAddendumAssessment, ReAssessPayer, AssPayerSetUp, LocalizedPayer,
            // RegReturnUrl: a payer by UTIN and merchant code (body: one FetchPayerInput or a list); the answer is a list
            // of RegistrationInfoObjectResponse, StatusCode "00" with the payer or "25" without.
            registry.MapPost("api/reg/fetchAgent", (JsonElement body, Db db) =>
                Inputs(body).Select(input =>
                {
                    var payer = Find(db, input).FirstOrDefault();
                    return new
                    {
                        input.Utin,
                        input.MerchantCode,
                        StatusCode = payer == null ? "25" : "00",
                        StatusMessage = payer == null ? "Payer record not found" : "Successful",
                        ResponseObject = payer
                    };
                }).ToList());

            // AdditionalPayerSetups, EditUpdatePayerDetails: the payers of a list of FetchPayerInput, as
            // RegistrationInfoObjectResponseNew.
            registry.MapPost("api/reg/Registrationinformation/Registrationsinfo", (JsonElement body, Db db) =>
            {
                var payers = Inputs(body).SelectMany(input => Find(db, input)).ToList();
                return new
                {
                    StatusCode = payers.Count > 0 ? "00" : "25",
                    StatusMessage = payers.Count > 0 ? "Successful" : "Payer record not found",
                    ResponseObject = payers
                };
            });

            // LocalizedPayer (browser script): the state's registered payers to pick from.
            registry.MapGet("api/reg/agents/{merchantCode}", (string merchantCode, Db db, HttpContext context) =>
                Api.Table(context, db.Query($"SELECT {PayerColumns} FROM Registration WHERE MerchantCode = @merchantCode ORDER BY OrganizationName",
                    new { merchantCode })));

            registry.MapPost("Organization", (HttpRequest request, Db db) => Form(request, db));
            registry.MapPost("Organization/Register", (HttpRequest request, Db db) => Register(request, db));
        }
    }

    private static List<FetchPayerInput> Inputs(JsonElement body) =>
        body.ValueKind == JsonValueKind.Array
            ? body.Deserialize<List<FetchPayerInput>>(Json.Options)
            : new List<FetchPayerInput> { body.Deserialize<FetchPayerInput>(Json.Options) };

    private static List<Dictionary<string, object>> Find(Db db, FetchPayerInput input)
    {
        if (input == null || string.IsNullOrWhiteSpace(input.Utin)) return new List<Dictionary<string, object>>();
        var payers = db.Query($@"SELECT {PayerColumns} FROM Registration
            WHERE TaxAgentTIN = @Utin AND (@MerchantCode IS NULL OR @MerchantCode = '' OR MerchantCode = @MerchantCode)",
            new { input.Utin, input.MerchantCode });
        // RegistrationInfoObject.BusinessTypeID is an int?; the table keeps it as text.
        foreach (var payer in payers)
        {
            payer["BusinessTypeID"] = int.TryParse(Convert.ToString(payer.GetValueOrDefault("BusinessTypeID")), out var id) ? id : (object)null;
        }
        return payers;
    }

    private static IResult Form(HttpRequest request, Db db)
    {
        var values = request.HasFormContentType ? request.Form : null;
        string Field(string name) => values?[name].ToString() is { Length: > 0 } v ? v : request.Query[name].ToString();
        string Hidden(string name) => $"<input type='hidden' name='{name}' value='{WebUtility.HtmlEncode(Field(name))}'>";

        var lgas = db.Query("SELECT LgaId, LgaName FROM LocalGovt ORDER BY LgaName")
            .Select(l => $"<option value='{l["LgaId"]}'>{WebUtility.HtmlEncode(Convert.ToString(l["LgaName"]))}</option>");
        var html = new StringBuilder()
            .Append("<!DOCTYPE html><html><head><title>Payer registration</title></head><body>")
            .Append("<h1>Register an organization</h1><form method='post' action='Organization/Register'>")
            .Append(Hidden("returnUrl")).Append(Hidden("merchantCode")).Append(Hidden("channelcode"))
            .Append("<p><label>Organization name <input name='OrganizationName' required></label></p>")
            .Append("<p><label>Branch <input name='BranchName'></label></p>")
            .Append("<p><label>Address line 1 <input name='Address1' required></label></p>")
            .Append("<p><label>Address line 2 <input name='Address2'></label></p>")
            .Append("<p><label>City <input name='City'></label></p>")
            .Append("<p><label>Local government <select name='LgaId'>").AppendJoin("", lgas).Append("</select></label></p>")
            .Append("<p><label>Phone <input name='Phone'></label></p>")
            .Append("<p><label>E-mail <input name='Email' type='email'></label></p>")
            .Append("<p><label>Business type id <input name='BusinessTypeID'></label></p>")
            .Append("<p><label>Business type <input name='BusinessTypeName'></label></p>")
            .Append("<p><button type='submit'>Register</button></p></form></body></html>");
        return Results.Content(html.ToString(), "text/html; charset=utf-8");
    }

    private static IResult Register(HttpRequest request, Db db)
    {
        if (!request.HasFormContentType) return Results.BadRequest();
        var form = request.Form;
        string Field(string name) => form[name].ToString() is { Length: > 0 } v ? v.Trim() : null;

        var name = Field("OrganizationName");
        var merchantCode = Field("merchantCode");
        if (name == null || merchantCode == null)
        {
            return Results.BadRequest("OrganizationName and merchantCode are required");
        }

        var lga = int.TryParse(Field("LgaId"), out var lgaId)
            ? db.Query("SELECT LgaId, LgaName, InstitutionCode FROM LocalGovt WHERE LgaId = @lgaId", new { lgaId }).FirstOrDefault()
            : null;
        var lgaName = Convert.ToString(lga?.GetValueOrDefault("LgaName"));
        // The joined address, as RegistrationInfoObject.Address shows it.
        var address = Field("Address1") + "," + Field("Address2") + " " + Field("City") + " " + lgaName;

        using var connection = db.Open();
        using var tx = connection.BeginTransaction();
        Db.Execute(connection, tx, @"
            INSERT INTO Registration (TaxAgentTIN, OrganizationName, BranchName, PayerType, Address, Address1, Address2, City, Phone, Email,
                LgaID, LgaName, BusinessTypeID, BusinessTypeName, MerchantCode, InstitutionCode, AppName)
            VALUES (UUID(), @name, @BranchName, 'Organization', @address, @Address1, @Address2, @City, @Phone, @Email,
                @LgaId, @lgaName, @BusinessTypeID, @BusinessTypeName, @merchantCode, @InstitutionCode, @channelcode)",
            new
            {
                name, BranchName = Field("BranchName"), address, Address1 = Field("Address1"), Address2 = Field("Address2"), City = Field("City"),
                Phone = Field("Phone"), Email = Field("Email"), LgaId = lga?.GetValueOrDefault("LgaId"), lgaName,
                BusinessTypeID = Field("BusinessTypeID"), BusinessTypeName = Field("BusinessTypeName"), merchantCode,
                InstitutionCode = lga?.GetValueOrDefault("InstitutionCode"), channelcode = Field("channelcode")
            });
        // The UTIN given out: 1000000000 + the registration's number.
        var id = Convert.ToInt64(Db.Scalar(connection, tx, "SELECT LAST_INSERT_ID()"));
        var utin = (1000000000L + id).ToString();
        Db.Execute(connection, tx, "UPDATE Registration SET TaxAgentTIN = @utin WHERE RegistrationID = @id", new { utin, id });
        tx.Commit();

        var returnUrl = Field("returnUrl");
        if (returnUrl == null)
        {
            return Results.Content($"<!DOCTYPE html><html><body><p>Registered {WebUtility.HtmlEncode(name)}, UTIN {utin}.</p></body></html>",
                "text/html; charset=utf-8");
        }

        var query = $"message_code=00&message={Uri.EscapeDataString("Registration successful")}&name={Uri.EscapeDataString(name)}" +
                    $"&utin={utin}&type=Organization&transactiontype=Registration";
        return Results.Redirect(returnUrl + (returnUrl.Contains('?') ? "&" : "?") + query);
    }

    /// <summary>The app's FetchPayerInput.</summary>
    public sealed class FetchPayerInput
    {
        public string Utin { get; set; }
        public string MerchantCode { get; set; }
    }
}
