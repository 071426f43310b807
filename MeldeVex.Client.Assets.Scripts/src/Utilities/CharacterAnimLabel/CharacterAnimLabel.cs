/*
 * Splits an NGUI label's text into one UILabel per non-space character, placed where the master
 * label would draw that glyph. It then runs intro, idle and outro UIAnimations on each letter,
 * staggered from letter to letter. The master label is a hidden template: UpdateText measures it
 * with NGUIText, and CreateLetterLabels clones it once for each character. Playback methods first
 * reset running work and visibility, then schedule one delayed callback per letter. OnEnable and
 * the Text setter start the configured AnimationStartType after _autoPlayStartDelay. The first and
 * last letters in list order raise the started and completed events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities.CharacterAnimLabel
{
	// Label that auto-populates a group of UILabels, one per character in the text,
	// that can be used to animate each individual character separately.
	public class CharacterAnimLabel : MonoBehaviour
	{
		public enum AnimationStartType
		{
			AutoLoop,
			AutoPlayAll,
			AutoPlayIntro,
			AutoPlayIdle,
			AutoPlayOutro,
			Manual
		}

		public enum CharacterAnimationOrder
		{
			Forwards,
			Backwards,
			Random
		}

		#region Inspector Fields

		/// <summary>
		/// AutoLoop repeats intro, idle, outro and idle per letter indefinitely; Manual starts
		/// nothing on enable or on a text change.
		/// </summary>
		[SerializeField] private AnimationStartType _animationStartType = AnimationStartType.AutoLoop;
		/// <summary>
		/// Applied when labels are built. Letter i waits i * _flipDelayPerLetter, and events use
		/// the first and last list entries, so this setting changes both the stagger direction and
		/// which letters raise events.
		/// </summary>
		[SerializeField] private CharacterAnimationOrder _characterAnimationOrder = CharacterAnimationOrder.Forwards;

		[SerializeField] private float _autoPlayStartDelay;
		/// <summary>
		/// Seconds waited before each idle animation, both after an intro and, when looping, after
		/// an outro.
		/// </summary>
		[SerializeField] private float _idleDelay = 3;
		/// <summary>
		/// With 0.1 and five letters, the fifth letter starts 0.4 seconds after the first.
		/// </summary>
		[SerializeField] private float _flipDelayPerLetter;

		/// <summary>
		/// When set, the configured start animation plays only the first time; see
		/// IsAnimationAllowed.
		/// </summary>
		[SerializeField] private bool _playStartAnimationOnce = false;

		[SerializeField] private bool _hideBeforeIntro = true;
		[SerializeField] private bool _hideAfterOutro = true;

		/// <summary>
		/// Template child whose UILabel is measured and cloned per letter; it is kept inactive.
		/// </summary>
		[SerializeField] private Transform _masterLabelPrefab;
		[SerializeField] private Transform _letterLabelsParent;

		#endregion				

		/// <summary>
		/// Started events fire when the first list entry begins a phase; completed events fire when
		/// the last entry finishes it, whatever the other letters are doing.
		/// </summary>
		public event EventHandler<AnimStateUpdateArgs> IntroAnimStartedHandler;
		public event EventHandler<AnimStateUpdateArgs> IntroAnimCompletedHandler;

		public event EventHandler<AnimStateUpdateArgs> IdleStartedHandler;
		public event EventHandler<AnimStateUpdateArgs> IdleCompletedHandler;
		
		public event EventHandler<AnimStateUpdateArgs> OutroAnimStartedHandler;
		public event EventHandler<AnimStateUpdateArgs> OutroAnimCompletedHandler;

		#region Member Vars

		/// <summary>
		/// Fetched with GetComponent on every access rather than cached.
		/// </summary>
		private UILabel MasterLabel
		{
			get
			{
				return _masterLabelPrefab.GetComponent<UILabel>();
			}
		}

		public List<UILabel> LetterLabels
		{
			get;
			private set;
		}
		public AnimationStartType AnimStartType
		{
			get
			{
				return _animationStartType;
			}
			internal set
			{
				_animationStartType = value;
			}
		}

		public string Text
		{
			get
			{
				return MasterLabel.text;
			}
			set
			{
				// Calling Awake here makes sure LetterLabels exists even if the setter runs before
				// Unity's Awake. The HasAwoken guard makes later calls return early. Old letters
				// are stopped before the text changes, then rebuilt and auto-started.
				Awake();
				StopAnimation();
				MasterLabel.text = value;
				UpdateText();
				StartAutoAnimation();
			}
		}

		/// <summary>
		/// The characters that received a label, in text order and without spaces; AreLabelsSynced
		/// compares it with the master text.
		/// </summary>
		private string LetterLabelsString
		{
			get;
			set;
		}

		/// <summary>
		/// Reads true if any letter is active in the hierarchy. Setting it changes each letter's
		/// own active flag, so letters stay hidden while a parent is inactive.
		/// </summary>
		public bool AnimationLabelsActive
		{
			get
			{
				return LetterLabels.Any(label => label.gameObject.activeInHierarchy);
			}
			set
			{
				if (LetterLabels != null)
				{
					foreach (var label in LetterLabels)
					{
						label.gameObject.SetActive(value);
					}
				}
			}
		}

		private bool HasAwoken
		{
			get;
			set;
		}

		private bool IsStartAnimationPlayed
		{
			get;
			set;
		}

		#endregion

		#region Unity Callbacks

		private void Awake()
		{
			if(HasAwoken)
			{
				return;
			}

			HasAwoken = true;
			LetterLabels = new List<UILabel>();
			_masterLabelPrefab.gameObject.SetActive(false);
		}

		/// <summary>
		/// Rebuilds only when the text no longer matches the built letters, so re-enabling with
		/// unchanged text keeps the existing labels.
		/// </summary>
		private void OnEnable()
		{
			if (!AreLabelsSynced())
			{
				UpdateText();
			}

			StartAutoAnimation();
		}

		#endregion

		#region Helpers

		private void StartAutoAnimation()
		{
			if (AnimStartType == AnimationStartType.Manual)
			{
				return;
			}
			else
			{
				// Only start types that begin with an intro pre-set visibility here. Idle and
				// outro leave the letters as they are.
				switch (AnimStartType)
				{
				case AnimationStartType.AutoLoop:
					// fallthrough
				case AnimationStartType.AutoPlayAll:
					// fallthrough
				case AnimationStartType.AutoPlayIntro:
					AnimationLabelsActive = !_hideBeforeIntro;
					break;
				default:
					break;
				}
					
				if( gameObject.activeInHierarchy )
				{
					// Scheduled only while this object is active in the hierarchy. The chosen Play
					// method still goes through IsAnimationAllowed like a manual call.
					CoEx.WaitAndCallback( this, _autoPlayStartDelay, () =>
						{
							switch( AnimStartType )
							{
							case AnimationStartType.AutoLoop:
								LoopAnimation();
								break;
							case AnimationStartType.AutoPlayAll:
								PlayAll();
								break;
							case AnimationStartType.AutoPlayIdle:
								PlayIdle();
								break;
							case AnimationStartType.AutoPlayIntro:
								PlayIntro();
								break;
							case AnimationStartType.AutoPlayOutro:
								PlayOutro();
								break;
							}
						} );
				}
			}
		}

		[EditorButton]
		public void PlayAll()
		{
			if (IsAnimationAllowed(AnimationStartType.AutoPlayAll))
			{
				PrePlayIntro();
				PlayAllLetterAnimations(false);
			}
		}

		[EditorButton]
		public void LoopAnimation()
		{
			if (IsAnimationAllowed(AnimationStartType.AutoLoop))
			{
				PrePlayIntro();
				PlayAllLetterAnimations(true);
			}
		}

		[EditorButton]
		public void PlayIntro()
		{
			if (IsAnimationAllowed(AnimationStartType.AutoPlayIntro))
			{
				PrePlayIntro();
				PlayIntroLetterAnimations();
			}
		}

		[EditorButton]
		public void PlayOutro()
		{
			// Outro and idle skip PrePlayIntro, so they keep the current visibility.
			if (IsAnimationAllowed(AnimationStartType.AutoPlayOutro))
			{
				ResetAnimation();
				PlayOutroLetterAnimations();
			}
		}

		[EditorButton]
		public void PlayIdle()
		{
			if (IsAnimationAllowed(AnimationStartType.AutoPlayIdle))
			{
				ResetAnimation();
				PlayIdleLetterAnimations();
			}
		}

		[EditorButton]
		public void StopAnimation()
		{
			ResetAnimation();
			// Letters remain visible only when _hideAfterOutro is off.
			AnimationLabelsActive = !_hideAfterOutro;
		}

		/// <summary>
		/// Returns false while inactive. Any type other than the configured start type is always
		/// allowed. For the configured type, the first call marks it played. With
		/// _playStartAnimationOnce set, later calls reset and show the letters and return false.
		/// Example: AutoPlayIntro with the flag on plays on the first enable and only shows the
		/// text on later enables.
		/// </summary>
		private bool IsAnimationAllowed(AnimationStartType animType)
		{
			if (!IsActive)
			{
				return false;
			}

			if (AnimStartType != animType)
			{
				return true;
			}

			if (_playStartAnimationOnce && IsStartAnimationPlayed)
			{
				ResetAnimation();
				AnimationLabelsActive = true;
				return false;
			}
			else
			{
				IsStartAnimationPlayed = true;
				return true;
			}
		}

		[EditorButton]
		public void UpdateText()
		{
			// Old letters are removed first. NGUIText works from settings loaded by
			// UpdateNGUIText, so that call must come before PrintExactCharacterPositions.
			// CreateLetterLabels then reads the vertices in pairs as bottom-left and top-right
			// corners.
			Reset();
			string processedText = MasterLabel.processedText;
			var verts = new BetterList<Vector3>();
			var indices = new BetterList<int>();
			MasterLabel.UpdateNGUIText();
			NGUIText.PrintExactCharacterPositions(processedText, verts, indices);
			CreateLetterLabels(verts, indices, processedText);
		}

		public int GetLabelIndex(UILabel characterLabel)
		{
			// Returns -1 for a label that is not in the list, and such a label never counts as
			// first.
			return LetterLabels.FindIndex(label => label == characterLabel);
		}

		public bool IsLabelFirstInAnimation(UILabel characterLabel)
		{
			return GetLabelIndex(characterLabel) == 0;
		}

		public bool IsLabelLastInAnimation(UILabel characterLabel)
		{
			return GetLabelIndex(characterLabel) == LetterLabels.Count - 1;
		}

		private bool IsActive
		{
			get
			{
				return gameObject.activeInHierarchy;
			}
		}

		/// <summary>
		/// Shared start of PlayAll, LoopAnimation and PlayIntro: stops running work and applies the
		/// before-intro visibility.
		/// </summary>
		private void PrePlayIntro()
		{
			ResetAnimation();
			AnimationLabelsActive = !_hideBeforeIntro;
		}

		private void ResetAnimation()
		{
			// StopAllCoroutines ends the coroutines this component runs. Each letter's UIAnimation
			// is then stopped and its local transform reset, so a restart begins from the laid-out
			// positions.
			StopAnimationSequences();

			if (LetterLabels != null)
			{
				foreach (var letterLabel in LetterLabels)
				{
					letterLabel.GetComponent<UIAnimation>().Stop();
					letterLabel.transform.ResetLocalTransform();
				}
			}
		}

		private void StopAnimationSequences()
		{
			StopAllCoroutines();
		}

		private void PlayAllLetterAnimations(bool loop)
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			for (int i = 0; i < LetterLabels.Count; i++)
			{
				// Copied into a local so each closure keeps its own letter; the delay i *
				// _flipDelayPerLetter is evaluated now.
				UILabel letterLabel = LetterLabels[i];
				CoEx.WaitAndCallback(this, i * _flipDelayPerLetter, () =>
				{
					PlayAllAnimsForLetter(letterLabel, loop);
				});
			}
		}

		/// <summary>
		/// The empty completion means each letter stops after the idle that PlayIntroAnimForLetter
		/// chains onto its intro.
		/// </summary>
		private void PlayIntroLetterAnimations()
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			for (int i = 0; i < LetterLabels.Count; i++)
			{
				UILabel letterLabel = LetterLabels[i];
				CoEx.WaitAndCallback(this, i * _flipDelayPerLetter, () =>
				{
					PlayIntroAnimForLetter(letterLabel, () =>
					{
					});
				});
			}
		}

		private void PlayOutroLetterAnimations()
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			for (int i = 0; i < LetterLabels.Count; i++)
			{
				UILabel letterLabel = LetterLabels[i];
				CoEx.WaitAndCallback(this, i * _flipDelayPerLetter, () =>
				{
					PlayOutroAnimForLetter(letterLabel, () =>
					{
					});
				});
			}
		}

		/// <summary>
		/// Plays idle directly, without the _idleDelay wait and without idle events, and skips
		/// letters that are inactive when their turn comes.
		/// </summary>
		private void PlayIdleLetterAnimations()
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			for (int i = 0; i < LetterLabels.Count; i++)
			{
				UILabel letterLabel = LetterLabels[i];
				CoEx.WaitAndCallback(this, i * _flipDelayPerLetter, () =>
				{
					if (letterLabel.gameObject.activeInHierarchy)
					{
						letterLabel.GetComponent<UIAnimation>().PlayIdle();
					}
				});
			}
		}

		/// <summary>
		/// Per-letter chain: intro, then _idleDelay and idle (chained inside
		/// PlayIntroAnimForLetter), then outro. With loop set it waits again, plays idle and starts
		/// over; without it the chain ends after the outro.
		/// </summary>
		private void PlayAllAnimsForLetter(UILabel letterLabel, bool loop)
		{
			PlayIntroAnimForLetter(letterLabel, () =>
			{
				PlayOutroAnimForLetter(letterLabel, () =>
				{
					if (!loop)
					{
						return;
					}

					PlayIdleAnimForLetter(letterLabel, () =>
					{
						PlayAllAnimsForLetter(letterLabel, true);
					});
				});
			});
		}

		private void PlayIntroAnimForLetter(UILabel letterLabel, System.Action onComplete)
		{
			if (IntroAnimStartedHandler != null && IsLabelFirstInAnimation(letterLabel))
			{
				IntroAnimStartedHandler(this, new AnimStateUpdateArgs());
			}

			// If the letter is still not active in the hierarchy after activation, because a
			// parent is inactive, onComplete runs at once and the idle step is skipped.
			letterLabel.gameObject.Activate();
			if (!letterLabel.gameObject.activeInHierarchy)
			{
				onComplete();
				return;
			}

			letterLabel.GetComponent<UIAnimation>().PlayIntro(() =>
			{
				if (IntroAnimCompletedHandler != null && IsLabelLastInAnimation(letterLabel))
				{
					IntroAnimCompletedHandler(this, new AnimStateUpdateArgs());
				}

				PlayIdleAnimForLetter(letterLabel, onComplete);
			});
		}

		private void PlayIdleAnimForLetter(UILabel letterLabel, System.Action onComplete)
		{
			if (IdleStartedHandler != null && IsLabelFirstInAnimation(letterLabel))
			{
				IdleStartedHandler(this, new AnimStateUpdateArgs());
			}

			// The wait depends on this component being active; after the delay the letter's own
			// state decides. An inactive letter still raises IdleCompleted and calls onComplete,
			// so the chain continues.
			if (!gameObject.activeInHierarchy)
			{
				onComplete();
				return;
			}

			CoEx.WaitAndCallback(this, _idleDelay, () =>
			{
				if (letterLabel.gameObject.activeInHierarchy)
				{
					letterLabel.GetComponent<UIAnimation>().PlayIdle(() =>
					{
						if (IdleCompletedHandler != null && IsLabelLastInAnimation(letterLabel))
						{
							IdleCompletedHandler(this, new AnimStateUpdateArgs());
						}

						onComplete();
					});
				}
				else
				{
					if (IdleCompletedHandler != null && IsLabelLastInAnimation(letterLabel))
					{
						IdleCompletedHandler(this, new AnimStateUpdateArgs());
					}

					onComplete();
				}
			});
		}

		private void PlayOutroAnimForLetter(UILabel letterLabel, System.Action onComplete)
		{
			if (OutroAnimStartedHandler != null && IsLabelFirstInAnimation(letterLabel))
			{
				OutroAnimStartedHandler(this, new AnimStateUpdateArgs());
			}

			// An inactive letter completes at once, without the outro or its completed event.
			if (!letterLabel.gameObject.activeInHierarchy)
			{
				onComplete();
				return;
			}

			letterLabel.GetComponent<UIAnimation>().PlayOutro(() =>
			{
				if (OutroAnimCompletedHandler != null && IsLabelLastInAnimation(letterLabel))
				{
					OutroAnimCompletedHandler(this, new AnimStateUpdateArgs());
				}

				// A hidden letter is activated again by the next loop's intro.
				if (_hideAfterOutro)
				{
					letterLabel.gameObject.Deactivate();
				}

				onComplete();
			});
		}

		private void CreateLetterLabels(BetterList<Vector3> verts, BetterList<int> indices, string text)
		{
			// Only the first line is kept.
			if (text.Contains("\n"))
			{
				WoFDebug.LogError("Flip Anim Labels don't support multiline text. Truncating to first line...");
				text = text.Substring(0, text.IndexOf('\n'));
			}
			Vector3 masterLocalPosition = _masterLabelPrefab.transform.localPosition;
			// Top-left corner of the master label, treating its local position as the centre. At
			// (0,0) with width 200 and height 40, this gives (-100, 20).
			Vector3 anchorLocalPosition = new Vector3(masterLocalPosition.x - MasterLabel.width / 2f, masterLocalPosition.y + MasterLabel.height / 2f, masterLocalPosition.z);

			for (int i = 0; i < text.Length; i++)
			{
				// Spaces get no label, but the index still advances past them, so character i
				// always reads vertices 2i and 2i+1.
				if (text[i] == ' ')
				{
					continue;
				}

				Vector3 bottomLeftPosition = verts[(i * 2)];
				Vector3 topRightPosition = verts[(i * 2) + 1];
				// A glyph spanning x 10 to 30 gets centre x -100 + 20 = -80 and width 20 in the
				// example above.
				Vector3 letterLabelCenterLocalPosition = anchorLocalPosition + (topRightPosition + bottomLeftPosition) / 2;

				var letterGO = (GameObject)GameObject.Instantiate(_masterLabelPrefab.gameObject, Vector3.zero, Quaternion.identity);
				// Instantiate copies the template's inactive state, so the clone is switched on
				// explicitly.
				letterGO.SetActive(true);
				letterGO.InitTransform(_letterLabelsParent);
				// Only x comes from the glyph; y and z are copied from the master, so all letters
				// sit at the same height.
				letterGO.transform.localPosition = new Vector3(letterLabelCenterLocalPosition.x, masterLocalPosition.y, masterLocalPosition.z);
				
				UILabel label = letterGO.GetComponent<UILabel>();
				label.text = text[i].ToString();
				letterGO.name = label.text;
				label.overflowMethod = UILabel.Overflow.ShrinkContent;
				label.width = Mathf.CeilToInt(topRightPosition.x - bottomLeftPosition.x);
				label.height = Mathf.CeilToInt(topRightPosition.y - bottomLeftPosition.y);

				LetterLabels.Add(label);
				LetterLabelsString += text[i];
			}

			// Reordering changes play order only; LetterLabelsString stays in text order.
			switch (_characterAnimationOrder)
			{
				case CharacterAnimationOrder.Backwards:
					LetterLabels.Reverse();
					break;
				case CharacterAnimationOrder.Random:
					LetterLabels.Shuffle();
					break;
			}

			_masterLabelPrefab.gameObject.SetActive(false);
		}

		private void Reset()
		{
			if (LetterLabels != null)
			{
				LetterLabels.ForEach(label =>
				{
					// Destroy takes effect at the end of the frame. The list and string are
					// cleared immediately, so a rebuild in the same frame starts empty.
					GameObject.Destroy(label.gameObject);
				});

				LetterLabels.Clear();
			}

			LetterLabelsString = String.Empty;
		}

		private bool AreLabelsSynced()
		{
			// Passes the master text through RemoveAllWhiteSpace before comparing; a mismatch
			// makes OnEnable rebuild the letters.
			return MasterLabel.text.RemoveAllWhiteSpace() == LetterLabelsString;
		}

		#endregion
	}
}
