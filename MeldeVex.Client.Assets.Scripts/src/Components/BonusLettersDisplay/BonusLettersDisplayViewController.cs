/*
 * Tracks the letters picked in a bonus round and pushes them to the view. Until a positive retry
 * count is set, consonants and vowels fill separate lists capped by the game's initial guess
 * counts. Once UpdateRetryCount gives a positive count, every new letter goes to the retry list,
 * capped by that count. After each accepted letter, both rows of the view are redrawn from the
 * lists.
 */
using System.Collections.Generic;

using MeldeVex.Common.Enums;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.BonusLettersDisplay
{
    public class BonusLettersDisplayViewController : ViewController
    {
        public List<Letter> GuessedConsonants { get; private set; }
        public List<Letter> GuessedVowels { get; private set; }
        public List<Letter> RetryLetters { get; private set; }
        private int NumRetries { get; set; }

        public bool VowelsFull
        {
            get { return GuessedVowels.Count >= GameSettings.Bonus.InitialVowelGuesses; }
        }

        public bool ConsonantsFull
        {
            // With NumRetries 2 and two retry letters this is true whatever the consonant count;
            // with NumRetries 0 consonants are compared to the initial consonant limit.
            get { return NumRetries > 0 ? RetryLetters.Count >= NumRetries : GuessedConsonants.Count >= GameSettings.Bonus.InitialConsonantGuesses; }
        }

        protected override void ViewDidLoad()
        {
            // The lists are only created here, so the Full properties and letter methods need the
            // view loaded first.
            GuessedConsonants = new List<Letter>();
            GuessedVowels = new List<Letter>();
            RetryLetters = new List<Letter>();
            NumRetries = 0;

            GetView<BonusLettersDisplayView>().Init();
        }

        public void RevealFreeBonusLetters(List<Letter> letters)
        {
            GetView<BonusLettersDisplayView>().SetBasicLetters(letters);
        }
        
        public void BonusConsonantSelected(char letter)
        {
            TryAddLetter(letter, AddConsonant);
        }

        public void BonusVowelSelected(char letter)
        {
            TryAddLetter(letter, AddVowel);
        }

        public void UpdateRetryCount(int numRetries)
        {
             // Only stores the count; existing letters stay where they are and the view is not
             // redrawn until the next letter is added.
             NumRetries = numRetries;
        }

        private void TryAddLetter(char charLetter, System.Action<Letter> addAction)
        {
            var letter = (Letter) charLetter;
            // In retry mode every letter counts as a consonant, so vowels are checked against the
            // retry cap too.
            var isVowel = NumRetries <= 0 && letter.IsVowel();

            if (IsLetterFull(isVowel))
            {
                // A letter over its cap is dropped silently; nothing here rejects a letter already
                // in a list.
                return;
            }

            addAction(letter);

            var normalGuessedLetters = GetNormalGuessedLetters();
            var retryGuessedLetters = GetRetryGuessedLetters();

            UpdatePlayerLettersHandler(normalGuessedLetters);
            UpdateRetryLettersHandler(retryGuessedLetters);
        }

        private bool IsLetterFull(bool isVowel)
        {
            return isVowel ? VowelsFull : ConsonantsFull;
        }

        private List<Letter> GetNormalGuessedLetters()
        {
            var normalGuessedLetters = new List<Letter>();

            // Consonants come before vowels, so once the view reverses the list the vowels show
            // first, newest leading.
            normalGuessedLetters.AddRange(GuessedConsonants);
            normalGuessedLetters.AddRange(GuessedVowels);

            return normalGuessedLetters;
        }

        private List<Letter> GetRetryGuessedLetters()
        {
            // A copy, so the view receives a snapshot of the retry list.
            return new List<Letter>(RetryLetters);
        }

        private void AddConsonant(Letter letter)
        {
            (NumRetries > 0 ? RetryLetters : GuessedConsonants).Add(letter);
        }

        private void AddVowel(Letter letter)
        {
            (NumRetries > 0 ? RetryLetters : GuessedVowels).Add(letter);
        }

        private void UpdatePlayerLettersHandler(IEnumerable<Letter> letters)
        {
            GetView<BonusLettersDisplayView>().SetPlayerLetters(letters);
        }

        private void UpdateRetryLettersHandler(IEnumerable<Letter> letters)
        {
            GetView<BonusLettersDisplayView>().SetRetryLetters(letters);
        }
    }
}
