/*
 * Coordinates the puzzle-sharing menu, the social challenge entry and the thumbnail images for
 * shared puzzles. Callers queue a pending view, such as the make or find puzzle view or a social
 * challenge, and OpenPuzzleShareMenu later uses it: it either builds the menu controller with that
 * view or starts a challenge match. The menu controller lives in PuzzleShareVC until
 * ClosePuzzleShareMenu removes it. Thumbnails come from a single 3D thumbnail controller that
 * makes one image at a time. Finished textures are kept in two caches keyed by puzzle id, one with
 * the letters shown and one with them hidden. Saving a puzzle first waits for that controller,
 * renders its images, then uploads them with the create or update call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Common;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Common.Services;
using TorneVik.Client.Services;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using AnalyticsStartContext = MeldeVex.Common.Enums.AnalyticsStartContext;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public class PuzzleShareManager : Singleton<PuzzleShareManager>
    {
        #region Private Variables + Properties

        /// <summary>
        /// Because the Obsolete flag is true, any direct call to this constructor is a compile
        /// error. It starts with no view queued and no challenge requested.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public PuzzleShareManager()
        {
            RequestPuzzleShareCustomStage = null;
            RequestedSocialChallenge = false;
        }

        /// <summary>
        /// Holds the open menu controller, or null while the menu is closed. Most entry points
        /// check it to choose between acting on the live menu and queueing a request.
        /// </summary>
        private PuzzleShareViewController PuzzleShareVC { get; set; }
        /// <summary>
        /// Holds one pending view action, and a newer request replaces an older one. The action
        /// clears this property when it runs.
        /// </summary>
        private Action RequestPuzzleShareCustomStage { get; set; }
        /// <summary>
        /// Set by RequestSocialChallenge and cleared by the next OpenPuzzleShareMenu, which then
        /// starts a match instead of opening the menu.
        /// </summary>
        private bool RequestedSocialChallenge { get; set; }
        private String SocialChallengeOpponentFacebookId { get; set; }

        private Dictionary<string, Texture2D> _puzzleThumbObscuredCache;

        /// <summary>
        /// Created on first use, so callers never see a null dictionary.
        /// </summary>
        private Dictionary<string, Texture2D> PuzzleThumbObscuredCache
        {
            get
            {
                if (_puzzleThumbObscuredCache == null)
                    _puzzleThumbObscuredCache = new Dictionary<string, Texture2D>();
                return _puzzleThumbObscuredCache;
            }
        }

        private Dictionary<string, Texture2D> _puzzleThumbRevealedCache;

        /// <summary>
        /// Works like the hidden-letter cache, but holds textures drawn with the letters shown.
        /// </summary>
        private Dictionary<string, Texture2D> PuzzleThumbRevealedCache
        {
            get
            {
                if (_puzzleThumbRevealedCache == null)
                    _puzzleThumbRevealedCache = new Dictionary<string, Texture2D>();
                return _puzzleThumbRevealedCache;
            }
        }

        #endregion

        #region ThumbVC

        /// <summary>
        /// Shared by every thumbnail path. The CreatePuzzleThumb overloads and
        /// Co_WaitForThumbGenerator read it without a null check, so it must be created first.
        /// </summary>
        PuzzleShareThumbViewController PuzzleShareThumbVC { get; set; }

        /// <summary>
        /// Creates the controller only once; later calls return early and keep the existing one.
        /// </summary>
        void CreatePuzzleShareThumbVC()
        {
            if (PuzzleShareThumbVC != null)
                return;

            this.PuzzleShareThumbVC = ViewControllerExtensions.InstantiateRoot3DViewController<PuzzleShareThumbViewController>();
            ViewManager.Instance.AddViewController(PuzzleShareThumbVC);
        }

        #endregion

        #region Puzzle Share Menu

        #region ViewController Management

        /// <summary>
        /// Uses up whatever request is pending. With no challenge requested, it builds the menu
        /// with the queued view. With a challenge requested, it starts the match instead.
        /// </summary>
        public void OpenPuzzleShareMenu(bool playTransition)
        {
            CreatePuzzleShareThumbVC();

            if (!RequestedSocialChallenge)
            {
                OpenPuzzleShareMenuInternal(RequestPuzzleShareCustomStage, playTransition);
                // Cleared once handed over. Any controller built above has already copied the
                // action into RequestCustomStage.
                RequestPuzzleShareCustomStage = null;
            }
            else
            {
                // The first puzzle-share show starts the challenge at no cost. Later ones ask the
                // player to confirm SocialGameEntryCost.
                if (PuzzleShareService.Instance.IsFirstPuzzleShareShow)
                {
                    OpenSocialChallengeInternal();
                }
                else
                {
                    var cost = GameConfigurations.PuzzleShare.SocialGameEntryCost;
                    var purchaseInfo = new PurchaseInfo(cost, PurchaseInfo.CurrencyAdjustmentType.Skip, PurchaseInfo.StoreTriggerSource.Unknown);
                    UIService.Instance.ConfirmPurchase(purchaseInfo, priceOption =>
                    {
                        // A null price option means the purchase was not confirmed, so no match
                        // starts.
                        if (priceOption != null)
                        {
                            OpenSocialChallengeInternal();
                        }
                    });
                }

                // Cleared right away, before the purchase dialog answers. Declining therefore
                // drops the request, and the opponent id stays stored.
                RequestedSocialChallenge = false;
            }
        }

        /// <summary>
        /// When the menu is closed, the make view is queued and the menu state is requested. When
        /// it is open, the view is shown at once.
        /// </summary>
        public void OpenMakePuzzleMenu()
        {
            if (PuzzleShareVC == null)
            {
                RequestMakePuzzleMenu();
                GameManager.Instance.RequestState("PuzzleShareMenu", null);
            }
            else
            {
                PuzzleShareVC.OpenMakePuzzleView();
            }
        }

        public void OpenFindPuzzleView(string puzzleCode)
        {
            if (PuzzleShareVC == null)
            {
                // An empty code queues nothing. Any view queued earlier stays in place and is used
                // when the menu opens.
                if (!string.IsNullOrEmpty(puzzleCode))
                {
                    RequestFindPuzzleMenu(puzzleCode);
                }
                GameManager.Instance.RequestState("PuzzleShareMenu", null);
            }
            else
            {
                PuzzleShareVC.OpenFindPuzzleView(puzzleCode);
            }
        }

        public void OpenPuzzleShareFromDeepLink(string puzzleCode)
        {
            // A code goes through the find path. With no code, the menu state is requested only if
            // the menu is closed; an open menu is left as it is.
            if (!string.IsNullOrEmpty(puzzleCode))
            {
                OpenFindPuzzleView(puzzleCode);
            }
            else if (PuzzleShareVC == null)
            {
                GameManager.Instance.RequestState("PuzzleShareMenu", null);
            }
        }

        public void OpenSharePuzzleMenu(SharedPuzzle puzzle)
        {
            // Does nothing when the menu is closed.
            if (PuzzleShareVC != null)
            {
                PuzzleShareVC.OpenShareCreatedPuzzleMenu(puzzle);
            }
        }

        public void PlaySharedPuzzleGame(SharedPuzzle sharedPuzzle)
        {
            UIService.Instance.ShowActivityIndicator("Loading", blockUserInput: false);
            // If the call fails, only the activity indicator is hidden and nothing is shown to the
            // player.
            PuzzleShareService.Instance.GetShowForPuzzlePlay(sharedPuzzle.Id, (puzzle, show, error) =>
            {
                UIService.Instance.HideActivityIndicator();
                if (error == null)
                {
                    GameManager.Instance.LaunchPuzzleShareShow(show, sharedPuzzle);
                    // After the show starts, the menu's DismissView delegate is invoked. That
                    // delegate includes ClosePuzzleShareView, which was added when the controller
                    // was built.
                    if (PuzzleShareVC != null)
                        CoEx.SafeCall(PuzzleShareVC.DismissView);
                }
            });
        }

        #endregion

        #region Request State Handling

        /// <summary>
        /// Only stores the opponent and sets the flag. The match starts when OpenPuzzleShareMenu
        /// next runs.
        /// </summary>
        public void RequestSocialChallenge(string facebookId)
        {
            SocialChallengeOpponentFacebookId = facebookId;
            RequestedSocialChallenge = true;
        }

        public void RequestMakePuzzleMenu()
        {
            // Runs against PuzzleShareVC at call time, so the controller must exist when the menu
            // calls it. The action clears itself so it runs at most once.
            RequestPuzzleShareCustomStage = () =>
            {
                PuzzleShareVC.OpenMakePuzzleView();
                RequestPuzzleShareCustomStage = null;
            };
        }

        public void RequestFindPuzzleMenu(string puzzleCode)
        {
            // The code is captured in the closure, so the menu receives it later even if the
            // caller's state has changed.
            RequestPuzzleShareCustomStage = () =>
            {
                PuzzleShareVC.OpenFindPuzzleView(puzzleCode);
                RequestPuzzleShareCustomStage = null;
            };
        }

        #endregion
        #region Private Methods

        private void OpenPuzzleShareMenuInternal(Action requestPuzzleShareCustomStage, bool playTransition = false)
        {
            // Does nothing if a controller already exists; in that case the given action is not
            // used. The DismissView handler is attached here, and ClosePuzzleShareMenu removes it.
            if (PuzzleShareVC == null)
            {
                PuzzleShareVC = ViewControllerExtensions.InstantiateUiViewController<PuzzleShareViewController>();
                PuzzleShareVC.DismissView += ClosePuzzleShareView;
                PuzzleShareVC.RequestCustomStage = requestPuzzleShareCustomStage;
                if (playTransition)
                {
                    ViewManager.Instance.TransitionToViewController(PuzzleShareVC);
                }
                else
                {
                    ViewManager.Instance.AddViewController(PuzzleShareVC);
                }
            }
        }

        private void OpenSocialChallengeInternal()
        {
            // The opponent is sent as a phantom user of the Facebook type, using the id stored by
            // RequestSocialChallenge.
            var request = new TurnBasedGameCreateRequest
            {
                StartContext = StartContext.PhantomFacebookFriend,
                PhantomUserId = SocialChallengeOpponentFacebookId,
                PhantomUserType = PhantomUserType.Facebook
            };

            GameManager.Instance.StartSocialChallengeMatch(request, AnalyticsStartContext.PuzzleShareChallenge);
        }

        private void ClosePuzzleShareView()
        {
            // Only returns home. The controller is torn down when ClosePuzzleShareMenu runs.
            GameManager.Instance.ReturnToHome();
        }

        public void ClosePuzzleShareMenu()
        {
            if (PuzzleShareVC != null)
            {
                // Runs Cleanup and removes the handler before taking the view off screen. Setting
                // the field to null lets the next open build a fresh controller.
                PuzzleShareVC.Cleanup();
                PuzzleShareVC.DismissView -= ClosePuzzleShareView;
                ViewManager.Instance.RemoveViewController(PuzzleShareVC);
                PuzzleShareVC = null;
            }
        }

        #endregion

        #region Image Generation and Caching

        /// <summary>
        /// Revealed and hidden-letter images of the same puzzle share an id, so they need separate
        /// caches.
        /// </summary>
        private Dictionary<string, Texture2D> GetPuzzleThumbCache(bool revealLetters)
        {
            return revealLetters ? PuzzleThumbRevealedCache : PuzzleThumbObscuredCache;
        }

        private void CreatePuzzleThumb(string puzzleAnswer,
            RenderType renderType = RenderType.OnlyBoard,
            bool revealLetters = false,
            string title = "Can you solve this puzzle\nI made for you?",
            Action<byte[], byte[], Texture2D> onComplete = null)
        {
            // Nothing is queued while the generator is busy. The caller gets three nulls right
            // away and must retry or wait.
            if (PuzzleShareThumbVC.IsReadyToGenerateNewThumb)
            {
                PuzzleShareThumbVC.GenerateThumb(puzzleAnswer, renderType, revealLetters, title, onComplete);
            }
            else
            {
                CoEx.SafeCall(onComplete, null, null, null);
            }
        }

        private void CreatePuzzleThumb(SharedPuzzle puzzle,
            RenderType renderType = RenderType.OnlyBoard,
            bool revealLetters = false,
            string title = "Can you solve this puzzle\nI made for you?",
            Action<byte[], byte[], Texture2D> onComplete = null)
        {
            CreatePuzzleThumb(puzzle.Answer, renderType, revealLetters, title, onComplete);
        }

        /// <summary>
        /// Returns a cached texture without rendering. A null result, such as from a busy
        /// generator, is not cached, so the next call tries again. This path passes a null title.
        /// </summary>
        public void CreatePuzzleThumb(SharedPuzzle puzzle,
            RenderType renderType = RenderType.OnlyBoard,
            bool revealLetters = false,
            Action<Texture2D> onComplete = null)
        {
            var cache = GetPuzzleThumbCache(revealLetters);
            if (cache.ContainsKey(puzzle.Id))
            {
                CoEx.SafeCall(onComplete, cache[puzzle.Id]);
                return;
            }

            CreatePuzzleThumb(puzzle, renderType, revealLetters, title: null, onComplete: (image, imageBig, texture) => 
            {
                if (texture != null)
                    cache[puzzle.Id] = texture;
                CoEx.SafeCall(onComplete, texture);
            });
        }

        public void CreatePuzzleThumbs(SharedPuzzle[] puzzles,
            RenderType renderType,
            bool revealLetters,
            Action<SharedPuzzle, Texture2D> onThumbCreated,
            Action onComplete)
        {
            // Runs on the CoEx instance's coroutine host, so the work goes on across frames after
            // this call returns.
            CoEx.Instance.StartCoroutine(Co_CreatePuzzleThumbs(puzzles, renderType, revealLetters, onThumbCreated, onComplete));
        }

        #endregion

        /// <summary>
        /// The order is: show the indicator, wait for the generator, render Complex images, pass
        /// the bytes to onImagesGenerated, then create or update on the service. The indicator is
        /// hidden only when the service answers.
        /// </summary>
        private void CreateOrUpdatePuzzle(SharedPuzzle puzzle, Action<byte[], byte[]> onImagesGenerated, Action<SharedPuzzle, Error> onComplete)
        {
            UIService.Instance.ShowActivityIndicator("Saving Your Puzzle", blockUserInput: false);
            var processImages = new Action<byte[], byte[]>((image, imageBig) =>
            {
                // A null small image is only logged; the upload still goes ahead with it.
                if (image == null)
                {
                    WoFDebug.LogError("Handler was called with a null argument or ThumbView failed to generate a puzzle picture with Pat.");
                }

                onImagesGenerated(image, imageBig);
                var serviceAction = new Action<SharedPuzzle, Error>((updatedPuzzle, error) =>
                {
                    UIService.Instance.HideActivityIndicator();
                    CoEx.SafeCall(onComplete, updatedPuzzle, error);
                });

                // An empty or null id means the puzzle has not been saved yet, so it is created;
                // otherwise the stored one is updated.
                if (puzzle.Id.NullOrEmpty())
                {
                    PuzzleShareService.Instance.CreateSharedPuzzle(puzzle.Clue, puzzle.Answer, LetterBoardFormatter.TilesPerRow, image, serviceAction);
                }
                else
                {
                    PuzzleShareService.Instance.UpdateSharedPuzzle(puzzle.Id, puzzle.Clue, puzzle.Answer, LetterBoardFormatter.TilesPerRow, image, serviceAction);
                }
            });

            CoEx.Instance.StartCoroutine(Co_WaitForThumbGenerator(() =>
                GetPuzzleImagesForSharing(puzzle.Answer, revealLetters: false, onComplete: processImages)));
        }

        /// <summary>
        /// Checks once per frame until the generator is free, then calls onReady in that same
        /// frame.
        /// </summary>
        private IEnumerator Co_WaitForThumbGenerator(Action onReady)
        {
            while (!PuzzleShareThumbVC.IsReadyToGenerateNewThumb)
                yield return null;
            onReady();
        }

        public void CreatePuzzle(SharedPuzzle puzzle, Action<byte[], byte[]> onImagesGenerated, Action<SharedPuzzle, Error> onComplete)
        {
            WoFDebug.Assert(puzzle.Id.NullOrEmpty(), "CreatePuzzle called with puzzle with Id");
            // Clearing the id makes CreateOrUpdatePuzzle take the create branch, whatever the
            // assertion does.
            puzzle.Id = null;
            CreateOrUpdatePuzzle(puzzle, onImagesGenerated, onComplete);
        }

        public void UpdatePuzzle(SharedPuzzle puzzle, Action<byte[], byte[]> onImagesGenerated, Action<SharedPuzzle, Error> onComplete)
        {
            WoFDebug.Assert(!puzzle.Id.NullOrEmpty(), "UpdatePuzzle called with puzzle which Id is NullOrEmpty");
            CreateOrUpdatePuzzle(puzzle, onImagesGenerated, onComplete);
        }

        private void GetPuzzleImagesForSharing(string puzzleAnswer,
            bool revealLetters = false,
            string title = "Can you solve this puzzle\nI made for you?",
            Action<byte[], byte[]> onComplete = null)
        {
            // Uses the Complex render type. The texture is dropped and only the small and big byte
            // arrays are passed on.
            CreatePuzzleThumb(puzzleAnswer, RenderType.Complex, revealLetters, title, onComplete: (image, imageBig, _) => 
            {
                CoEx.SafeCall(onComplete, image, imageBig);
            });
        }

        public void GetPuzzleBigImageForSharing(SharedPuzzle puzzle,
            bool revealLetters = false,
            string title = "Can you solve this puzzle\nI made for you?",
            Action<byte[]> onComplete = null)
        {
            // Passes on only the big image; the small one is dropped.
            GetPuzzleImagesForSharing(puzzle.Answer, revealLetters, title, onComplete: (image, imageBig) => 
            {
                CoEx.SafeCall(onComplete,  imageBig);
            });
        }

        /// <summary>
        /// Walks the array by index and reports each puzzle through onThumbCreated. It calls
        /// onComplete once the index passes the end, at once for an empty array. The index moves
        /// forward only for cached entries or when a generated-thumb callback runs.
        /// </summary>
        private IEnumerator Co_CreatePuzzleThumbs(SharedPuzzle[] puzzles,
            RenderType renderType,
            bool revealLetters,
            Action<SharedPuzzle, Texture2D> onThumbCreated,
            Action onComplete)
        {
            var cache = GetPuzzleThumbCache(revealLetters);
            CreatePuzzleShareThumbVC();
            
            int puzzleIndex = 0;
            SharedPuzzle puzzle;
            while (puzzleIndex < puzzles.Length)
            {
                puzzle = puzzles[puzzleIndex];
                // Cached entries are reported in the same frame with no yield, so a run of cached
                // puzzles is handled in one step.
                if (cache.ContainsKey(puzzle.Id))
                {
                    CoEx.SafeCall(onThumbCreated, puzzle, cache[puzzle.Id]);
                    puzzleIndex++;
                }
                else
                {
                    // While the generator is busy, this step only waits a frame and checks the
                    // same index again.
                    if (PuzzleShareThumbVC.IsReadyToGenerateNewThumb)
                    {
                        // Collects the answers of every uncached puzzle in the whole array, not
                        // just the current one, and sends them as one batch.
                        var notCachedPuzzleAnswers = new List<string>();
                        foreach (var p in puzzles)
                        {
                            if (!cache.ContainsKey(p.Id))
                            {
                                notCachedPuzzleAnswers.Add(p.Answer);
                            }
                        }

                        PuzzleShareThumbVC.GenerateThumbs(notCachedPuzzleAnswers.ToArray(), renderType, revealLetters, handleGeneratedThumb: (imageData, imageDataBig, texture) =>
                        {
                            // The callback uses the shared puzzle and puzzleIndex variables. Each
                            // generated texture is stored under whichever puzzle the loop points
                            // at when the callback runs, and the index then moves forward.
                            cache[puzzle.Id] = texture;
                            CoEx.SafeCall(onThumbCreated, puzzle, texture);
                            puzzleIndex++;
                        });
                    }

                    yield return null;
                }
            }

            CoEx.SafeCall(onComplete);
        }
        #endregion
    }
}
