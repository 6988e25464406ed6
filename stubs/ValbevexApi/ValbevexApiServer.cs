// Stands in for the Valbevex web API: host, sign-in check, JSON and error handling shared by the routes.
//
// Routes: those of the table at the head of the app's ValbevexApiClient.cs that the app calls; `culture` is ignored, a missing `oid` means the
// token's user, and an `oid` naming someone else answers 403 (except for reading a member's logs or media). Also
// POST /ivr/recording?from=<number>: the phone line, where a caller from a verified IVR number leaves a voice message.
// Sign-in: every /api route needs "Authorization: Bearer <id token>" (401 without). The token is an unsigned
// JWT (alg none) whose payload holds oid, emails (array), name and optionally exp; the user is its oid.
// Email: the profile's email counts as verified when it is one of the token's emails. Any other email gets a
// verification code, printed on this console as the link that would be emailed; until POST
// /api/verification/email?code=... (no token needed, the code is the proof) is called, GET /api/users/oid
// and /api/users/details answer 403 with a JsonError. A signed-in identity without a profile gets 404 with a
// JsonError from those two routes.
// Pro: an account is pro (IsPro, IVR and wellness checks) when its email is in the "ProEmails" setting.
// Errors: 404/403/409 carry a JsonError body, failed validation (DataAnnotations) 422 with an
// UnprocessableEntityError body, 401 no body.
using System.ComponentModel.DataAnnotations;
using System.Text;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Valbevex.Domain.Errors;

namespace Valbevex.Api
{
    /// <summary>A running server: its base URL, its store and the web application.</summary>
    public sealed class ValbevexApiServer : IAsyncDisposable
    {
        public string BaseUrl { get; private set; }
        public Store Store { get; private set; }
        public WebApplication App { get; private set; }

