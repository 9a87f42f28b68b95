/*
 * A division. The posted IdDivision filters the business-unit list endpoint.
 */
namespace ControlRH.Shared.Dto;

public class DivisionDto
{
    public int IdDivision { get; set; }
    public string Nombre { get; set; }
}
