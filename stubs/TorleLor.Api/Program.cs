// Stand-in for the simulation API server (not part of this tree), written for this project.
// A minimal API on loopback that answers every route the client calls, keeping what is posted in
// memory (ApiStore), serving the Logic.VB simulation classes as its models (ModelCatalogue) and
// running them (SimulationRunner). It also serves the gateway's auth/client-login and the
// "s{N}/" path prefix of gateway mode. It requires no authentication.
//   dotnet run --project stubs/TorleLor.Api -- --urls http://127.0.0.1:60161
// Settings (arguments, environment or appsettings.json): ApiStandIn:InstanceNumber (N of the
// gateway prefix and login claim), ApiStandIn:RunnerMode, ApiStandIn:MaxRunsPerStart,
// ApiStandIn:RunInBackground (true: runs go on after their start answers and can be stopped),
// ApiStandIn:JwtKey (signing key used when the API_JWTKEY environment variable is not set; a
// random key otherwise), Jwt:ValidIssuer, Jwt:ValidAudience, Jwt:AccessTokenExpiryInMinutes,
// Jwt:RefreshTokenExpiryInDays.
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration.Memory;
using Microsoft.Extensions.Options;
using Shared.Contracts;
using Shared.Extensions;
using TorleLor.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Exceptions;
using TorleLor.Shared.Utility;
using HttpJsonOptions = Microsoft.AspNetCore.Http.Json.JsonOptions;

ApiStandIn.Build(args).Run();

namespace TorleLor.Api
{
    public static partial class ApiStandIn
    {
        public const string DefaultUrl = "http://127.0.0.1:60161";
        public const string SystemClaimType = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/system";

        /// <summary>
        /// Builds and starts the stand-in in this process, e.g. on "http://127.0.0.1:0" for a free
        /// port; the bound address is then in app.Urls. Dispose the application to stop it.
        /// </summary>
        public static async Task<WebApplication> StartAsync(string url = "http://127.0.0.1:0", params string[] args)
        {
            var app = Build(args, url);
            await app.StartAsync();
            return app;
        }

        public static WebApplication Start(string url = "http://127.0.0.1:0") => StartAsync(url).GetAwaiter().GetResult();

        public static WebApplication Build(string[] args, string? url = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ApplicationName = typeof(ApiStandIn).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory
            });
            // Defaults below everything given in files, environment or arguments.
            builder.Configuration.Sources.Insert(0, new MemoryConfigurationSource
            {
                InitialData = new Dictionary<string, string?>
                {
                    ["Logging:LogLevel:Default"] = "Warning",
                    ["Logging:LogLevel:Microsoft.Hosting.Lifetime"] = "Information",
                    ["Jwt:ValidIssuer"] = "TorleLor.Api",
                    ["Jwt:ValidAudience"] = "TorleLor.Client",
                    ["ApiStandIn:InstanceNumber"] = "1",
                    ["ApiStandIn:RunnerMode"] = nameof(ApiRunnerMode.MessageBased),
                    ["ApiStandIn:MaxRunsPerStart"] = "1000",
                    ["ApiStandIn:RunInBackground"] = "false"
                }
            });

            var urls = url ?? builder.Configuration["urls"] ?? DefaultUrl;
            foreach (var address in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                if (!Uri.TryCreate(address, UriKind.Absolute, out var uri) || !uri.IsLoopback)
                    throw new InvalidOperationException($"The API stand-in listens on loopback only, not on '{address}'");
            }
            builder.WebHost.UseUrls(urls);

