using DynamicData.Operators;
using ReactiveUI;

namespace IAStorUI.Model
{
    /// <summary>
    /// The page of a paged list that is shown, and the paging of the list.
    /// </summary>
    public class PageParameterData : ReactiveObject
    {
        private int currentPage;
        private int pageCount;
        private int pageSize;
        private int totalCount;

        /// <summary>
        /// PageCount and TotalCount stay 0 until Update is first called.
        /// </summary>
        public PageParameterData(int currentPage, int pageSize)
        {
            this.currentPage = currentPage;
            this.pageSize = pageSize;
        }

        public int CurrentPage
        {
            get => currentPage;
            set => this.RaiseAndSetIfChanged(ref currentPage, value);
        }

        public int PageCount
        {
            get => pageCount;
            private set => this.RaiseAndSetIfChanged(ref pageCount, value);
        }

        public int PageSize
        {
            get => pageSize;
            set => this.RaiseAndSetIfChanged(ref pageSize, value);
        }

        public int TotalCount
        {
            get => totalCount;
            private set => this.RaiseAndSetIfChanged(ref totalCount, value);
        }

        /// <summary>
        /// Takes the paging of the list's latest page.
        /// </summary>
        /// <param name="response">The response of the paged list.</param>
        public void Update(IPageResponse response)
        {
            // Each property notifies only when its value changes, so a response with the same
            // paging raises no change events.
            CurrentPage = response.Page;
            PageSize = response.PageSize;
            PageCount = response.Pages;
            TotalCount = response.TotalSize;
        }
    }
}
