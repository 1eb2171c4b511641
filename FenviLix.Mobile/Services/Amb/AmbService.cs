using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Data;
using FenviLix.Mobile.Models.NavigationHelpers;
using System.Threading.Tasks;

namespace FenviLix.Mobile.Services.Amb
{
    public class AmbService : IAmbService
    {
        private readonly IDataBaseOperations _databaseService;

        public AmbService(IDataBaseOperations databaseService)
        {
            _databaseService = databaseService;
        }

        /// <summary>
        /// The id is a procedure id; an unknown one (0 included) throws ItemNotFoundException,
        /// the only exception the callers catch.
        /// </summary>
        public async Task<AmbNavigation> GetAmbNavigationById(int ambId)
        {
            var amb = await _databaseService.GetAmbByProcedureId(ambId);
            if (amb == null)
            {
                throw new ItemNotFoundException($"Procedimiento {ambId} no encontrado");
            }
            return new AmbNavigation { Amb = amb, IndexStep = 0 };
        }
    }
}