        /// <summary>Starts on 127.0.0.1; port 0 picks a free one, null takes the "Port" setting (default 5080).
        /// args are settings as on a command line (e.g. "--ProEmails", "a@b.c").</summary>
        public static async Task<ValbevexApiServer> StartAsync(int? port = 0, string[] args = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args ?? [], ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            port ??= builder.Configuration.GetValue("Port", 5080);
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var proEmails = (builder.Configuration["ProEmails"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var store = new Store(proEmails);
            var app = builder.Build();
            var gate = new SemaphoreSlim(1);
            app.Use(async (c, next) =>
            {
                await gate.WaitAsync();
                try
                {
                    if (c.Request.Path.StartsWithSegments("/api") && c.Request.Path != "/api/verification/email")
                    {
                        var who = Identity.FromBearer(c.Request.Headers.Authorization);
                        if (who == null)
                        {
                            c.Response.StatusCode = 401;
                            c.Response.Headers.WWWAuthenticate = "Bearer";
                            return;
                        }
                        c.Items["me"] = store.SignIn(who);
                    }
                    store.Tick(DateTime.UtcNow);
                    await next(c);
                }
                catch (ApiError e)
                {
                    c.Response.StatusCode = e.Status;
                    c.Response.ContentType = "application/json";
                    await c.Response.WriteAsync(JsonConvert.SerializeObject(e.Body, Api.Json));
                }
                finally
                {
                    gate.Release();
                }
            });
            app.MapRoutes(store);
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new ValbevexApiServer { App = app, Store = store, BaseUrl = address.Replace("localhost", "127.0.0.1") };
        }

        public async ValueTask DisposeAsync()
        {
            await App.StopAsync();
            await App.DisposeAsync();
        }
    }

    /// <summary>The signed-in identity carried by the bearer token.</summary>
    public record Identity(Guid Oid, string[] Emails, string Name)
    {
        public static Identity FromBearer(string header)
        {
            try
            {
                if (header == null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                    return null;
                var parts = header[7..].Trim().Split('.');
                if (parts.Length < 2 || (string)Part(parts[0])["alg"] != "none")
                    return null;
                var p = Part(parts[1]);
                if (p["exp"] != null && DateTimeOffset.FromUnixTimeSeconds((long)p["exp"]) < DateTimeOffset.UtcNow)
                    return null;
                return new Identity(Guid.Parse((string)p["oid"]), p["emails"]?.Select(e => (string)e).ToArray() ?? [], (string)p["name"]);
            }
            catch (Exception)
            {
                return null;
            }
        }

        static JObject Part(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='))));
        }
    }

    /// <summary>Ends a request with a status and a JSON body.</summary>
    public class ApiError(int status, object body) : Exception(body.ToString())
    {
        public int Status { get; } = status;
        public object Body { get; } = body;
    }

    /// <summary>Helpers the routes share.</summary>
    public static class Api
    {
        public static readonly JsonSerializerSettings Json = new() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

        public static ApiError Fail(int status, string message) => new(status, new JsonError(message, status));

        public static IResult Ok(object o) => Results.Content(JsonConvert.SerializeObject(o, Json), "application/json", Encoding.UTF8, 200);

        public static string Q(this HttpContext c, string name) => c.Request.Query[name].FirstOrDefault();

        public static Guid? QGuid(this HttpContext c, string name) => Guid.TryParse(c.Q(name), out var g) ? g : null;

        public static T QEnum<T>(this HttpContext c, string name, T fallback) where T : struct, Enum
            => Enum.TryParse<T>(c.Q(name), true, out var v) ? v : fallback;

        /// <summary>The caller's account; the oid in the query, if any, must be theirs; needProfile asks for a profile (404).</summary>
        public static Account Me(this HttpContext c, bool needProfile = true)
        {
            var me = (Account)c.Items["me"];
            var oid = c.QGuid("oid");
            if (oid != null && oid != me.Oid)
                throw Fail(403, "The oid is not the signed-in user's.");
            if (needProfile && me.Profile == null)
                throw Fail(404, "User not found.");
            return me;
        }

        public static async Task<T> Body<T>(this HttpContext c) where T : class
        {
            using var reader = new StreamReader(c.Request.Body);
            try
            {
                return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync(), Json);
            }
            catch (JsonException e)
            {
                throw Fail(400, "The body is not valid JSON: " + e.Message);
            }
        }

        /// <summary>The caller (as Me) and the request's body, checked as Validate does.</summary>
        public static async Task<(Account, T)> In<T>(this HttpContext c) where T : class
        {
            var me = c.Me();
            var body = await c.Body<T>();
            Validate(body);
            return (me, body);
        }

        static readonly Dictionary<string, string> Texts = new()
        {
            ["RequiredError"] = "{0} is required.", ["ErrorInvalidEmail"] = "{0} is not a valid email address.",
            ["GraceRange"] = "{0} must be from 1 to 1440 minutes.", ["ErrorInvalid"] = "{0} is not valid.",
            ["ErrorInvalidPhoneNumber"] = "{0} is not a valid phone number.",
        };

        /// <summary>Checks each object's DataAnnotations (a null object counts as a missing body); 422 on failure.</summary>
        public static void Validate(params object[] objects)
        {
            var errors = new List<Valbevex.Domain.Errors.ValidationError>();
            foreach (var o in objects)
            {
                var results = new List<ValidationResult>();
                if (o == null)
                    results.Add(new ValidationResult("RequiredError", ["Body"]));
                else
                    Validator.TryValidateObject(o, new ValidationContext(o), results, true);
                foreach (var r in results)
                {
                    var field = r.MemberNames.FirstOrDefault() ?? "";
                    errors.Add(new() { Field = field, Message = r.ErrorMessage, LocalizedMessage = Texts.TryGetValue(r.ErrorMessage ?? "", out var t) ? string.Format(t, field) : null });
                }
            }
            if (errors.Count > 0)
                throw new ApiError(422, new UnprocessableEntityError
                {
                    Message = string.Join(" ", errors.Select(e => e.LocalizedMessage ?? e.Message)),
                    Errors = errors
                });
        }
    }
}
