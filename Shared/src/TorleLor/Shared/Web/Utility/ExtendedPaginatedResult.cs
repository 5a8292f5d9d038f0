/*
 * Pages a query in two database round trips, a count and then a skip/take, filling this instance's
 * Values and page fields. Because Paginate is declared new, this version runs only when called
 * through an ExtendedPaginatedResult reference.
 */
using Microsoft.EntityFrameworkCore;
using TorleLor.Shared.Utility;

namespace TorleLor.Shared.Web.Utility
{
    public class ExtendedPaginatedResult<T> : PaginatedResult<T>
    {
        public ExtendedPaginatedResult(int pageNumber, int pageSize = _DefaultPageSize) : base(pageNumber, pageSize)
        {
        }

        public new async Task<PaginatedResult<T>> Paginate(System.Linq.IQueryable<T> queryable)
        {
            var totalAmount = await queryable.CountAsync();

            // Example: 45 rows at page size 10 gives MaxPages = ceil(4.5) = 5; zero rows gives 0.
            this.MaxPages = (int)Math.Ceiling(((double)totalAmount / this.PageSize));

            //return most recent
            if (this.PageSize > totalAmount)
            {
                // With fewer rows than a page, say 3 rows at size 10, the page size shrinks to 3
                // and the first page is returned.
                this.PageSize = totalAmount;
                this.CurrentPage = 0;
            }

            //return most recent when results is exceeded
            var skip = GetSkipMovedToLastPage(totalAmount);

            var pagedItems = await queryable.Skip(skip).Take(this.PageSize).ToListAsync();

            this.Values.AddRange(pagedItems);

            return this;
        }
    }
}
