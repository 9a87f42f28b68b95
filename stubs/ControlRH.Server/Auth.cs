// Stand-in for the missing API server: sign-in tokens and the bearer check of the endpoints.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;

namespace ControlRH.Server;

public static class Auth
{
    static readonly SymmetricSecurityKey Key = new(Encoding.UTF8.GetBytes("stand-in signing key of the ControlRH test server"));
    public static readonly TimeSpan Vigencia = TimeSpan.FromHours(8);

    public static string Emitir(Usuario usuario, int idRol, DateTime? expira = null)
    {
        var token = new JwtSecurityToken(
            claims: new[]
            {
                new Claim(JwtRegisteredClaimNames.UniqueName, usuario.NoEmpleado.ToString()),
                new Claim("alias", usuario.Alias),
                new Claim("role", idRol.ToString())
            },
            notBefore: DateTime.UtcNow.AddMinutes(-1),
            expires: expira ?? DateTime.UtcNow.Add(Vigencia),
            signingCredentials: new SigningCredentials(Key, SecurityAlgorithms.HmacSha256));
        return new JwtSecurityTokenHandler().WriteToken(token);
    }

    /// <summary>The signed-in employee number, or null when the bearer token is missing, bad or expired.</summary>
    public static int? Empleado(HttpContext ctx)
    {
        var header = ctx.Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ")) return null;
        try
        {
            var principal = new JwtSecurityTokenHandler().ValidateToken(header[7..], new TokenValidationParameters
            {
                ValidateIssuer = false,
                ValidateAudience = false,
                IssuerSigningKey = Key,
                ClockSkew = TimeSpan.Zero
            }, out _);
            return int.Parse(principal.FindFirst(ClaimTypes.Name)?.Value ?? principal.FindFirst(JwtRegisteredClaimNames.UniqueName).Value);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>Answers 401 unless the request carries a valid bearer token.</summary>
    public static TBuilder RequireToken<TBuilder>(this TBuilder builder) where TBuilder : IEndpointConventionBuilder =>
        builder.AddEndpointFilter(async (ctx, next) =>
            Empleado(ctx.HttpContext) is null ? Results.Unauthorized() : await next(ctx));
}
