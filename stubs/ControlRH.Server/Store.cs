// Stand-in for the missing API server: its in-memory store, seeded from seed.json.
using System.Text.Json;

namespace ControlRH.Server;

/// <summary>
/// Everything the stand-in server knows. Each area adds its collections in a partial file.
/// Handlers lock the store while they read or change it.
/// </summary>
public partial class Store
{
    public List<Usuario> Usuarios { get; set; } = new();
    public List<CatRol> Roles { get; set; } = new();
    public List<RolEmpleado> RolesEmpleado { get; set; } = new();
    public List<MenuItem> Menus { get; set; } = new();

    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    public static Store Load(string path) => JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Json);

    /// <summary>The role assigned to an employee, 0 when none.</summary>
    public int RolDe(int noEmpleado) => RolesEmpleado.FirstOrDefault(r => r.NoEmpleado == noEmpleado)?.IdCatRoles ?? 0;
}

public class Usuario
{
    public int IdUsuario { get; set; }
    public int NoEmpleado { get; set; }
    public string Alias { get; set; }
    public string Password { get; set; }
    public string Nombre { get; set; }
}

public class CatRol
{
    public int IdCatRoles { get; set; }
    public string Nombre { get; set; }
}

public class RolEmpleado
{
    public int IdRolEmpleado { get; set; }
    public int NoEmpleado { get; set; }
    public int IdCatRoles { get; set; }
}

/// <summary>A side-menu entry and the roles whose page check lets them in.</summary>
public class MenuItem
{
    public string Link { get; set; }
    public string Icono { get; set; }
    public string URLMenu { get; set; }
    public List<int> Roles { get; set; } = new();
}
