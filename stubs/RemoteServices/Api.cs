namespace RemoteServices;

/// <summary>
/// Answer shapes and filters the services share.
/// </summary>
public static class Api
{
    /// <summary>
    /// The app's MessageClass: StatusId 1 is success, anything else a refusal with the reason in
    /// StatusMessage. Refusals still go out with HTTP 200, as the callers read the body.
    /// </summary>
    public static IResult Message(int statusId, string statusMessage) =>
        Results.Json(new { StatusId = statusId, StatusMessage = statusMessage });

    /// <summary>
    /// The answer for the pages' browser scripts (the ...Ajax paths and the other URLs the
    /// code-behind hands to the page): the DataTables shape, with draw echoed from the query string.
    /// </summary>
    public static IResult Table(HttpContext context, List<Dictionary<string, object>> rows) =>
        Results.Json(new
        {
            draw = int.TryParse(context.Request.Query["draw"], out var draw) ? draw : 1,
            recordsTotal = rows.Count,
            recordsFiltered = rows.Count,
            data = rows
        });

    /// <summary>
    /// An agency (ministry code) segment that means every agency: empty, "0" or "null".
    /// </summary>
    public static bool IsAll(string code) =>
        string.IsNullOrWhiteSpace(code) || code == "0" || code.Equals("null", StringComparison.OrdinalIgnoreCase);

    public static string Header(HttpContext context, string name) =>
        context.Request.Headers.TryGetValue(name, out var value) ? value.ToString() : null;
}

/// <summary>
/// A WHERE clause built from conditions with their parameters.
/// </summary>
public sealed class Filter
{
    private readonly List<string> _conditions = new();

    public Dictionary<string, object> Args { get; } = new();

    public Filter Add(string condition, string name = null, object value = null)
    {
        _conditions.Add(condition);
        if (name != null) Args[name] = value;
        return this;
    }

    /// <summary>
    /// Institution (MerchantCode = institution code) and tax year, narrowed to one agency unless
    /// the code means every agency, to one payer when given, and to items in a demand notice when
    /// harmonized is set.
    /// </summary>
    public static Filter Scope(string inst, string year, string min = null, string utin = null, bool harmonized = false)
    {
        var filter = new Filter().Add("MerchantCode = @inst", "inst", inst).Add("TaxYear = @year", "year", year);
        if (!Api.IsAll(min)) filter.Add("MinCode = @min", "min", min);
        if (utin != null) filter.Add("AgentUtin = @utin", "utin", utin);
        if (harmonized) filter.Add("HarmId IS NOT NULL");
        return filter;
    }

    public override string ToString() => _conditions.Count == 0 ? "1 = 1" : string.Join(" AND ", _conditions);
}
