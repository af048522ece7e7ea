// A stand-in for the truck planner app's web API: ASP.NET Core on the given address, answering the app's requests from
// the data in a JSON file (data.json beside it), with every change kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Truck_Planner.Models;

namespace TruckApi
{
    /// <summary>
    /// Start reads the whole JSON file into one TruckData object and maps each endpoint onto it, so
    /// changes live only in that object while the server runs. Every indent endpoint takes the gate
    /// lock, because requests can run in parallel. The version check answers "1" at or above
    /// LatestVersion, "2" at or above MinimumVersion and "3" below both: with 2.0 and 1.5, version
    /// 1.7 gives "2". Lists are the user's vendor's active headers in one status, joined to their
    /// infos, and the pending-detail list keeps only acknowledged indents with fewer saved trucks
    /// than AcknowledgedVehicle. SaveIndentDetails replaces all trucks of each posted indent and
    /// numbers each new one (id 0) as the highest id plus one.
    /// </summary>
    public class User
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }
        public string Role { get; set; }
        public string Vendor { get; set; }
        public string VendorName { get; set; }
    }

    public class TruckData
    {
        public decimal LatestVersion { get; set; }
        public decimal MinimumVersion { get; set; }
        public List<User> Users { get; set; }
        public List<T_IndentHeader> IndentHeaders { get; set; }
        public List<T_IndentInfo> IndentInfos { get; set; }
        public List<T_Indent_Description> IndentDescriptions { get; set; }
    }

    public static class TruckApiServer
    {
        public const string Requested = "Requested", Acknowledged = "Acknowledged", Declined = "Declined";

        /// <summary>Starts the API on the address with the data of the file; dispose the result to stop it.</summary>
        public static async Task<IAsyncDisposable> Start(string address, string dataFile)
        {
            var data = JsonSerializer.Deserialize<TruckData>(File.ReadAllText(dataFile), new JsonSerializerOptions(JsonSerializerDefaults.Web));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(address);
            var app = builder.Build();
            Map(app, data);
            await app.StartAsync();
            return app;
        }

        static void Map(WebApplication app, TruckData data)
        {
            var gate = new object();

            app.MapGet("/api/Account/MatchAppVersion", (string Appversion) =>
            {
                var version = decimal.Parse(Appversion, CultureInfo.InvariantCulture);
                return Results.Text(version >= data.LatestVersion ? "1" : version >= data.MinimumVersion ? "2" : "3");
            });

            app.MapPost("/token", async (HttpRequest request) =>
            {
                var form = QueryHelpers.ParseQuery(await new StreamReader(request.Body).ReadToEndAsync());
                var user = data.Users.FirstOrDefault(u => u.UserName == form["username"] && u.Password == form["password"]);
                if (user == null || form["grant_type"] != "password")
                    return Results.Json(new { error = "invalid_grant", error_description = "The user name or password is incorrect." }, statusCode: 400);
                return Results.Json(new Dictionary<string, string>
                {
                    ["access_token"] = Convert.ToBase64String(Guid.NewGuid().ToByteArray()),
                    ["token_type"] = "bearer",
                    ["expires_in"] = "86399",
                    ["userName"] = user.UserName,
                    ["userId"] = user.UserId,
                    ["userRole"] = user.Role,
                });
            });

            // The user's vendor's indents in a status, as rows of header, info and vendor name.
            List<IndentData> Rows(string userId, string status, Func<T_IndentInfo, bool> filter)
            {
                var vendor = data.Users.FirstOrDefault(u => u.UserId == userId)?.Vendor;
                return (from h in data.IndentHeaders
                        where h.Vendor == vendor && h.IndentStatus == status && !h.Inactive
                        join i in data.IndentInfos on h.IndentID equals i.IndentID
                        where filter(i)
                        select new IndentData
                        {
                            IndentID = h.IndentID, SourcePlant = h.SourcePlant, DestinationPlant = i.DestinationPlant,
                            DispatchDate = h.DispatchDate, CreatedDate = h.CreatedDate, ModifiedDate = h.ModifiedDate,
                            TruckType = i.TruckType, ExpectedVehicle = i.ExpectedVehicle, AcknowledgedVehicle = i.AcknowledgedVehicle,
                            IndentStatus = h.IndentStatus, Vendor = h.Vendor,
                            VendorName = data.Users.FirstOrDefault(u => u.Vendor == h.Vendor)?.VendorName,
                        }).ToList();
            }

            app.MapGet("/api/Indents/GetPendingIndentsByUser", (string UserID) => { lock (gate) return Rows(UserID, Requested, i => true); });
            app.MapGet("/api/Indents/GetPendingIndentDetailByUser", (string UserID) =>
            {
                lock (gate) return Rows(UserID, Acknowledged, i => data.IndentDescriptions.Count(d => d.IndentID == i.IndentID) < i.AcknowledgedVehicle);
            });
            app.MapGet("/api/Indents/GetDeclinedIndentsByUser", (string UserID) => { lock (gate) return Rows(UserID, Declined, i => true); });

            app.MapGet("/api/Indents/GetIndentDetails", (long IndentID) =>
            {
                lock (gate)
                {
                    var info = data.IndentInfos.FirstOrDefault(i => i.IndentID == IndentID);
                    return info == null ? Results.NotFound()
                        : Results.Json(new IndentDetail { IndentInfos = info, IndentDescription = data.IndentDescriptions.Where(d => d.IndentID == IndentID).ToList() });
                }
            });

            app.MapPost("/api/Indents/AcknowledgeIndent", (T_IndentInfo posted) =>
            {
                lock (gate)
                {
                    var info = data.IndentInfos.FirstOrDefault(i => i.IndentID == posted.IndentID);
                    var header = data.IndentHeaders.FirstOrDefault(h => h.IndentID == posted.IndentID);
                    if (info == null || header == null) return Results.NotFound();
                    info.AcknowledgedVehicle = posted.AcknowledgedVehicle;
                    info.AcknowledgedBy = posted.AcknowledgedBy;
                    info.AcknowledgedOn = DateTime.Now;
                    header.IndentStatus = Acknowledged;
                    return Results.Ok();
                }
            });

            app.MapPost("/api/Indents/DeleteIndent", (T_IndentHeader posted) =>
            {
                lock (gate)
                {
                    var header = data.IndentHeaders.FirstOrDefault(h => h.IndentID == posted.IndentID);
                    if (header == null) return Results.NotFound();
                    header.IndentStatus = Declined;
                    header.ModifiedBy = posted.CreatedBy;
                    header.ModifiedDate = DateTime.Now;
                    return Results.Ok();
                }
            });

            app.MapPost("/api/Indents/SaveIndentDetails", (List<T_Indent_Description> trucks) =>
            {
                lock (gate)
                {
                    foreach (var indentID in trucks.Select(t => t.IndentID).Distinct())
                        data.IndentDescriptions.RemoveAll(d => d.IndentID == indentID);
                    foreach (var truck in trucks.Where(t => t.T_Indent_DescriptionID == 0))
                        truck.T_Indent_DescriptionID = data.IndentDescriptions.Concat(trucks).Max(d => d.T_Indent_DescriptionID) + 1;
                    data.IndentDescriptions.AddRange(trucks);
                    return Results.Ok();
                }
            });
        }
    }
}
