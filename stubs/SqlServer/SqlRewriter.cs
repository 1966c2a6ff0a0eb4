// The T-SQL spellings that ConsolidatedBillingSystem's own SQL text uses, rewritten for MariaDB.
// String literals and comments are masked first, so rewrites only touch code.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

static class SqlRewriter
{
    const char MaskOpen = '\u0001', MaskClose = '\u0002';

    // Rewrites applied to the masked text of a statement, in order.
    static readonly (Regex pattern, string replacement)[] Rules =
    {
        // CMBS_Service.dbo.Assessment_Items -> CMBS_Service.Assessment_Items, dbo.MappedPayer -> MappedPayer
        (new Regex(@"(?<![\w$])`?dbo`?\.(?=[\w`])", RegexOptions.IgnoreCase), ""),
        (new Regex(@"\bGETDATE\s*\(\s*\)", RegexOptions.IgnoreCase), "NOW()"),
        (new Regex(@"\bISNULL\s*\(", RegexOptions.IgnoreCase), "IFNULL("),
        // UPDATE T SET ... FROM T WHERE ...  (the FROM names the target itself) -> UPDATE T SET ... WHERE ...
        (new Regex(@"^(\s*UPDATE\s+([\w`.]+)\s+SET\s+.+?)\s+FROM\s+\2\s+(?=WHERE\b)", RegexOptions.IgnoreCase | RegexOptions.Singleline), "$1 "),
    };

    static readonly Regex Top = new(@"\bSELECT\s+((?:DISTINCT|ALL)\s+)?TOP\s*(?:\(\s*(\d+)\s*\)|(\d+))\s*", RegexOptions.IgnoreCase);

    /// <summary>Splits a batch into statements (on ';' outside literals) and rewrites each one.</summary>
    public static List<string> Rewrite(string sql)
    {
        var literals = new List<string>();
        string masked = Mask(sql, literals);
        var result = new List<string>();
        foreach (var part in masked.Split(';'))
        {
            string stmt = part;
            if (string.IsNullOrWhiteSpace(stmt)) continue;
            foreach (var (pattern, replacement) in Rules) stmt = pattern.Replace(stmt, replacement);
            stmt = TopToLimit(stmt);
            result.Add(Unmask(stmt, literals).Trim());
        }
        return result;
    }

    /// <summary>
    /// Replaces string literals with placeholders and comments with a space; turns [name] into `name`, N'..' into '..',
    /// 'True'/'False' into 1/0 (bit values), and the non-breaking space into a space.
    /// </summary>
    static string Mask(string sql, List<string> literals)
    {
        var sb = new StringBuilder(sql.Length);
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'' && (i == 0 || !IsWord(sql[i - 1]))))
            {
                if (c != '\'') i++;
                int start = i++;
                while (i < sql.Length && !(sql[i] == '\'' && (i + 1 >= sql.Length || sql[i + 1] != '\''))) i += sql[i] == '\'' ? 2 : 1;
                string lit = sql.Substring(start, Math.Min(i, sql.Length - 1) - start + 1);
                if (lit.Equals("'True'", StringComparison.OrdinalIgnoreCase)) sb.Append('1');
                else if (lit.Equals("'False'", StringComparison.OrdinalIgnoreCase)) sb.Append('0');
                else AddLiteral(sb, literals, lit.Replace("\\", "\\\\"));     // T-SQL has no backslash escapes
            }
            else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                int end = sql.IndexOf('\n', i); if (end < 0) end = sql.Length - 1;
                sb.Append(' '); i = end;
            }
            else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
            {
                int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal); end = end < 0 ? sql.Length - 1 : end + 1;
                sb.Append(' '); i = end;
            }
            else if (c == '[')
            {
                int end = sql.IndexOf(']', i); if (end < 0) end = sql.Length;
                sb.Append('`').Append(sql[(i + 1)..end].Replace("`", "``")).Append('`'); i = end;
            }
            else if (c == '`')
            {
                int end = sql.IndexOf('`', i + 1); if (end < 0) end = sql.Length - 1;
                sb.Append(sql, i, end - i + 1); i = end;
            }
            else sb.Append(c == '\u00A0' ? ' ' : c);
        }
        return sb.ToString();
    }

    static bool IsWord(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';

    static void AddLiteral(StringBuilder sb, List<string> literals, string lit)
    {
        sb.Append(MaskOpen).Append(literals.Count).Append(MaskClose);
        literals.Add(lit);
    }

    static string Unmask(string s, List<string> literals) =>
        Regex.Replace(s, "\u0001(\\d+)\u0002", m => literals[int.Parse(m.Groups[1].Value)]);

    /// <summary>SELECT [DISTINCT] TOP n ... -> SELECT [DISTINCT] ... LIMIT n, at the end of that SELECT.</summary>
    static string TopToLimit(string stmt)
    {
        var matches = Top.Matches(stmt);
        for (int k = matches.Count - 1; k >= 0; k--)
        {
            var m = matches[k];
            string n = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
            stmt = stmt.Remove(m.Index, m.Length).Insert(m.Index, "SELECT " + m.Groups[1].Value);
            int depth = 0, end = stmt.Length;
            for (int i = m.Index; i < stmt.Length; i++)
            {
                if (stmt[i] == '(') depth++;
                else if (stmt[i] == ')' && --depth < 0) { end = i; break; }
            }
            stmt = stmt[..end].TrimEnd() + " LIMIT " + n + stmt[end..];
        }
        return stmt;
    }
}
