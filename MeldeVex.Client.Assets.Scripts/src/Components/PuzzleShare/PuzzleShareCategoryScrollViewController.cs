/*
 * Loads the category list from the puzzle-share service, builds one selectable cell per category
 * in a scroll grid, and reports the outcome through events. The list is cached in Categories
 * between calls. The first GetCategoriesList call fetches the list and fills the grid; later calls
 * only reset the scroll position and report the cached list again. Choosing a cell, or calling
 * SelectCategory, highlights the matching cell and forwards CategoryChosen to the owner.
 * ViewWillDisappear drops the cache, so the next request fetches again.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.PuzzleShare;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleShareCategoryScrollViewController : ViewController
    {
        #region Init

        protected override void ViewDidLoad()
        {
            // Categories starts null, so the first GetCategoriesList call takes the fetch branch.
            Categories = null;
            CategoryEntryCells = new List<PuzzleShareCategoryEntryCell>();
        }

        protected override void ViewWillDisappear()
        {
            Categories = null;
            // Clearing the cell list here means later highlight updates no longer touch the old
            // cells.
            CategoryEntryCells.Clear();
        }

        #endregion

        #region Methods

        internal void GetCategoriesList()
        {
            if (Categories.IsNullOrEmpty())
            {
                // The indicator is hidden first thing in the callback, before the result is
                // checked, so it goes away on both success and failure.
                UIService.Instance.ShowActivityIndicator("Loading", true, false);
                PuzzleShareService.Instance.GetClues((clueList) =>
                {
                    UIService.Instance.HideActivityIndicator(null);
                    // A response with only Special clues counts as a failure: Popular or Standard
                    // must have at least one entry.
                    if (clueList != null && (!clueList.Popular.IsNullOrEmpty() || !clueList.Standard.IsNullOrEmpty()))
                    {
                        // Groups are appended in the order Popular, Special, Standard. Entries
                        // with empty names are then dropped and the whole list is put in
                        // CategoryEntry's own sort order, so the grid and Categories[0] follow
                        // that order rather than the group order.
                        Categories = new List<CategoryEntry>();

                        if (!clueList.Popular.IsNullOrEmpty())
                        {
                            Categories.AddRange(CreateCategoryEntries(clueList.Popular, CategoryType.Popular));
                        }

                        if (!clueList.Special.IsNullOrEmpty())
                        {
                            Categories.AddRange(CreateCategoryEntries(clueList.Special, CategoryType.Special));
                        }

                        if (!clueList.Standard.IsNullOrEmpty())
                        {
                            Categories.AddRange(CreateCategoryEntries(clueList.Standard, CategoryType.Standard));
                        }

                        Categories.RemoveAll(category => category.Name.Length == 0);

                        Categories.Sort();

                        FillGrid(Categories);

                        CategoryLoadingComplete.InvokeIfNotNull(this, new CategoryLoadingCompleteArgs(Categories));
                    }
                    else
                    {
                        CategoryLoadingFailed.InvokeIfNotNull(this, null);
                    }
                });
            }
            else
            {
                GetView<PuzzleShareCategoryScrollView>().ResetScrollView();
                CategoryLoadingComplete.InvokeIfNotNull(this, new CategoryLoadingCompleteArgs(Categories));
            }
        }

        /// <summary>
        /// Wraps each clue string in a CategoryEntry tagged with the group it came from; an empty
        /// input list gives an empty result.
        /// </summary>
        List<CategoryEntry> CreateCategoryEntries(List<string> clues, CategoryType type)
        {
            var entries = new List<CategoryEntry>();
            foreach (var clue in clues)
            {
                entries.Add(new CategoryEntry(clue, type));
            }
            return entries;
        }

        /// <summary>
        /// For each entry, a cell is instantiated under the view's grid, recorded in
        /// CategoryEntryCells for highlighting, reset to the parent's origin, initialised with name
        /// and type, and subscribed to CategoryChosen. The scroll view is reset once, after all
        /// cells exist.
        /// </summary>
        private void FillGrid(List<CategoryEntry> categoryEntries)
        {
            var view = GetView<PuzzleShareCategoryScrollView>();

            foreach (CategoryEntry model in categoryEntries)
            {
                var cellGO = view.CategoryCellPrefab.InstantiateWithParent(view.GridTransform);
                CategoryEntryCells.Add(cellGO);
                cellGO.transform.ResetLocalTransform();

                cellGO.Init(model.Name, model.Type);
                cellGO.CategoryChosen += CategoryChosenHandler;
            }

            view.ResetScrollView();
        }

        /// <summary>
        /// Matching is by exact title. Every cell is deselected except those whose title equals the
        /// chosen name, so an unknown name clears all highlights.
        /// </summary>
        void UpdateCategoriesHighlight(string chosenCategory)
        {
            foreach (PuzzleShareCategoryEntryCell entryCell in CategoryEntryCells)
            {
                entryCell.IsSelected = entryCell.Title == chosenCategory;
            }
        }

        /// <summary>
        /// The sender is the tapped cell, or this controller when called from SelectCategory, and
        /// it is passed on unchanged to CategoryChosen listeners.
        /// </summary>
        void CategoryChosenHandler(object sender, CategoryChosenArgs args)
        {
            UpdateCategoriesHighlight(args.Category);
            CategoryChosen.InvokeIfNotNull(sender, args);
        }

        public void SelectCategory(string category)
        {
            // An unknown name falls back to the first entry after sorting; for example, "Cars"
            // with Categories ["Animals", "Food"] selects "Animals". With no categories loaded,
            // the name is passed through as given.
            if (!Categories.IsNullOrEmpty() && !Categories.Exists(entry => entry.Name == category))
            {
                category = Categories[0].Name;
            }

            CategoryChosenHandler(this, new CategoryChosenArgs(category));
        }

        #endregion

        #region Events

        internal event EventHandler<CategoryChosenArgs> CategoryChosen;
        internal event EventHandler<CategoryLoadingCompleteArgs> CategoryLoadingComplete;
        internal event EventHandler<EventArgs> CategoryLoadingFailed;

        #endregion

        #region Properties

        List<CategoryEntry> Categories { get; set; }

        List<PuzzleShareCategoryEntryCell> CategoryEntryCells { get; set; }

        #endregion
    }
}
