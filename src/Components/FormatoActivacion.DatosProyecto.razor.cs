/*
 * Validates the project-data step of the activation form, then advances a stepper. Each required
 * selection is checked in turn, and the first missing one raises a CustomException. Once all
 * checks pass, the chosen IDs, names, dates and notes are copied onto _ActivacionInForm, and the
 * position details are reset before checkTotalPosititions runs. The completion flag for index 2
 * and StepsV1.SelectedIndex change together: success marks the flag and moves to index 2, and any
 * CustomException sends the user back to index 1 with an error notification.
 */
using ControlRH.Client.Services;
using ControlRH.Shared.LoginDtos;
using ControlRH.Shared.Dto;
using ControlRH.Shared.Tools;
using Microsoft.AspNetCore.Components;
using Radzen;
using Radzen.Blazor;
using System.Globalization;

namespace ControlRH.Client.Components;

public partial class FormatoActivacion : ComponentBase
{
    /// <summary>
    /// One flag per step, four in all; this method writes only index 2.
    /// </summary>
    private bool[] stepComplete = new bool[4];  // step validation
    private int? posicionesEspecificadas = 0;
    List<ActivacionDetalleDto> dataDetalle2add = new List<ActivacionDetalleDto>();
    CultureInfo mxCulture = new CultureInfo("es-MX");

    /// <summary>
    /// Runs from the UI as fire-and-forget, so any CustomException is handled here rather than by a
    /// caller.
    /// </summary>
    public async void nextStepFormActivacion()
    {
        // Cleared first so that a failed validation leaves index 2 marked incomplete, even if an
        // earlier attempt had succeeded.
        stepComplete[2] = false;

        try
        {
            // PO Mínimo is required only when isRange is false.
            if (!isRange && poAutorizadoMin == null)
                throw new CustomException("Ingrese PO Mínimo.", "Campo PO Mínimo");

            if (selectedEmpresa == null)
                throw new CustomException("Seleccione una Empresa.", "Campo Empresa.");

            if (selectedCuentaGeneral == null)
                throw new CustomException("Seleccione una Cuenta General.", "Campo Cuenta General.");

            if (selectedCuenta == null)
                throw new CustomException("Ingrese una Cuenta-Proyecto.", "Campo Cuenta-Proyecto.");

            // The check is on the user's Nombre, but the value stored further down is IdUsuario.
            if (Usr.usuario.Nombre == null)
                throw new CustomException("Error de responsable.", "Campo Responsable.");

            if (selectedTipoContrato == null)
                throw new CustomException("Seleccione un Tipo de Contrato.", "Campo Tipo de Contrato");

            if (selectedTipoPosicion == null)
                throw new CustomException("Seleccione un Tipo de Posición.", "Campo Tipo de Posición.");

            if (selectedTipoNomina == null)
                throw new CustomException("Seleccione un Tipo Nomina.", "Campo Tipo Nomina.");

            if (selectedTipoFacturacion == null)
                throw new CustomException("Seleccione un Tipo Facturación.", "Campo Tipo Facturación.");

            if (selectedPeriodoFacturacion == null)
                throw new CustomException("Seleccione un Periodo de Facturación.", "Campo Periodo de Facturación.");

            if (fechaInicioProyecto == null)
                throw new CustomException("Seleccione una Fecha de Inicio Proyecto.", "Campo Fecha Inicio Proyecto.");

            if (fechaFinalProyecto == null)
                throw new CustomException("Seleccione una Fecha de Final Proyecto.", "Campo Fecha Final Proyecto.");

            if (!isRange)
                _ActivacionInForm.PoautorizadoMin = poAutorizadoMin.Value;

            _ActivacionInForm.IdEmpresaPag = selectedEmpresa.IdEmpresaPago;
            _ActivacionInForm.EmpresaNombre = selectedEmpresa.Nombre;

            _ActivacionInForm.IdCatCuentaGeneral = selectedCuentaGeneral.IdCatCuentaGeneral;
            _ActivacionInForm.CuentaGeneralNombre = selectedCuentaGeneral.NombreCuenta;

            _ActivacionInForm.IdCatCuentaProducto = selectedCuenta.IdCatCuentaProducto;
            _ActivacionInForm.CuentaProductoNombre = selectedCuenta.Cuenta;

            _ActivacionInForm.RowCreatedByIdUsuario = Usr.usuario.IdUsuario;

            _ActivacionInForm.IdCatTipoContrato = selectedTipoContrato.IdCatTipoContrato;
            _ActivacionInForm.IdCatTipoPosicion = selectedTipoPosicion.IdCatTipoPosicion;
            _ActivacionInForm.IdCatTipoNomina = selectedTipoNomina.IdCatTipoNomina;
            _ActivacionInForm.IdCatTipoFacturacion = selectedTipoFacturacion.IdCatTipoFacturacion;
            _ActivacionInForm.IdCatPeriodoFacturacion = selectedPeriodoFacturacion.IdCatPeriodoFacturacion;

            // FechaSLA and FechaInicio both receive the project start date.
            _ActivacionInForm.FechaSLA = fechaInicioProyecto.Value;
            _ActivacionInForm.FechaInicio = fechaInicioProyecto.Value;

            _ActivacionInForm.FechaFin = fechaFinalProyecto.Value;

            _ActivacionInForm.Observaciones = inputObservaciones;

            // Replaced with a new empty list on every call, so repeated passes through this step
            // start from zero rows.
            _ActivacionInForm.detallePosiciones = new List<ActivacionDetalleDto>();

            // Called after every field is copied and before the step is flagged; a CustomException
            // from it leaves the flag false and returns the user to index 1.
            checkTotalPosititions();

            stepComplete[2] = true;

            StepsV1.SelectedIndex = 2;
        }
        catch (CustomException ex)
        {
            // Index 1 is the step whose fields were just validated, so the user stays on it to
            // correct the input named in the summary.
            StepsV1.SelectedIndex = 1;
            NotificationService.Notify(new NotificationMessage
            {
                Severity = NotificationSeverity.Error,
                Summary = $"Error: {ex.CustomSource}",
                Detail = ex.Message
            });
        }
    }
}
