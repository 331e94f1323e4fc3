/*
 * Anonymous liveness check that answers with the API version resolved for the request, wrapped in
 * an Alive model.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using BomReceiveService.Helpers;
using BomReceiveService.V1.Models;

namespace BomReceiveService.V1.Controllers
{
    /// <summary>
    /// alive
    /// </summary>  
    [ApiController]
    [AllowAnonymous]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    public class AliveController: ControllerBase
    {
        private readonly ILogger<AliveController> _logger;

        public AliveController(ILogger<AliveController> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// サービス起動ステータスの取得
        /// </summary>
        /// <returns>Aliveモデル</returns>
        /// <response code="200">サービス起動中</response>
        /// <response code="400">要求のApiVersionがnull</response>
        [HttpGet]
        [AllowAnonymous]
        [Produces("application/json")]
        [ProducesResponseType(typeof(Alive), 200)]
        public async Task<IActionResult> Get(ApiVersion apiVersion)
        {
            // The API versioning library binds apiVersion from the request. If no version was
            // resolved, the action answers 400 and logs a warning.
            if (apiVersion == null)
            {
                _logger.LogWarning("Null is apiVersion");
                return BadRequest();
            }

            // Ok is run through Task.Run to match the async signature. The version goes into the
            // model as a string through interpolation.
            return await Task.Run(() => Ok(new Alive { ApiVersion = $"{apiVersion}" })).ConfigureAwait(false);
        }
    }
}
