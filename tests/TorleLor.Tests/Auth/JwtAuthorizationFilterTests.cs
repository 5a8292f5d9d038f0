/*
 * Checks the JWT authorization filters against tokens from AuthTestHost. The global filter must
 * accept a valid token and reject a missing or malformed one, and the role attributes must build
 * filters that let through only the roles they name.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using Shared.Jwt.Authorization;
using static TorleLor.Tests.Auth.AuthTestHost;

namespace TorleLor.Tests.Auth;

public class JwtAuthorizationFilterTests
{
    // The global filter that AddBearerAuthentication registers.
    [Fact]
    public async Task GlobalFilter_LetsAValidTokenThroughAndRecordsTheUser()
    {
        using var scope = CreateScope();
        var filter = scope.ServiceProvider.GetRequiredService<IAsyncAuthorizationFilter>();
        // The token gets the default role USER, which the global filter accepts because it needs
        // only a valid token.
        var context = FilterContext(scope.ServiceProvider, "Bearer " + IssueToken(scope.ServiceProvider));

        await filter.OnAuthorizationAsync(context);

        Assert.Null(context.Result);
        // The filter stores the NameIdentifier claim of the accepted token in the request's Items.
        Assert.Equal("user-1", context.HttpContext.Items["Username"]);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("Bearer not-a-token")]
    public async Task GlobalFilter_RefusesMissingOrInvalidToken(string? header)
    {
        using var scope = CreateScope();
        var filter = scope.ServiceProvider.GetRequiredService<IAsyncAuthorizationFilter>();
        var context = FilterContext(scope.ServiceProvider, header);

        await filter.OnAuthorizationAsync(context);

        // A refused request is signalled by setting context.Result; leaving it null means the
        // filter let the request through.
        Assert.IsType<UnauthorizedResult>(context.Result);
    }

    // Filters built by the attributes, as MVC builds them; role matching ignores case.
    [Theory]
    [InlineData(null, "admin", true)]
    [InlineData(null, "USER", false)]
    [InlineData("EDITOR, ,ADMIN", "admin", true)]
    public async Task RoleAttributes_RequireOneOfTheirRoles(string? roles, string tokenRole, bool allowed)
    {
        using var scope = CreateScope();
        // A null roles value selects the admin-only attribute; otherwise the list "EDITOR, ,ADMIN"
        // checks that blanks and spaces around entries are tolerated.
        var attribute = roles == null ? new JwtAuthorizeAdminAttribute() : new JwtAuthorizeAttribute(roles);
        // CreateInstance resolves the filter from the scope the way MVC does, rather than calling
        // its constructor directly.
        var filter = (IAsyncAuthorizationFilter)attribute.CreateInstance(scope.ServiceProvider);
        var context = FilterContext(scope.ServiceProvider, "Bearer " + IssueToken(scope.ServiceProvider, tokenRole));

        await filter.OnAuthorizationAsync(context);

        Assert.Equal(allowed, context.Result == null);
        if (!allowed) Assert.IsType<UnauthorizedResult>(context.Result);
    }
}
