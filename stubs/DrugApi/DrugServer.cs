// Stand-in for the drug database server: a minimal API on this machine that answers from its own
// small data files (a handful of made-up medicines and their specification PDFs).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace DrugApi
{
    public static class DrugServer
    {
        public const string DefaultUrl = "http://localhost:5080";
        static readonly string DataDir = Path.Combine(AppContext.BaseDirectory, "data");
        static readonly string[] ListKeys = { "vnr", "name", "tradename_strength", "drugform", "market_auth_holder", "active_ingredients" };

        /// <summary>The published android version; null publishes the one in data/versions.json.</summary>
        public static int[] AndroidVersion { get; set; }

        public static WebApplication Start(string url = DefaultUrl)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            var app = builder.Build();
            app.Urls.Add(url);
            var drugs = JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "drugs.json"))).AsArray();

            app.MapGet("/v2/query/vnr/{vnr}", (string vnr, HttpRequest request) =>
            {
                var drug = drugs.FirstOrDefault(d => (string)d["vnr"] == vnr)?.DeepClone();
                if (drug == null) return Results.NotFound();
                var spc = (string)drug["spc_filename"];
                drug["spc_filename"] = spc == null ? null : $"{request.Scheme}://{request.Host}/spc/{spc}";
                return Results.Text(drug.ToJsonString(), "application/json");
            });

            // Names or active ingredients containing the text, ignoring case, or a VNR starting with it.
            app.MapGet("/v2/search", (string q) =>
            {
                bool Has(JsonNode d, string key) => ((string)d[key] ?? "").Contains(q, StringComparison.OrdinalIgnoreCase);
                var found = drugs.Where(d => Has(d, "name") || Has(d, "tradename_strength") || Has(d, "active_ingredients") || ((string)d["vnr"]).StartsWith(q))
                    .Select(d => new JsonObject(ListKeys.Select(k => new System.Collections.Generic.KeyValuePair<string, JsonNode>(k, d[k]?.DeepClone()))));
                return Results.Text(new JsonArray(found.ToArray()).ToJsonString(), "application/json");
            });

            app.MapGet("/version", () =>
            {
                var versions = JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "versions.json")));
                if (AndroidVersion != null) versions["android"] = new JsonArray(AndroidVersion.Select(v => (JsonNode)v).ToArray());
                return Results.Text(versions.ToJsonString(), "application/json");
            });

            app.MapGet("/spc/{file}", (string file) =>
            {
                var path = Path.Combine(DataDir, Path.GetFileName(file));
                return File.Exists(path) ? Results.File(path, "application/pdf") : Results.NotFound();
            });

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static int Main(string[] args)
        {
            var at = Array.IndexOf(args, "--android-version");
            if (at >= 0) AndroidVersion = args[at + 1].Split('.').Select(int.Parse).ToArray();
            Start().WaitForShutdown();
            return 0;
        }
    }
}
