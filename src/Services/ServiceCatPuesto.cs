using ControlRH.Shared.Dto;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;

namespace ControlRH.Client.Services
{
    /// <summary>
    /// Each method sets the bearer token on the shared HttpClient's default headers before the
    /// request, so the token from the latest call applies to every later request made through this
    /// client.
    /// </summary>
    public class ServiceCatPuesto : IServiceCatPuesto
    {

        private readonly HttpClient _HttpClient;
        public ServiceCatPuesto(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        /// <summary>
        /// Obtener todos los puestos de una cuenta
        /// </summary>
        /// <param name="Token">Uso de token</param>
        /// <param name="selectedCuenta">Cuenta seleccionada en la TABLA</param>
        /// <returns>Response con data o no</returns>
        public async Task<HttpResponseMessage> getAllPuestosService(string Token, CuentaProductoDto selectedCuenta)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            // selectedCuenta must not be null; its IdCatCuentaProducto becomes a path segment of
            // the URL.
            return await _HttpClient.GetAsync($"api/CatPuesto/obtenerPuestosbyCuentaProducto/{selectedCuenta.IdCatCuentaProducto.ToString()}");
        }

        /// <summary>
        /// Obtener los puestos SOLICITADOS 
        /// </summary>
        /// <param name="Token">Uso Token</param>
        /// <param name="selectedCuenta">Cuenta selceccionada en la tabla</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> getPuestosSolicitadosService(string Token, CuentaProductoDto selectedCuenta)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync($"api/CatPuesto/obtenerSolicitadosbyCuentaProducto/{selectedCuenta.IdCatCuentaProducto.ToString()}");
        }

        /// <summary>
        /// The same POST endpoint serves both create and update, so the server decides which one
        /// happens based on the posted data.
        /// </summary>
        public async Task<HttpResponseMessage> createOrUpdatePuestoService(string Token, CatPuestoDto puesto)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync<CatPuestoDto>($"api/CatPuesto/crearPuestoCategoria", puesto);
        }

        /// <summary>
        /// The proposed category is escaped as one path segment, so characters such as '/' or '?'
        /// stay part of the category.
        /// </summary>
        public async Task<HttpResponseMessage> validateCategoriaService(string Token, string _categoriapropuesta)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync($"api/CatPuesto/validateCategoria/{Uri.EscapeDataString(_categoriapropuesta)}");
        }

        /// <summary>
        /// The delete is sent as a POST with the whole DTO as the body, not as an HTTP DELETE.
        /// </summary>
        public async Task<HttpResponseMessage> deletePuestoService(string Token, CatPuestoDto puesto)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.PostAsJsonAsync<CatPuestoDto>($"api/CatPuesto/deletePuestoCategoria", puesto);
        }

        public async Task<HttpResponseMessage> getPuestosService(string Token, CuentaProductoDto selectedCuenta)
        {
            _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return await _HttpClient.GetAsync($"api/CatPuesto/getPuestos/{selectedCuenta.IdCatCuentaProducto.ToString()}");
        }
    }
}
