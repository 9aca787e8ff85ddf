// Stand-in for the product's platform API: its query routes (POST .../query). The body holds limit, offset,
// strict_limit, filters and sorters. A filter key chains terms "name[op]" with "&" or "|" ("title[=]",
// "deleted_at[?]&user_id[=]"); its value is the value of the one term or the list of values in order.
// Operators: = != > >= < <= % (like) ? (null) !? (not null) , (in) !, (not in).
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Backend;

static class Query
{
    static readonly Regex Term = new(@"([&|]?)([^\[&|]+)\[([^\]]*)\]");

    public static JsonObject Run(IEnumerable<JsonObject> items, JsonNode body)
    {
        var limit = (int?)(Http.Get(body, "limit") as JsonValue) ?? 10;
        var offset = int.TryParse(Http.Str(body, "offset"), out var o) ? o : 0;
        var list = items.ToList();
        if (Http.Get(body, "filters", "filter") is JsonObject filters)
            foreach (var (key, value) in filters)
                list = list.Where(item => Matches(item, key, value)).ToList();
        if (Http.Get(body, "sorters", "sorter") is JsonObject sorters)
            foreach (var (field, order) in sorters.Reverse())
            {
                var desc = string.Equals(Http.Text(order), "desc", StringComparison.OrdinalIgnoreCase) || string.Equals(Http.Text(order), "descending", StringComparison.OrdinalIgnoreCase);
                list = desc ? list.OrderByDescending(i => Field(i, field), Comparer).ToList() : list.OrderBy(i => Field(i, field), Comparer).ToList();
            }
        var page = list.Skip(offset).Take(limit).ToList();
        var next = offset + limit < list.Count ? (offset + limit).ToString(CultureInfo.InvariantCulture) : null;
        return new JsonObject
        {
            ["result"] = new JsonArray(page.Select(p => (JsonNode)p).ToArray()),
            ["pagination"] = new JsonObject { ["limit"] = limit, ["next_offset"] = next },
        };
    }

    static bool Matches(JsonObject item, string key, JsonNode value)
    {
        var terms = Term.Matches(key).ToList();
        if (terms.Count == 0)
            throw HttpError.Platform(400, "Invalid filter", $"Filter '{key}' is not of the form name[operator].");
        var values = terms.Count == 1 ? new List<JsonNode> { value } : (value as JsonArray ?? new JsonArray()).ToList();
        var result = false;
        for (var i = 0; i < terms.Count; i++)
        {
            var t = terms[i].Groups;
            var hit = Test(Field(item, t[2].Value), t[3].Value, i < values.Count ? values[i] : null);
            result = i == 0 ? hit : t[1].Value == "|" ? result || hit : result && hit;
        }
        return result;
    }

    static bool Test(JsonNode field, string op, JsonNode value)
    {
        var a = Http.Text(field);
        switch (op)
        {
            case "?": return field == null;
            case "!?": return field != null;
            case ",": return (value as JsonArray ?? new JsonArray()).Any(v => Http.Text(v) == a);
            case "!,": return !(value as JsonArray ?? new JsonArray()).Any(v => Http.Text(v) == a);
            case "%": return a != null && a.Contains(Http.Text(value)?.Trim('%') ?? "", StringComparison.OrdinalIgnoreCase);
            case "=": return a == Http.Text(value);
            case "!=": return a != Http.Text(value);
        }
        var c = Comparer.Compare(field, value);
        return op switch { ">" => c > 0, ">=" => c >= 0, "<" => c < 0, "<=" => c <= 0, _ => throw HttpError.Platform(400, "Invalid filter", $"Unknown operator '{op}'.") };
    }

    /// <summary>A field of an item by its query name ("uuid" is the id; "a.b" reads a nested object).</summary>
    static JsonNode Field(JsonObject item, string name)
    {
        JsonNode node = item;
        foreach (var part in (name == "uuid" ? "id" : name).Split('.'))
            node = node is JsonObject o && o.TryGetPropertyValue(part, out var v) ? v : null;
        return node;
    }

    static readonly Comparer<JsonNode> Comparer = Comparer<JsonNode>.Create((x, y) =>
    {
        string a = Http.Text(x), b = Http.Text(y);
        if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var da) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out var db))
            return da.CompareTo(db);
        return string.CompareOrdinal(a, b);
    });
}
