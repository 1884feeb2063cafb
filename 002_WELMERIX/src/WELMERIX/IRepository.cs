/*
 * Generic async read contract: list every item, or fetch one by integer id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELMERIX
{
    public interface IRepository<T>
    {
        Task<List<T>> get();
        Task<T> get(int id);
    }
}
