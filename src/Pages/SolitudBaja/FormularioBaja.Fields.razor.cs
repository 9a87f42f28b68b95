/*
 * Holds the state of the termination form: an injected notification service, the selected
 * position, five step-completion flags, and, for each of five catalogs, a list of options paired
 * with the item currently chosen from it.
 */
using System.Collections.Generic;
using ControlRH.Shared.Dto;
using Microsoft.AspNetCore.Components;
using Radzen;

namespace ControlRH.Client.Pages.SolitudBaja
{
    public partial class FormularioBaja
    {
        [Inject]
        private NotificationService NotificationService { get; set; } // Notificacion servicio

        //SeleccionarPuesto
        PuestoActivacionBajaDto puestoActivacionBajaDto = new();
        /// <summary>
        /// Five flags, one per step, indexed 0 to 4 and all false until something sets them.
        /// </summary>
        private bool[] stepComplete = new bool[5];

        //Satatus Solitud
        List<CatTipoBajaDto> catTipoBajaDtoLista = new();
        /// <summary>
        /// Each chosen item starts as an empty instance rather than null, so its members can be
        /// read before the user picks anything.
        /// </summary>
        public CatTipoBajaDto catTipoBajaDto = new CatTipoBajaDto();

        //Status de Motivo
        List<CatMotivoBajaDto> catMotivoBajaDtoLista = new();
        public CatMotivoBajaDto catMotivoBajaDto = new CatMotivoBajaDto();

        //STATUS DETALLE BAJA
        //TIPO DE TERMINACION
        List<CatTipoTerminacionDto> catTipoTerminacionDtoLista = new();
        public CatTipoTerminacionDto catTipoTerminacionDto = new CatTipoTerminacionDto();

        //STATUS MOTIVO TERMINACION
        List<CatTerminacionMotivoDto> catTerminacionMotivoDtoLista = new();
        public CatTerminacionMotivoDto catTerminacionMotivoDto = new CatTerminacionMotivoDto();

        //STATUS SUB MOTIVO
        List<CatTerminacionSubMotivoDto> catTerminacionSubMotivoDtoLista = new();
        public CatTerminacionSubMotivoDto catTerminacionSubMotivoDto = new CatTerminacionSubMotivoDto();
    }
}
