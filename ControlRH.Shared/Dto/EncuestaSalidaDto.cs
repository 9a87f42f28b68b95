/*
 * Carries one exit-survey submission tied to its link and termination form. Property names follow
 * the survey's question numbering: choices and free texts are strings, and yes/no or check-box
 * items are bools.
 */
namespace ControlRH.Shared.Dto;

/// <summary>
/// The exit-survey answers. The survey's checks compare the choices with "Seleccionar" and the
/// texts with "", so a new survey starts with those values.
/// </summary>
public class EncuestaSalidaDto
{
    /// <summary>
    /// Ties the answers to the link the employee used; LinkEncuestaSalidumDto carries the same id.
    /// </summary>
    public int IdLink { get; set; }
    /// <summary>
    /// The termination form whose employee answers this survey.
    /// </summary>
    public int IdFormatoBaja { get; set; }
    public string P1_1 { get; set; } = "Seleccionar";
    public string P1_1_1 { get; set; } = "Seleccionar";
    public string P1_1_2 { get; set; } = "";
    public string P1_2_2 { get; set; } = "";
    public string P1_2_3 { get; set; } = "";
    public string P1_2_4 { get; set; } = "";
    public string P3_10 { get; set; } = "";
    public string P4_3 { get; set; } = "";
    public string P5_1_1 { get; set; } = "";
    public string P6_2_12 { get; set; } = "";
    public string P6_3_1 { get; set; } = "";
    /// <summary>
    /// Contact details start as empty strings rather than null, like the other text answers.
    /// </summary>
    public string Telefono { get; set; } = "";
    public string email { get; set; } = "";
    /// <summary>
    /// Yes/no and check-box answers default to false, so an untouched item reads as no rather than
    /// as unanswered.
    /// </summary>
    public bool P1_2_1 { get; set; }
    public bool P2_1 { get; set; }
    public bool P2_2 { get; set; }
    public bool P2_3 { get; set; }
    public bool P2_4 { get; set; }
    public bool P3_1 { get; set; }
    public bool P3_2 { get; set; }
    public bool P3_3 { get; set; }
    public bool P3_4 { get; set; }
    public bool P3_5 { get; set; }
    public bool P3_6 { get; set; }
    public bool P3_7 { get; set; }
    public bool P3_8 { get; set; }
    public bool P3_9 { get; set; }
    public bool P4_1 { get; set; }
    public bool P4_2 { get; set; }
    public bool P4_4 { get; set; }
    public bool P5_1 { get; set; }
    public bool P5_2 { get; set; }
    public bool P5_3 { get; set; }
    public bool P5_4 { get; set; }
    public bool P6_1 { get; set; }
    public bool P6_2_1 { get; set; }
    public bool P6_2_2 { get; set; }
    public bool P6_2_3 { get; set; }
    public bool P6_2_4 { get; set; }
    public bool P6_2_5 { get; set; }
    public bool P6_2_6 { get; set; }
    public bool P6_2_7 { get; set; }
    public bool P6_2_8 { get; set; }
    public bool P6_2_9 { get; set; }
    public bool P6_2_10 { get; set; }
    public bool P6_2_11 { get; set; }
    public bool P6_3 { get; set; }
    public bool P6_4 { get; set; }
}
