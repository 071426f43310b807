/*
 * Hosts the category picker. It creates the category scroll controller as a child on first use,
 * forwards its loading events, and keeps the chosen category so the Next button can report it.
 * Next stays disabled until a category is chosen, and its handler is attached only while the view
 * is shown. SelectCategory has no effect until GetCategories has been called.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleShareSelectCategoryViewController : ViewController
    {
        #region Init

        protected override void ViewDidLoad()
        {
            var view = GetView<PuzzleShareSelectCategoryView>();
            view.Init();
            // Next starts disabled so it cannot fire before a category exists.
            view.IsNextButtonEnabled = false;
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<PuzzleShareSelectCategoryView>();
            // Subscribing on appear and unsubscribing on disappear keeps exactly one handler
            // attached per showing, with no duplicates across repeat visits.
            view.NextButtonPressed += NextButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<PuzzleShareSelectCategoryView>();
            view.NextButtonPressed -= NextButtonPressedHandler;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The first call creates the scroll controller, which starts loading on its own. Later
        /// calls ask the existing controller to load again, and it reuses its cached list if it
        /// still has one.
        /// </summary>
        public void GetCategories()
        {
            if (CategoryScrollVC == null)
            {
                CreateScrollViewController();
            }
            else
            {
                CategoryScrollVC.GetCategoriesList();
            }
        }

        /// <summary>
        /// Does nothing until GetCategories has created the scroll controller.
        /// </summary>
        public void SelectCategory(string category)
        {
            if (CategoryScrollVC != null)
            {
                CategoryScrollVC.SelectCategory(category);
            }
        }

        #endregion

        #region Private methods

        void CreateScrollViewController()
        {
            var view = GetView<PuzzleShareSelectCategoryView>();
            var container = view.ScrollViewsSpawnContainer;

            // Handlers are attached before GetCategoriesList runs, so the loading result reaches
            // this controller even if it arrives straight away.
            CategoryScrollVC = ViewControllerExtensions.InstantiateViewController<PuzzleShareCategoryScrollViewController>(container);
            CategoryScrollVC.CategoryLoadingComplete += CategoryLoadingCompleteHandler;
            CategoryScrollVC.CategoryLoadingFailed += CategoryLoadingFailedHandler;
            CategoryScrollVC.CategoryChosen += CategoryChosenHandler;
            AddChild(CategoryScrollVC, CategoryScrollVC.transform);

            CategoryScrollVC.GetCategoriesList();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Updates the clue cell and stores the choice; Next is enabled whenever the chosen name is
        /// non-null.
        /// </summary>
        private void CategoryChosenHandler(object sender, CategoryChosenArgs args)
        {
            var view = GetView<PuzzleShareSelectCategoryView>();
            view.Clue = args.Category;

            SelectedCategory = args.Category;
            view.IsNextButtonEnabled = !(SelectedCategory == null);
        }

        /// <summary>
        /// Re-checks the selection so Next cannot send a null category.
        /// </summary>
        private void NextButtonPressedHandler(object sender, EventArgs args)
        {
            if (SelectedCategory != null)
            {
                CategoryChosenButtonPressed.InvokeIfNotNull(this, new CategoryChosenArgs(SelectedCategory));
            }
        }

        /// <summary>
        /// Both loading handlers re-raise their event with this controller as the sender; the
        /// failure event carries null args.
        /// </summary>
        private void CategoryLoadingCompleteHandler(object sender, CategoryLoadingCompleteArgs args)
        {
            CategoryLoadingComplete.InvokeIfNotNull(this, args);
        }

        private void CategoryLoadingFailedHandler(object sender, EventArgs args)
        {
            CategoryLoadingFailed.InvokeIfNotNull(this, null);
        }

        #endregion

        #region Events

        internal event EventHandler<CategoryChosenArgs> CategoryChosenButtonPressed;
        internal event EventHandler<CategoryLoadingCompleteArgs> CategoryLoadingComplete;
        internal event EventHandler<EventArgs> CategoryLoadingFailed;

        #endregion

        #region Properties

        private PuzzleShareCategoryScrollViewController CategoryScrollVC
        {
            get;
            set;
        }

        private string SelectedCategory { get; set; }

        #endregion
    }
}
