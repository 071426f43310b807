/*
 * Fills a grid with one letter tile per ingredient. It re-raises tile presses and the hardware
 * back button as its own events, so a controller only has to listen to this view.
 */
using System;
using System.Collections.Generic;

using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
	public class IngredientsCollectionView : View
	{
		#region Events

		internal event EventHandler BackButtonPressed;
		internal event EventHandler<LetterPressedEventArgs> LetterPressed;

		#endregion
		#region External References

		[SerializeField] private UIWidget _helpButtonSpawnContainer;
		[SerializeField] private UIScrollView _scrollView;
		[SerializeField] private UIGrid _grid;

		[SerializeField] private LetterTileCell _letterTileCellPrefab;

		internal UIWidget HelpButtonSpawnContainer { get { return _helpButtonSpawnContainer; } }
		public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }

		#endregion

		#region Lifecycle

		internal void Init(List<Ingredient> ingredients)
		{
			CreateLetterTiles(ingredients);

			// The depths are set after the tiles exist, with the base panel depth taken from the
			// crafting collection scroll depth.
			BaseDepth = 0;
			BasePanelDepth = UISettings.BaseDepths.CraftingDepths.CraftingCollectionScrollPanelDepth;
		}

		#endregion

		#region Hardware Back Button

		public override void OnBackButtonPressed()
		{
			BackButtonPressed.InvokeIfNotNull(this);
		}

		#endregion
		private void CreateLetterTiles(List<Ingredient> ingredients)
		{
			// A null or empty list creates no tiles and also skips Reposition.
			if (ingredients.IsNullOrEmpty())
				return;

			foreach (Ingredient ingredient in ingredients)
			{
				// Each tile gets the ingredient's name, rarity, owned count and key, and this view
				// subscribes to its press event.
				var letterCell = _letterTileCellPrefab.InstantiateWithParent<LetterTileCell>(_grid.transform);

				letterCell.ButtonEnabled = true;
				letterCell.Letter = ingredient.Name;
				letterCell.Rarity = ingredient.Rarity;
				letterCell.Count = ingredient.OwnedCount();
				letterCell.CommodityKey = ingredient.Key;
				letterCell.LetterPressed += OnLetterPressed;

				_grid.AddChild(letterCell.transform);
			}

			// The grid is laid out once, after every tile has been added.
			_grid.Reposition();
		}

		private void OnLetterPressed(object sender, LetterPressedEventArgs args)
		{
			// Re-raised with this view as the sender; the args keep the pressed tile's commodity
			// key.
			LetterPressed.InvokeIfNotNull(this, args);
		}
	}
}
