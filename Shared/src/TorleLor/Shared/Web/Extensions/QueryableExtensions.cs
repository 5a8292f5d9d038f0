/*
 * Pages a query by wrapping it in a PaginatedResult and running its Paginate, so the base
 * implementation is used, not the ExtendedPaginatedResult variant.
 */
using Microsoft.EntityFrameworkCore;
using TorleLor.Shared.Utility;

namespace TorleLor.Shared.Web.Extensions
{
    public static class QueryableExtensions
    {
        public static async Task<PaginatedResult<T>> Paginate<T>(this IQueryable<T> source, int pageNumber, int pageSize)
        {
            var pageReq = new PaginatedResult<T>(pageNumber, pageSize);
            return await pageReq.Paginate(source);
        }
    }
}
