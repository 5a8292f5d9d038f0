/*
 * Checks Paginate on an in-memory query of 0..44 with pages of 20, where the page index counts
 * from zero.
 */
using TorleLor.Shared.Web.Extensions;

namespace TorleLor.Tests.Auth;

public class PaginationTests
{
    [Fact]
    public async Task Paginate_ReturnsTheRequestedPageOfAQuery()
    {
        var page = await Enumerable.Range(0, 45).AsQueryable().Paginate(1, 20);

        Assert.Equal(1, page.CurrentPage);
        Assert.Equal(Enumerable.Range(20, 20), page.Values);
    }

    [Fact]
    public async Task Paginate_ReturnsTheFinalPartialPageAndCountsIt()
    {
        var page = await Enumerable.Range(0, 45).AsQueryable().Paginate(2, 20);

        // 45 items at 20 per page give pages 0 and 1 full and page 2 holding 40..44, so MaxPages
        // is 3.
        Assert.Equal((2, 3), (page.CurrentPage, page.MaxPages));
        Assert.Equal(Enumerable.Range(40, 5), page.Values);
    }
}