            // TokenService reads its signing key from API_JWTKEY only.
            if (string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("API_JWTKEY")))
            {
                var key = builder.Configuration["ApiStandIn:JwtKey"];
                Environment.SetEnvironmentVariable("API_JWTKEY",
                    string.IsNullOrWhiteSpace(key) ? Convert.ToBase64String(RandomNumberGenerator.GetBytes(48)) : key);
            }

            builder.Services.AddTokenService();
            builder.Services.AddSingleton<ApiStore>();
            builder.Services.AddSingleton<ModelCatalogue>();
            builder.Services.Configure<RouteHandlerOptions>(x => x.ThrowOnBadRequest = true);
            builder.Services.ConfigureHttpJsonOptions(x =>
            {
                // Tuples in editor pages are fields; monitored values may be NaN or infinite.
                x.SerializerOptions.IncludeFields = true;
                x.SerializerOptions.NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals;
            });

            var app = builder.Build();
            app.Use(HandleErrors);
            app.Use(StripInstancePrefix(app.Configuration.GetValue("ApiStandIn:InstanceNumber", 1)));
            app.UseRouting();
            MapRoutes(app);
            return app;
        }

        #region Middleware and answers

        /// <summary>Bad requests answer 400 with a text body, other failures 500 with ErrorDetails.</summary>
        private static async Task HandleErrors(HttpContext context, RequestDelegate next)
        {
            try
            {
                await next(context);
            }
            catch (BadHttpRequestException exception) when (!context.Response.HasStarted)
            {
                context.Response.StatusCode = exception.StatusCode;
                context.Response.ContentType = "text/plain; charset=utf-8";
                await context.Response.WriteAsync(exception.InnerException is { } inner ? $"{exception.Message} {inner.Message}" : exception.Message);
            }
            catch (Exception exception) when (!context.Response.HasStarted)
            {
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                await context.Response.WriteAsJsonAsync(new ErrorDetails { StatusCode = 500, Message = exception.Message });
            }
        }

        [GeneratedRegex(@"^/s(\d+)(?=/|$)")]
        private static partial Regex InstancePrefix();

        /// <summary>Gateway mode: "/s{N}/route" is served as "/route" when N is this instance's number.</summary>
        private static Func<HttpContext, RequestDelegate, Task> StripInstancePrefix(int instance) => (context, next) =>
        {
            var match = InstancePrefix().Match(context.Request.Path.Value ?? "");
            if (!match.Success)
                return next(context);
            if (match.Groups[1].Value != instance.ToString())
                return Missing($"No simulation service with number {match.Groups[1].Value}").ExecuteAsync(context);

            context.Request.PathBase = context.Request.PathBase.Add(match.Value);
            context.Request.Path = new PathString(context.Request.Path.Value![match.Length..] is { Length: > 0 } rest ? rest : "/");
            return next(context);
        };

        /// <summary>404 with a JSON message, as the client reads NotFoundException bodies.</summary>
        private static IResult Missing(string message) => Results.NotFound(new { message });

        /// <summary>400 with the reason as plain text.</summary>
        private static IResult Invalid(string message) => Results.Text(message, "text/plain", statusCode: StatusCodes.Status400BadRequest);

        /// <summary>401 with a JSON message, as the client reads UnauthorizedException bodies.</summary>
        private static IResult Denied(string message) => Results.Json(new { message }, statusCode: StatusCodes.Status401Unauthorized);

        #endregion

        private static void MapRoutes(WebApplication app)
        {
            MapHeartbeatAndAuth(app);
            MapDefinitionsAndConfigs(app);
            MapResources(app);
            MapDataSourcesAndImages(app);
            MapControlAndResults(app);
            MapMisc(app);
            app.MapFallback((HttpContext context) => Missing($"No route {context.Request.Method} {context.Request.Path}"));
        }

        #region Heartbeat and authentication

        private static void MapHeartbeatAndAuth(WebApplication app)
        {
            app.MapGet("/heartbeat", () => Results.Ok());
            app.MapGet("/heartbeat/config", (IConfiguration configuration) =>
                Results.Ok(new ApiConfigurationDto(configuration.GetValue("ApiStandIn:RunnerMode", ApiRunnerMode.MessageBased))));
            app.MapGet("/heartbeat/health", (ApiStore store) => Results.Ok(new ApiHealthStatusDto(store.RunningSince, false, [])));

            // Gateway login: the token carries this instance's number in the "system" claim.
            app.MapPost("/auth/client-login", (LoginDto login, ApiStore store, ITokenService tokens, IConfiguration configuration) =>
                string.IsNullOrWhiteSpace(login.UserName) || string.IsNullOrEmpty(login.Password)
                    ? Denied("User name and password are required")
                    : Results.Ok(SignIn(store, tokens, login.UserName, configuration.GetValue("ApiStandIn:InstanceNumber", 1))));

            var authentication = app.MapGroup("/authentication");
            authentication.MapPost("/sign-in", (UserSignInDto signIn, ApiStore store, ITokenService tokens) =>
                string.IsNullOrWhiteSpace(signIn.UserName) || string.IsNullOrEmpty(signIn.Password)
                    ? Denied("User name and password are required")
                    : Results.Ok(SignIn(store, tokens, signIn.UserName, null)));
            authentication.MapPost("/sign-out", (UserSignOutDto signOut, ApiStore store) =>
            {
                lock (store.Sync) store.Sessions.RemoveAll(x => x.UserName.Equals(signOut.UserName, StringComparison.OrdinalIgnoreCase));
                return Results.NoContent();
            });
            authentication.MapPost("/sign-out/{userId:guid}", (Guid userId, ApiStore store) =>
            {
                lock (store.Sync) store.Sessions.RemoveAll(x => x.UserId == userId);
                return Results.NoContent();
            });
            authentication.MapPost("/sign-out-all", (ApiStore store) =>
            {
                lock (store.Sync) store.Sessions.Clear();
                return Results.NoContent();
            });
            authentication.MapPost("/refresh", (JwtTokenDto token, ApiStore store, ITokenService tokens) =>
            {
                ClaimsPrincipal principal;
                try
                {
                    principal = tokens.GetPrincipalFromExpiredToken(token.AccessToken);
                }
                catch (Exception exception)
                {
                    return Denied($"Invalid access token: {exception.Message}");
                }
                var userId = principal.FindFirst(ClaimTypes.NameIdentifier)?.Value;
                lock (store.Sync)
                {
                    var session = store.Sessions.FirstOrDefault(x => x.UserId.ToString() == userId && x.RefreshToken == token.RefreshToken);
                    if (session == null || session.RefreshTokenExpiry < DateTime.UtcNow)
                        return Denied("Invalid or expired refresh token");
                    return Results.Ok(IssueToken(tokens, session));
                }
            });
        }

        private static JwtTokenDto SignIn(ApiStore store, ITokenService tokens, string userName, int? instance)
        {
            lock (store.Sync)
            {
                if (!store.UserIds.TryGetValue(userName, out var userId))
                    store.UserIds[userName] = userId = Guid.NewGuid();
                var session = new UserSession { UserId = userId, UserName = userName, Instance = instance };
                store.Sessions.Add(session);
                return IssueToken(tokens, session);
            }
        }

        /// <summary>A signed access token from TokenService and a new refresh token for the session.</summary>
        private static JwtTokenDto IssueToken(ITokenService tokens, UserSession session)
        {
            List<Claim> claims =
            [
                new(ClaimTypes.Name, session.UserName),
                new(ClaimTypes.NameIdentifier, session.UserId.ToString()),
                new(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString())
            ];
            if (session.Instance is { } instance)
                claims.Add(new Claim(SystemClaimType, instance.ToString()));

            var token = tokens.GetToken(claims);
            session.RefreshToken = tokens.GenerateRefreshToken();
            session.RefreshTokenExpiry = DateTime.UtcNow.AddDays(tokens.GetRefreshTokenExpiryInDays());
            return new JwtTokenDto
            {
                AccessToken = new JwtSecurityTokenHandler().WriteToken(token),
                RefreshToken = session.RefreshToken,
                Expiration = token.ValidTo
            };
        }

        #endregion

        #region Definitions and configurations

        private static void MapDefinitionsAndConfigs(WebApplication app)
        {
            var definitions = app.MapGroup("/definitions");
            definitions.MapGet("", (ApiStore store) =>
            {
                lock (store.Sync) return Results.Ok(store.Definitions.Values.Select(x => x.ToDto(false)).ToList());
            });
            definitions.MapGet("/{id:guid}", (Guid id, ApiStore store) => GetDefinition(store, id, false));
            definitions.MapGet("/{id:guid}/pages", (Guid id, ApiStore store) => GetDefinition(store, id, true));
            definitions.MapPost("/create", (SimulationDefinitionForCreationDTO dto, ApiStore store) =>
            {
                if (string.IsNullOrWhiteSpace(dto.Identifier))
                    return Invalid("A definition needs an identifier");
                var definition = new StoredDefinition
                {
                    Id = Guid.NewGuid(),
                    Identifier = dto.Identifier,
                    Description = dto.Description ?? "",
                    StartDate = dto.StartDate,
                    EndDate = dto.EndDate
                };
                lock (store.Sync) store.Definitions[definition.Id] = definition;
                return Results.Ok(definition.ToDto(false));
            });
            definitions.MapPost("/update/{id:guid}", (Guid id, SimulationDefinitionForUpdateDTO dto, ApiStore store) =>
            {
                lock (store.Sync)
                {
                    if (!store.Definitions.TryGetValue(id, out var definition))
                        return Missing($"Simulation definition '{id}' was not found");
                    definition.Identifier = dto.Identifier ?? definition.Identifier;
                    definition.Description = dto.Description ?? definition.Description;
                    definition.Pages = dto.Pages?.ToList() ?? [];
                }
                return Results.NoContent();
            });
            definitions.MapDelete("/all", (ApiStore store) =>
            {
                lock (store.Sync)
                {
                    store.Definitions.Clear();
                    store.DefinitionConfigs.Clear();
                }
                return Results.NoContent();
            });
            definitions.MapDelete("/{id:guid}", (Guid id, ApiStore store) =>
            {
                lock (store.Sync)
                {
                    if (!store.Definitions.Remove(id))
                        return Missing($"Simulation definition '{id}' was not found");
                    foreach (var config in store.ConfigsFor(id))
                        store.DefinitionConfigs.Remove(config.SimulationConfigID);
                }
                return Results.NoContent();
            });

            var configs = app.MapGroup("/configs/definition");
            configs.MapGet("", (ApiStore store) =>
            {
                lock (store.Sync) return Results.Ok(store.DefinitionConfigs.Values.ToList());
            });
            configs.MapGet("/{definitionId:guid}", (Guid definitionId, ApiStore store) =>
            {
                lock (store.Sync) return Results.Ok(store.ConfigsFor(definitionId));
            });
            configs.MapGet("/{definitionId:guid}/{config}", (Guid definitionId, string config, ApiStore store) =>
            {
                lock (store.Sync)
                    return store.FindConfig(definitionId, config) is { } found
                        ? Results.Ok(found)
                        : Missing($"Configuration '{config}' of definition '{definitionId}' was not found");
            });
            configs.MapPost("/upsert", (SimulationConfigurationDto dto, ApiStore store) =>
            {
                lock (store.Sync)
                {
                    if (!store.Definitions.ContainsKey(dto.SimulationID))
                        return Missing($"Simulation definition '{dto.SimulationID}' was not found");
                    var id = dto.SimulationConfigID != Guid.Empty
                        ? dto.SimulationConfigID
                        : store.FindConfig(dto.SimulationID, dto.Identifier ?? "")?.SimulationConfigID ?? Guid.NewGuid();
                    store.DefinitionConfigs[id] = dto with { SimulationConfigID = id, Configurations = dto.Configurations ?? [] };
                    return Results.Text(id.ToString());
                }
            });
            configs.MapDelete("/all", (ApiStore store) =>
            {
                lock (store.Sync) store.DefinitionConfigs.Clear();
                return Results.NoContent();
            });
            configs.MapDelete("/all/{definitionId:guid}", (Guid definitionId, ApiStore store) =>
            {
                lock (store.Sync)
                    foreach (var config in store.ConfigsFor(definitionId))
                        store.DefinitionConfigs.Remove(config.SimulationConfigID);
                return Results.NoContent();
            });
            configs.MapDelete("/{configId:guid}", (Guid configId, ApiStore store) =>
            {
                lock (store.Sync)
                    return store.DefinitionConfigs.Remove(configId) ? Results.NoContent() : Missing($"Configuration '{configId}' was not found");
            });
            configs.MapDelete("/{definitionId:guid}/{config}", (Guid definitionId, string config, ApiStore store) =>
            {
                lock (store.Sync)
                {
                    if (store.FindConfig(definitionId, config) is not { } found)
                        return Missing($"Configuration '{config}' of definition '{definitionId}' was not found");
                    store.DefinitionConfigs.Remove(found.SimulationConfigID);
                }
                return Results.NoContent();
            });

            var models = app.MapGroup("/configs/model");
            models.MapGet("", (ApiStore store) =>
            {
                lock (store.Sync) return Results.Ok(store.ModelConfigs.Values.ToList());
            });
            models.MapGet("/{modelId:guid}", (Guid modelId, ApiStore store) =>
            {
                lock (store.Sync) return Results.Ok(store.ModelConfigs.Values.Where(x => x.ModelID == modelId).ToList());
            });
            models.MapPost("/upsert", (ModelConfigurationDto dto, ApiStore store, ModelCatalogue catalogue) =>
            {
                if (catalogue.Find(dto.ModelID) == null)
                    return Missing($"Model '{dto.ModelID}' was not found");
                var id = dto.ModelConfigID != Guid.Empty ? dto.ModelConfigID : Guid.NewGuid();
                lock (store.Sync) store.ModelConfigs[id] = dto with { ModelConfigID = id };
                return Results.Text(id.ToString());
            });
            models.MapDelete("/all/{modelId:guid}", (Guid modelId, ApiStore store) =>
            {
                lock (store.Sync)
                    foreach (var config in store.ModelConfigs.Values.Where(x => x.ModelID == modelId).ToList())
                        store.ModelConfigs.Remove(config.ModelConfigID);
                return Results.NoContent();
            });
            models.MapDelete("/{configId:guid}", (Guid configId, ApiStore store) =>
            {
                lock (store.Sync)
                    return store.ModelConfigs.Remove(configId) ? Results.NoContent() : Missing($"Model configuration '{configId}' was not found");
            });
        }

        private static IResult GetDefinition(ApiStore store, Guid id, bool withPages)
        {
            lock (store.Sync)
                return store.Definitions.TryGetValue(id, out var definition)
                    ? Results.Ok(definition.ToDto(withPages))
                    : Missing($"Simulation definition '{id}' was not found");
        }

        #endregion

        #region Resources

        private static void MapResources(WebApplication app)
        {
            var resources = app.MapGroup("/resources");
            resources.MapGet("/models", (bool? includeEditorMetaData, ModelCatalogue catalogue) => Models(catalogue.Models, includeEditorMetaData));
            resources.MapGet("/models/display", (bool? includeOnlyItemsWithData, bool? includeDisplayData, ModelCatalogue catalogue) =>
                Results.Ok(catalogue.Models.Select(x => ModelCatalogue.ToDisplay(x, includeDisplayData == true))
                    .Where(x => includeOnlyItemsWithData != true || x.ImageData != null || x.IODisplayData != null)
                    .ToList()));
            resources.MapGet("/models/configuration", (ModelCatalogue catalogue) =>
                Results.Ok(catalogue.Models.Select(ModelCatalogue.ToConfigurationProperties).ToList()));
            resources.MapGet("/models/full-configuration", (ModelCatalogue catalogue) =>
                Results.Ok(catalogue.Models.Select(ModelCatalogue.ToFullConfiguration).ToList()));
            resources.MapGet("/models/{id}", (string id, bool? includeEditorMetaData, ModelCatalogue catalogue) =>
                WithModel(catalogue, id, x => includeEditorMetaData == true ? ModelCatalogue.ToModelWithEditorDto(x) : ModelCatalogue.ToModelDto(x)));
            resources.MapGet("/models/{id}/display", (string id, bool? includeDisplayData, ModelCatalogue catalogue) =>
                WithModel(catalogue, id, x => ModelCatalogue.ToDisplay(x, includeDisplayData == true)));
            resources.MapGet("/models/{id}/configuration", (string id, ModelCatalogue catalogue) =>
                WithModel(catalogue, id, ModelCatalogue.ToConfigurationProperties));
            resources.MapGet("/models/{id}/full-configuration", (string id, ModelCatalogue catalogue) =>
                WithModel(catalogue, id, ModelCatalogue.ToFullConfiguration));
            resources.MapGet("/search/models/{pattern}", (string pattern, bool? includeEditorMetaData, ModelCatalogue catalogue) =>
                Models(catalogue.Search(pattern), includeEditorMetaData));

            // "Simulations" are the stored definitions seen as runnable simulations.
            resources.MapGet("/simulations", (ApiStore store) =>
            {
                lock (store.Sync) return Results.Ok(store.Definitions.Values.Select(ToSimulationDto).ToList());
            });
            resources.MapGet("/simulations/{id}", (string id, ApiStore store) =>
            {
                lock (store.Sync)
                    return store.FindDefinition(id) is { } definition ? Results.Ok(ToSimulationDto(definition)) : Missing($"Simulation '{id}' was not found");
            });
            resources.MapGet("/simulations/{id}/configuration", (string id, ApiStore store, ModelCatalogue catalogue) =>
            {
                lock (store.Sync)
                {
                    if (store.FindDefinition(id) is not { } definition)
                        return Missing($"Simulation '{id}' was not found");
                    return store.BuildSimulationConfiguration(definition, catalogue) is { } configuration
                        ? Results.Ok(configuration)
                        : Results.NoContent();
                }
            });
            resources.MapGet("/search/simulations/{pattern}", (string pattern, ApiStore store) =>
            {
                var text = pattern.Replace("*", "");
                lock (store.Sync)
                    return Results.Ok(store.Definitions.Values
                        .Where(x => x.Identifier.Contains(text, StringComparison.OrdinalIgnoreCase)
                                    || x.Description.Contains(text, StringComparison.OrdinalIgnoreCase))
                        .Select(ToSimulationDto).ToList());
            });
            resources.MapPost("/update", (ModelCatalogue catalogue) =>
            {
                catalogue.Reload();
                return Results.NoContent();
            });
        }

        private static IResult Models(List<ModelSpec> models, bool? includeEditorMetaData) => includeEditorMetaData == true
            ? Results.Ok(models.Select(ModelCatalogue.ToModelWithEditorDto).ToList())
            : Results.Ok(models.Select(ModelCatalogue.ToModelDto).ToList());

        private static IResult WithModel<T>(ModelCatalogue catalogue, string id, Func<ModelSpec, T> answer) =>
            catalogue.Find(id) is { } model ? Results.Ok(answer(model)) : Missing($"Model '{id}' was not found");

        private static SimulationDto ToSimulationDto(StoredDefinition definition) =>
            new(definition.Id, definition.Identifier, definition.Description, false);

        #endregion

        #region Data sources and images

        private static void MapDataSourcesAndImages(WebApplication app)
        {
            var sources = app.MapGroup("/datasources");
            sources.MapGet("", (ApiStore store) =>
            {
                lock (store.Sync) return Results.Ok(store.DataSources.Values.Select(x => x.ToDto()).ToList());
            });
            sources.MapGet("/id/{id:guid}", (Guid id, ApiStore store) => WithDataSource(store, id.ToString(), x => x.ToDto()));
            sources.MapGet("/id/{id:guid}/data", (Guid id, ApiStore store) => WithDataSource(store, id.ToString(), x => x.ToDtoWithData()));
            sources.MapGet("/{identifier}", (string identifier, ApiStore store) => WithDataSource(store, identifier, x => x.ToDto()));
            sources.MapGet("/{identifier}/data", (string identifier, ApiStore store) => WithDataSource(store, identifier, x => x.ToDtoWithData()));
            // Upsert by identifier: posting an identifier again replaces that source and keeps its id.
            sources.MapPost("", (DataReaderForCreationDto dto, ApiStore store) =>
            {
                if (string.IsNullOrWhiteSpace(dto.Identifier))
                    return Invalid("A data source needs an identifier");
                var items = StoredDataSource.ItemsFrom(dto);
                lock (store.Sync)
                {
                    var id = store.DataSources.Values.FirstOrDefault(x => x.Identifier == dto.Identifier)?.Id ?? Guid.NewGuid();
                    var source = new StoredDataSource(id, dto.Identifier, dto.DisplayName ?? dto.Identifier, dto.FromDate, dto.ToDate, items);
                    store.DataSources[id] = source;
                    return Results.Ok(source.ToDto());
                }
            });
            sources.MapDelete("/all", (ApiStore store) =>
            {
                lock (store.Sync) store.DataSources.Clear();
                return Results.NoContent();
            });
            sources.MapDelete("/{id:guid}", (Guid id, ApiStore store) =>
            {
                lock (store.Sync)
                    return store.DataSources.Remove(id) ? Results.NoContent() : Missing($"Data source '{id}' was not found");
            });

            var images = app.MapGroup("/images");
            images.MapGet("", (ApiStore store) =>
            {
                lock (store.Sync)
                    return Results.Ok(store.Images.Values.Select(x => new { x.Id, x.DisplayName, x.FileName, x.Uploaded, Size = x.Bytes.Length }).ToList());
            });
            images.MapGet("/thumbnails", (ApiStore store) =>
            {
                lock (store.Sync)
                    return Results.Ok(new ImageThumbnailsDto(store.Images.Values.Select(x => new ImageThumbnailDto(x.DisplayName, x.FileName, x.Bytes)).ToList()));
            });
            images.MapGet("/{name}", (HttpContext context, ApiStore store) =>
            {
                var name = ImageName(context);
                lock (store.Sync)
                    return store.Images.TryGetValue(name, out var image) ? Results.File(image.Bytes, image.ContentType) : Missing($"Image '{name}' was not found");
            });
            // Multipart form: DisplayName, FileName and the file as ImageFile. The thumbnail is the
            // uploaded image itself.
            images.MapPost("", async (HttpRequest request, ApiStore store) =>
            {
                if (!request.HasFormContentType)
                    return Invalid("Expected multipart/form-data with DisplayName, FileName and ImageFile");
                var form = await request.ReadFormAsync();
                var file = form.Files["ImageFile"];
                if (file == null)
                    return Invalid("The form holds no ImageFile");
                var fileName = string.IsNullOrWhiteSpace(form["FileName"]) ? file.FileName : form["FileName"].ToString();
                var displayName = string.IsNullOrWhiteSpace(form["DisplayName"]) ? fileName : form["DisplayName"].ToString();
                using var buffer = new MemoryStream();
                await file.CopyToAsync(buffer);
                if (!new FileExtensionContentTypeProvider().TryGetContentType(fileName, out var contentType))
                    contentType = "application/octet-stream";
                var image = new StoredImage(Guid.NewGuid(), displayName, fileName, contentType, buffer.ToArray(), DateTime.Now);
                lock (store.Sync) store.Images[fileName] = image;
                return Results.Ok(new ImageThumbnailDto(image.DisplayName, image.FileName, image.Bytes));
            });
            images.MapDelete("/all", (ApiStore store) =>
            {
                lock (store.Sync) store.Images.Clear();
                return Results.NoContent();
            });
            images.MapDelete("/{name}", (HttpContext context, ApiStore store) =>
            {
                var name = ImageName(context);
                lock (store.Sync)
                    return store.Images.Remove(name) ? Results.NoContent() : Missing($"Image '{name}' was not found");
            });
        }

        private static IResult WithDataSource<T>(ApiStore store, string idOrIdentifier, Func<StoredDataSource, T> answer)
        {
            lock (store.Sync)
            {
                var source = Guid.TryParse(idOrIdentifier, out var id)
                    ? store.DataSources.GetValueOrDefault(id)
                    : store.DataSources.Values.FirstOrDefault(x => x.Identifier == idOrIdentifier);
                return source != null ? Results.Ok(answer(source)) : Missing($"Data source '{idOrIdentifier}' was not found");
            }
        }

        /// <summary>
        /// The last path segment as sent, decoded the way WebUtility.UrlEncode encoded it (the
        /// routed value keeps "%2F" and "+").
        /// </summary>
        private static string ImageName(HttpContext context)
        {
            var target = context.Features.Get<IHttpRequestFeature>()?.RawTarget ?? context.Request.Path.Value ?? "";
            var path = target.Split('?')[0];
            return WebUtility.UrlDecode(path[(path.LastIndexOf('/') + 1)..]);
        }

        #endregion

        #region Control and results

        private static void MapControlAndResults(WebApplication app)
        {
            // Background runs end at the latest when the server stops.
            CancellationToken? background = app.Configuration.GetValue("ApiStandIn:RunInBackground", false)
                ? app.Lifetime.ApplicationStopping
                : null;
            var control = app.MapGroup("/control");
            control.MapPost("/start/{simulationId}", (string simulationId,
                    [FromBody(EmptyBodyBehavior = EmptyBodyBehavior.Allow)] SimulationArgumentsDto? arguments,
                    ApiStore store, ModelCatalogue catalogue) =>
                Start(simulationId, arguments, store, catalogue, null, background));
            control.MapPost("/start-multiple/{simulationId}", (string simulationId,
                    [FromBody(EmptyBodyBehavior = EmptyBodyBehavior.Allow)] SimulationArgumentsDto? arguments,
                    ApiStore store, ModelCatalogue catalogue, IConfiguration configuration) =>
                Start(simulationId, arguments, store, catalogue, configuration.GetValue("ApiStandIn:MaxRunsPerStart", 1000), background));
            // A run still going on its background task is cancelled and answered once it has
            // stopped; runs that have ended have nothing left to stop.
            control.MapPost("/stop/{runnerId:guid}", async (Guid runnerId, ApiStore store) =>
            {
                SimulationRun? running;
                lock (store.Sync)
                    running = store.Runs.FirstOrDefault(x => x.RunnerId == runnerId && x.Status == SimulationStatus.Started && x.Execution != null);
                if (running == null)
                    return WithRun(store, runnerId, x => new StopSimulationResultDto(x.RunnerId, false, $"The run has already ended ({x.Status})"));
                running.Stopping!.Cancel();
                await running.Execution!;
                lock (store.Sync)
                    return Results.Ok(new StopSimulationResultDto(running.RunnerId, running.Status == SimulationStatus.Cancelled, running.Message));
            });
            control.MapGet("/status/{runnerId:guid}", (Guid runnerId, ApiStore store) => WithRun(store, runnerId, x => x.ToStatusDto()));
            control.MapGet("/status", (ApiStore store) =>
            {
                lock (store.Sync) return Results.Ok(new AllSimulationStatusDto(store.Runs.Select(x => x.ToStatusDto()).ToList()));
            });
            control.MapGet("/finished", (ApiStore store) =>
            {
                lock (store.Sync)
                    return Results.Ok(new AllSimulationStatusDto(store.Runs
                        .Where(x => x.Status is SimulationStatus.Finished or SimulationStatus.Cancelled)
                        .Select(x => x.ToStatusDto()).ToList()));
            });

            var results = app.MapGroup("/results");
            results.MapGet("", (int? amount, ApiStore store) =>
            {
                lock (store.Sync)
                {
                    var latest = store.Runs.OrderByDescending(x => x.Finished).Select(x => x.ToFinishedDto());
                    return Results.Ok((amount is > 0 ? latest.Take(amount.Value) : latest).ToList());
                }
            });
            results.MapGet("/{simulationId:guid}/all", (Guid simulationId, ApiStore store) =>
            {
                lock (store.Sync)
                    return Results.Ok(store.Runs.Where(x => x.SimulationId == simulationId).Select(x => x.ToFinishedDto()).ToList());
            });
            results.MapGet("/{runnerId:guid}", (Guid runnerId, ApiStore store) => WithRun(store, runnerId, x => x.ToFinishedDto()));
            results.MapGet("/{runnerId:guid}/data", (Guid runnerId, ApiStore store) => WithRun(store, runnerId, x => x.Data));
            results.MapDelete("/all", (ApiStore store) =>
            {
                lock (store.Sync)
                {
                    var count = store.Runs.Count;
                    store.Runs.Clear();
                    return Results.Ok(count);
                }
            });
            results.MapDelete("/{runnerId:guid}", (Guid runnerId, ApiStore store) =>
            {
                lock (store.Sync) return Results.Ok(store.Runs.RemoveAll(x => x.RunnerId == runnerId));
            });
        }

        /// <summary>
        /// Runs the posted configuration (or, without one, the definition's default stored
        /// configuration, else the one built from its pages) over the posted time frame (else the
        /// configuration's or the definition's dates). maxRuns set means one run per combination
        /// of ranged values. With background set the runs start on background tasks and go on after
        /// the answer.
        /// </summary>
        private static IResult Start(string simulationId, SimulationArgumentsDto? arguments, ApiStore store, ModelCatalogue catalogue, int? maxRuns,
            CancellationToken? background)
        {
            StoredDefinition? definition;
            SimulationConfigurationDto? configuration;
            lock (store.Sync)
            {
                definition = store.FindDefinition(simulationId);
                if (definition == null)
                    return Missing($"Simulation '{simulationId}' was not found");
                var stored = store.ConfigsFor(definition.Id);
                configuration = arguments?.Configuration
                                ?? stored.FirstOrDefault(x => x.IsDefault) ?? stored.FirstOrDefault()
                                ?? store.BuildSimulationConfiguration(definition, catalogue);
            }
            if (configuration?.Configurations is not { Count: > 0 })
                return Invalid("The configuration holds no configured models");

            var from = arguments?.StartTime ?? configuration.StartDate ?? definition.StartDate;
            var to = arguments?.EndTime ?? configuration.EndDate ?? definition.EndDate;
            if (to <= from)
                return Invalid($"The end time {to:O} is not after the start time {from:O}");

            List<Dictionary<(int Model, string Property), double>?>? combinations = maxRuns is { } max
                ? SimulationRunner.RangeCombinations(configuration, max)?.Cast<Dictionary<(int, string), double>?>().ToList()
                : [null];
            if (combinations == null)
                return Invalid($"The ranged values give more than {maxRuns} runs");

            var groupId = Guid.NewGuid();
            List<SimulationRun> runs;
            if (background is { } stopping)
            {
                // Added under the lock before a run can write its progress under it.
                lock (store.Sync)
                {
                    runs = combinations.Select(x => SimulationRunner.RunInBackground(catalogue, definition.Id, groupId, from, to, configuration, x,
                        store.Sync, stopping)).ToList();
                    store.Runs.AddRange(runs);
                }
            }
            else
            {
                runs = combinations.Select(x => SimulationRunner.Run(catalogue, definition.Id, groupId, from, to, configuration, x)).ToList();
                lock (store.Sync) store.Runs.AddRange(runs);
            }

            List<StartSimulationResultDto> started;
            lock (store.Sync) started = runs.Select(x => new StartSimulationResultDto(x.RunnerId, x.Message)).ToList();
            return maxRuns == null ? Results.Ok(started[0]) : Results.Ok(started);
        }

        private static IResult WithRun<T>(ApiStore store, Guid runnerId, Func<SimulationRun, T> answer)
        {
            lock (store.Sync)
                return store.Runs.FirstOrDefault(x => x.RunnerId == runnerId) is { } run
                    ? Results.Ok(answer(run))
                    : Missing($"Run '{runnerId}' was not found");
        }

        #endregion

        #region Backup, feedback and page history

        private static void MapMisc(WebApplication app)
        {
            app.MapPost("/backup/create", (CreateBackupDto dto, ApiStore store, IOptions<HttpJsonOptions> json) =>
            {
                var name = string.IsNullOrWhiteSpace(dto.Name) ? $"backup-{DateTime.Now:yyyyMMdd-HHmmss}" : dto.Name;
                lock (store.Sync)
                {
                    var backup = new StoredBackup(name, dto.BackupType, DateTime.Now, store.Snapshot(dto.BackupType, json.Value.SerializerOptions));
                    store.Backups.Add(backup);
                    return Results.Text($"Created {backup.BackupType} backup '{backup.Name}' ({backup.Content.Length} bytes)");
                }
            });

            app.MapPost("/feedback/receive", (FeedbackDto dto, ApiStore store) =>
            {
                lock (store.Sync) store.Feedback.Add(new StoredFeedback(DateTime.Now, dto.FeedbackHeader, dto.FeedbackContent));
                return Results.NoContent();
            });

            var history = app.MapGroup("/pages/history");
            history.MapPut("/add", (AddHistoryElementsForEditorPageDto dto, ApiStore store) =>
            {
                lock (store.Sync)
                {
                    if (!store.PageHistory.TryGetValue(dto.EditorPageId, out var page))
                        store.PageHistory[dto.EditorPageId] = page = new StoredPageHistory(dto.EditorPageId);
                    page.Items.AddRange((dto.HistoryElements ?? []).Select(x =>
                        new EditorPageHistoryItemDto(Guid.NewGuid(), x.Action, x.Timestamp, x.ActivityData)));
                }
                return Results.NoContent();
            });
            history.MapGet("/{pageId:guid}/full", (Guid pageId, ApiStore store) =>
            {
                lock (store.Sync)
                    return store.PageHistory.TryGetValue(pageId, out var page) ? Results.Ok(page.ToDto()) : Results.NoContent();
            });
            history.MapGet("/{pageId:guid}/{pageNumber:int}", async (Guid pageId, int pageNumber, int? pageSize, ApiStore store) =>
            {
                List<EditorPageHistoryItemDto> items;
                lock (store.Sync)
                    items = store.PageHistory.TryGetValue(pageId, out var page) ? page.Items.ToList() : [];
                if (items.Count == 0)
                    return Results.NoContent();
                var result = await new PaginatedResult<EditorPageHistoryItemDto>(pageNumber, pageSize ?? 20).Paginate(items);
                return Results.Ok(result);
            });
        }

        #endregion
    }
}
