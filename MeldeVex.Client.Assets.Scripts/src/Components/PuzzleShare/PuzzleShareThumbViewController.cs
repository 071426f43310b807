/*
 * Turns one or more puzzle answers into rendered thumbnail images, one at a time, reusing a board
 * and, for complex renders, a 3D show set. GenerateThumbs builds answer-only puzzles, stores the
 * callbacks and render settings, marks the controller busy and sets up the view. The board's load
 * callback then starts a coroutine that loads each puzzle onto a temporary render layer and asks
 * the view to render it. Each RenderingCompleted event passes the images to the caller's handler
 * and advances the index, which lets the coroutine start the next puzzle. After the last one, the
 * scene is hidden, the controller is marked ready and the completion callback runs.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.ShowSet;
using TorneVik;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
	public class PuzzleShareThumbViewController : ViewController
	{
		#region Constructor
		public PuzzleShareThumbViewController()
		{	
		}
		#endregion
		
		#region Properties
		private RenderType RenderType { get; set; }
		private bool RevealLetters { get; set; }
		/// <summary>
		/// Answer-only puzzles built from the requested strings; CurrentTextureIndex walks them and
		/// is advanced only by TextureGeneratedHandler.
		/// </summary>
		private Puzzle[] FakePuzzles { get; set; }
		private int CurrentTextureIndex { get; set; }
		/// <summary>
		/// Gate between the coroutine and the rendering event: cleared when a render starts and set
		/// again when it completes, so one render is in flight at a time.
		/// </summary>
		private bool AllowGenerateNextThumb { get; set; }
		private ShowSetViewController ShowSetVC { get; set; }
		private BoardManager BoardManager { get; set; }

		private Action<byte[], byte[], Texture2D> HandleGeneratedThumb { get; set; }
		private Action CompleteGeneration { get; set; }
		
		/// <summary>
		/// True (by default) if controller is ready to get puzzle and start gereering texture for thumb.
		/// False if controller is processing some generation.
		/// </summary>
		public bool IsReadyToGenerateNewThumb { get; set; }

		#endregion

		#region Public methods
		public void GenerateThumbs(string[] puzzleAnswers, RenderType renderType, bool revealLetters = false,
			string title = "Can you solve this puzzle\nI made for you?",
			Action<byte[], byte[], Texture2D> handleGeneratedThumb = null,
			Action completeGeneration = null)
		{
			WoFDebug.Assert(!puzzleAnswers.IsNullOrEmpty(), "Failed to init PuzzleShareThumbViewController");

			// A request made while busy is not queued: it is dropped and only its completion
			// callback runs, so the caller learns the run ended without getting any thumbs.
			if (IsReadyToGenerateNewThumb)
			{
				FakePuzzles = new Puzzle[puzzleAnswers.Length];
				CurrentTextureIndex = 0;
				for (int i = 0; i < puzzleAnswers.Length; i++)
				{
					FakePuzzles[i] = new Puzzle();
					FakePuzzles[i].Answer = puzzleAnswers[i];
				}
				RenderType = renderType;
				RevealLetters = revealLetters;

				HandleGeneratedThumb = handleGeneratedThumb;
				CompleteGeneration = completeGeneration;

				IsReadyToGenerateNewThumb = false;
				SetUpView(title);
			}
			else
			{
				CoEx.SafeCall(completeGeneration);
			}
		}

		public void GenerateThumb(string puzzleAnswer, RenderType renderType, bool revealLetters = false,
			string title = "Can you solve this puzzle\nI made for you?",
			Action<byte[], byte[], Texture2D> handleGeneratedThumb = null,
			Action completeGeneration = null)
		{
			// Wraps the single answer in a one-element array, so the run renders exactly one
			// thumb.
			GenerateThumbs(new string[]{ puzzleAnswer }, renderType, revealLetters, title, handleGeneratedThumb, completeGeneration);
		}
		#endregion
		
		#region Private methods
		private void SetUpView (string title)
		{
			var view = GetView<PuzzleShareThumbView>();
			view.SafeActivate();
			view.Title = title;
			
			if (RenderType == RenderType.Complex)
			{
				// The show set is created once and reused; it is only hidden for board-only renders.
				if (ShowSetVC == null)
				{
					ShowSetVC = ViewControllerExtensions.InstantiateRoot3DViewController<ShowSetViewController>(ShowSetViewController.WorldTourShowSetPrefab);
					ViewManager.Instance.AddViewController(ShowSetVC);
					ShowSetVC.AdjustView(PuzzleShareConstants.PuzzleShareUI.ThumbTemporaryScenePadding);
				}
				else
				{
					ShowSetVC.SafeSetActive(true);
				}
			}
			else if (ShowSetVC != null)
			{
				ShowSetVC.SafeSetActive(false);
			}
			
			// The board and show set are kept between runs until the view disappears; both
			// branches pass BoardLoadedHandler, which is what starts rendering.
			if (BoardManager == null)
			{
				BoardManager = new BoardManager();
				BoardManager.Init(BoardLoadedHandler);
			}
			else
			{
				BoardManager.ShowBoard(true, BoardLoadedHandler);
			}

			// Complex lifts the board, presumably to clear the show set backdrop.
			if (RenderType == RenderType.Complex)
			{
				BoardManager.AdjustVerticalPosition(PuzzleShareConstants.PuzzleShareUI.ThumbTemporaryBoardPadding);
			}
		}

		/// <summary>
		/// Only this sets the ready flag to true, so no request is accepted until the view has
		/// loaded.
		/// </summary>
		protected override void ViewDidLoad()
		{
			var view = GetView<PuzzleShareThumbView>();
			view.Init();
			IsReadyToGenerateNewThumb = true;
		}

		protected override void ViewDidDisappear()
		{
			// Drops the cached show set and board so the next SetUpView builds fresh ones.
			if (ShowSetVC != null)
			{
				ViewManager.Instance.RemoveViewController(ShowSetVC);
				ShowSetVC = null;
			}
			
			if (BoardManager != null)
			{
				BoardManager.Cleanup();
				BoardManager = null;
			}
		}

		#region BoardManager callbacks
		void BoardLoadedHandler ()
		{
			if (BoardManager != null)
			{
				BoardManager.SetRimLighting(GetView<PuzzleShareThumbView>().RimLightsMaterial);
			}
			if (ShowSetVC != null)
			{
				ShowSetVC.gameObject.ChangeLayerRecursively (LayerMask.NameToLayer ("3D_Temporary_Generated"));
			}
			
			StartCoroutine (Co_TextureGeneration ());
		}
		#endregion
		
		IEnumerator Co_TextureGeneration ()
		{
			AllowGenerateNextThumb = true;
			var view = GetView<PuzzleShareThumbView>();
			
			view.RenderingCompleted += TextureGeneratedHandler;

			// Ends only after the handler moves the index past the last puzzle; while a render is
			// pending it waits one frame at a time. With 3 answers, renders start at indexes 0, 1
			// and 2, and the loop exits when the third event sets the index to 3.
			for (; CurrentTextureIndex < FakePuzzles.Length;)
			{
				if (AllowGenerateNextThumb)
				{
					AllowGenerateNextThumb = false;
					BoardManager.LoadPuzzle(FakePuzzles[CurrentTextureIndex], startTilesVisible: true);
					if (RevealLetters)
					{
						// Reveal happens after loading, because each LoadPuzzle starts from the
						// new puzzle's tiles.
						BoardManager.RevealAllLetters (null, false);
					}				
					BoardManager.SetBoardRenderLayer(LayerMask.NameToLayer("3D_Temporary_Generated"));
					view.Process(RenderType);
				}
				else
				{
					yield return null;
				}
			}	
			GenerationCompleted ();
		} 
		
		void GenerationCompleted ()
		{
			var view = GetView<PuzzleShareThumbView>();
			StopCoroutine (Co_TextureGeneration ());
			view.RenderingCompleted -= TextureGeneratedHandler;
			view.CleanUp();
			BoardManager.ShowBoard(false, null);
			ShowSetVC.SafeDeactivate();
			view.SafeDeactivate();
			IsReadyToGenerateNewThumb = true;
			// Callbacks are read into a local before the fields are cleared.
			var completeGeneration = CompleteGeneration;
			
			// Cleared before the call so a run started from the callback keeps its own handlers.
			HandleGeneratedThumb = null;
			CompleteGeneration = null;
			CoEx.SafeCall (completeGeneration);
		}

		void TextureGeneratedHandler (object sender, EventArgs e)
		{
			var view = GetView<PuzzleShareThumbView>();			
			byte[] res = view.Result;
			byte[] resBig = view.ResultBig;
			Texture2D texture = view.TextureResult;

			// The handler receives the small image bytes, the big image bytes and the texture, in
			// that order.
			CoEx.SafeCall(HandleGeneratedThumb, res, resBig, texture);
			// The coroutine sees this flag on its next frame and loads the puzzle at the updated
			// index.
			AllowGenerateNextThumb = true;
			++CurrentTextureIndex;
		}

		#endregion

	}
}
