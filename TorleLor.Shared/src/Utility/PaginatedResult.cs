using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TorleLor.Shared.Utility;

public class PaginatedResult<T>
{
    public int CurrentPage { get; set; }
    public int MaxPages    { get; set; }
    public int PageSize    { get; set; }

    public List<T> Values { get; set; } = [];

    protected const int _DefaultPageSize = 20;
    protected const int _MaxPageSize     = 50;

    public PaginatedResult()
    {
    }

    public PaginatedResult(int pageNumber, int pageSize = _DefaultPageSize)
    {
        this.PageSize = pageSize;
        this.CurrentPage = pageNumber;

        // A size outside 1 to 50 falls back to 20.
        if(this.PageSize <= 0 || this.PageSize > _MaxPageSize)
        {
            this.PageSize = _DefaultPageSize;
        }

        if (pageNumber < 0)
        {
            this.CurrentPage = 0;
        }
    }

    public async Task<PaginatedResult<T>> Paginate(IEnumerable<T> collection)
    {
        int totalAmount = collection.Count();
            
        // Rounded up, so 45 items at size 20 gives 3.
        this.MaxPages = (totalAmount + this.PageSize - 1) / this.PageSize;

        // With fewer items than one page, the page shrinks to the item count, which can be 0.
        if (this.PageSize > totalAmount)
        {
            this.PageSize = totalAmount;
            this.CurrentPage = 0;
        }

        int skip = GetSkipMovedToLastPage(totalAmount);

        List<T> pagedItems = collection.Skip(skip).Take(this.PageSize).ToList();
            
        // Items are appended, so calling this twice on one instance accumulates values.
        this.Values.AddRange(pagedItems);

        await Task.CompletedTask;
            
        return this; 
    }

    /// <summary>
    /// Rows to skip for CurrentPage. A page past the end is moved back to the last page: with 45
    /// items and size 20, page 2 keeps skip 40 and holds the last 5 items, and page 5 becomes page
    /// 2 with skip 40.
    /// </summary>
    protected int GetSkipMovedToLastPage(int totalAmount)
    {
        int skip = this.CurrentPage * this.PageSize;
        if (skip >= totalAmount && totalAmount > 0)
        {
            this.CurrentPage = (totalAmount - 1) / this.PageSize;
            skip = this.CurrentPage * this.PageSize;
        }
        return skip;
    }
}
