/*
 * Pages through a list of items without owning them. Configure fixes the page size, item count,
 * arrow buttons and a clamped starting page. NextPage moves one page or just refreshes, sets which
 * arrows are visible, and then raises OnElementReadyToShow once for each index slot on the current
 * page. Listeners map each index to their own item.
 */
using System;
using UnityEngine;

public class Pagination : MonoBehaviour
{
    private int numberOfItemsPerPage;
    private int numberOfItems;
    private int currentPageNumber;
    private int totalPages;
    private GameObject leftButton;
    private GameObject rightButton;

    /// <summary>
    /// Receives absolute item indices, not positions within the page.
    /// </summary>
    public event Action<int> OnElementReadyToShow;

    private void ShowElement(int i)
    {
        if (this.OnElementReadyToShow != null)
        {
            this.OnElementReadyToShow(i);
        }
    }

    public int GetCurrentPage()
    {
        return this.currentPageNumber;
    }

    public void Configure(int numberOfItemsPerPage, int numberOfItems, GameObject leftButton, GameObject rightButton, int page)
    {
        this.numberOfItemsPerPage = numberOfItemsPerPage;
        this.numberOfItems = numberOfItems;
        this.leftButton = leftButton;
        this.rightButton = rightButton;

        // Float division so the ceiling is taken: 10 items at 4 per page gives 2.5, so 3 pages; 0
        // items gives 0, raised to 1 page by Max.
        float totalPagesAux = float.Parse(numberOfItems.ToString()) / float.Parse(numberOfItemsPerPage.ToString());
        this.totalPages = Mathf.Max(1, Mathf.CeilToInt(totalPagesAux));
        // Only the upper end is clamped: asking for page 5 of 3 gives page 2.
        if (page > this.totalPages - 1)
        {
            page = this.totalPages - 1;
        }
        this.currentPageNumber = page;
    }

    public void NextPage(bool plus, bool changePageNumber = true)
    {
        // Refresh mode keeps the page and only sets the arrows for it before showing its elements.
        if (!changePageNumber) // to not change pages if we need to create new cars element
        {
            if (this.currentPageNumber == 0)
            {
                if (this.leftButton)
                {
                    this.leftButton.gameObject.SetActive(false);
                }

                if (this.rightButton)
                {
                    this.rightButton.gameObject.SetActive(this.totalPages == 1 ? false : true);
                }
            }
            else if (this.currentPageNumber >= totalPages - 1)
            {
                if (this.rightButton)
                {
                    this.rightButton.gameObject.SetActive(false);
                }

                if (this.leftButton)
                {
                    this.leftButton.gameObject.SetActive(true);
                }
            }
            else
            {
                if (this.leftButton)
                {
                    this.leftButton.gameObject.SetActive(true);
                }

                if (this.rightButton)
                {
                    this.rightButton.gameObject.SetActive(true);
                }
            }
        }

        else if (this.currentPageNumber - 1 <= 0 && !plus)
        {
            if (this.leftButton)
            {
                this.leftButton.gameObject.SetActive(false);
            }

            if (this.rightButton)
            {
                this.rightButton.gameObject.SetActive(this.totalPages == 1 ? false : true);
            }

            currentPageNumber = 0;
        }
        else if (this.currentPageNumber + 1 >= totalPages - 1 && plus)
        {
            if (this.rightButton)
            {
                this.rightButton.gameObject.SetActive(false);
            }

            if (this.leftButton)
            {
                this.leftButton.gameObject.SetActive(true);
            }

            currentPageNumber = totalPages - 1;
        }
        else
        {
            this.currentPageNumber += plus ? 1 : -1;

            if (this.leftButton)
            {
                this.leftButton.gameObject.SetActive(true);
            }

            if (this.rightButton)
            {
                this.rightButton.gameObject.SetActive(true);
            }
        }

        // Every branch ends by re-emitting the current page.
        this.ShowPageElements();
    }

    private void ShowPageElements()
    {
        // Page 2 at 4 per page starts at index 8 and emits 8 to 11, even when only 10 items exist.
        int itensToSkipOnThisPage = this.currentPageNumber * this.numberOfItemsPerPage;

        for (int i = itensToSkipOnThisPage; i < itensToSkipOnThisPage + this.numberOfItemsPerPage; i++)
        {
            this.ShowElement(i);
        }
    }
}
