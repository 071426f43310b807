/*
 * Response body that carries a single Inventory value in its one settable property.
 */
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class GetAllPossibleInventoryResponse
    {
        public Inventory Inventory { get; set; }
    }
}
