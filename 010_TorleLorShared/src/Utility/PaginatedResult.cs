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

    public PaginatedResult(int pageNumber, int pageSize = 20)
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
            
        // Integer division, so 45 items at size 20 gives 2.
        this.MaxPages = totalAmount / this.PageSize;

        // With fewer items than one page, the page shrinks to the item count, which can be 0.
        if (this.PageSize > totalAmount)
        {
            this.PageSize = totalAmount;
            this.CurrentPage = 0;
        }

        int skip = this.CurrentPage * this.PageSize;

        // A page past the end is moved back to end at the last item. With 45 items, size 20 and
        // page 2, skip goes from 40 to 25 and the page becomes 1.
        if (skip + this.PageSize > totalAmount)
        {
            skip = totalAmount - this.PageSize;
            this.CurrentPage = totalAmount / this.PageSize - 1;
        }

        List<T> pagedItems = collection.Skip(skip).Take(this.PageSize).ToList();
            
        // Items are appended, so calling this twice on one instance accumulates values.
        this.Values.AddRange(pagedItems);

        await Task.CompletedTask;
            
        return this; 
    }
}
