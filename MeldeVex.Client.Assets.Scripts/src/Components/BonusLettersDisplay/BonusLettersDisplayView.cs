/*
 * Shows bonus-round letters in three label rows: basic letters, the player's guessed letters and
 * retry letters. Each row is filled label by label from a sequence of characters. The player and
 * retry rows are filled in reverse, so the last letter given lands in the first label.
 */
using System.Collections.Generic;
using System.Linq;

using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;

using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.BonusLettersDisplay
{
    public class BonusLettersDisplayView : View
    {
        [SerializeField] private List<UILabel> _basicLetterLabels;
        [SerializeField] private List<UILabel> _playerLetterLabels;
        [SerializeField] private List<UILabel> _retryLetterLabels;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        protected override void OnAwake()
        {
            // Reset empties only the player and retry rows; basic labels keep their serialized
            // text until SetBasicLetters fills them.
            Reset();

            BaseDepth = UISettings.BaseDepths.ShowDepths.BonusRoundLettersDepth;
        }

        public void Init()
        {
            Reset();
        }

        public void Reset()
        {
            foreach (var label in _playerLetterLabels)
            {
                label.text = string.Empty;
            }

            foreach (var label in _retryLetterLabels)
            {
                label.text = string.Empty;
            }
        }

        public void SetBasicLetters(IEnumerable<Letter> basicLetters)
        {
            var chars = basicLetters.Select(letter => letter.ToChar());
            SetLettersForLabels(chars, _basicLetterLabels);
        }

        public void SetPlayerLetters(IEnumerable<char> playerLetters)
        {
            // Reversed: for guesses R, S, E the labels read E, S, R starting from index 0.
            SetLettersForLabels(playerLetters.Reverse(), _playerLetterLabels);
        }

        public void SetPlayerLetters(IEnumerable<Letter> playerLetters)
        {
            var chars = playerLetters.Select(letter => letter.ToChar());
            SetPlayerLetters(chars);
        }

        public void SetRetryLetters(IEnumerable<char> retryLetters)
        {
            SetLettersForLabels(retryLetters.Reverse(), _retryLetterLabels);
        }

        public void SetRetryLetters(IEnumerable<Letter> retryLetters)
        {
            SetRetryLetters(retryLetters.Select(letter => letter.ToChar()));
        }

        private static void SetLettersForLabels(IEnumerable<char> letters, IList<UILabel> labels)
        {
            // Materialized once so the count and indexing below do not re-run the query.
            var letterArray = letters.ToList();

            for (var i = 0; i < labels.Count(); i++)
            {
                var label = labels[i];

                // Labels past the last letter are cleared and letters past the last label are
                // dropped; for 3 letters and 5 labels, labels 0 to 2 get letters and 3 and 4 go
                // blank.
                if (i >= letterArray.Count)
                {
                    label.text = string.Empty;
                }
                else
                {
                    label.text = letterArray[i].ToString();
                }
            }
        }
    }
}
