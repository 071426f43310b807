/*
 * Renders an AlertModel onto NGUI widgets wired in the inspector and reports the user's answer.
 * SetAlertModel fills labels, inputs, buttons, sprites, textures and hosted objects by index. Each
 * widget without data is deactivated and its UIAnimation is dropped from Animations, so playback
 * skips it. Click handlers are registered only after the intro finishes and are unregistered
 * before the outro. Every answer stamps a button type onto one shared IAlertResponse, copies in
 * the current input values and raises AlertResponded, which AlertViewController handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert {
    public class AlertView : View {
        [SerializeField]
        private UILabel _titleLabel;
        [SerializeField]
        private List<UILabel> _subtitleLabels;
        [SerializeField]
        private UILabel _bodyLabel;
        [SerializeField]
        private List<UILabel> _listLabels;
        [SerializeField]
        private List<UIInput> _textInputs;

        [SerializeField]
        private UIButton _acceptButton;
        [SerializeField]
        private UILabel _acceptButtonLabel;
        [SerializeField]
        private UIButton _cancelButton;
        [SerializeField]
        private UILabel _cancelButtonLabel;
        [SerializeField]
        private UIButton _dismissButton;
        [SerializeField]
        private UILabel _dismissButtonLabel;
        /// <summary>
        /// _listButtonsTypes[i] is the type reported when _listButtons[i] is clicked, so both lists
        /// are read with the same index.
        /// </summary>
        [SerializeField]
        private List<UIButton> _listButtons;
        [SerializeField]
        private List<AlertButtonType> _listButtonsTypes;

        [SerializeField]
        private List<UISprite> _sprites;
        [SerializeField]
        private List<UITexture> _textures;
        [SerializeField]
        private List<GameObject> _gameObjects;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        /// <summary>
        /// Raised for every button answer and back press; AlertViewController subscribes while the
        /// view is shown.
        /// </summary>
        internal event EventHandler<AlertResponseArgs> AlertResponded;

        /// <summary>
        /// Filled in OnAwake and shrunk as the model hides widgets, so the fallback intro and outro
        /// animate only what stays visible.
        /// </summary>
        protected List<UIAnimation> Animations { get; set; }

        /// <summary>
        /// A single response object, created in OnAwake and reused for every answer this view
        /// gives.
        /// </summary>
        private IAlertResponse AlertResponse { get; set; }

        private void SendResponse() {
            AlertResponded.InvokeIfNotNull(this, new AlertResponseArgs(GetAlertResponse()));
        }

        /// <summary>
        /// Refreshes InputFields before returning, so the caller gets what is typed at that moment.
        /// AlertViewController also calls this to force a dismissal without any click.
        /// </summary>
        public IAlertResponse GetAlertResponse() {
            AlertResponse.InputFields = GetInputText();
            return AlertResponse;
        }

        /// <summary>
        /// Copied from the model so OnBackButtonPressed can decide which button a back press stands
        /// for.
        /// </summary>
        private AlertType AlertType { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse {
            get { return HardwareBackButtonSupport.Respond; }
        }

        /// <summary>
        /// Runs before any SetAlertModel call, which removes entries from this list when it hides
        /// widgets.
        /// </summary>
        protected override void OnAwake() {
            Animations = GetComponentsInChildren<UIAnimation>().ToList();
            AlertResponse = new AlertResponse();
        }

        /// <summary>
        /// Order matters here: UpdateUILabels may null entries in _listButtons before UpdateButtons
        /// activates list buttons, and EnableButton skips those nulls. For example, one ListText
        /// entry with two list buttons leaves only the first button visible.
        /// </summary>
        public virtual void SetAlertModel(AlertModel model) {
            AlertType = model.Type;

            UpdateUILabel(_titleLabel, model.TitleText, model.DisplayTitle);
            UpdateUILabels(_subtitleLabels, model.Subtitles);
            UpdateUILabel(_bodyLabel, model.BodyText, true);
            UpdateUILabels(_listLabels, model.ListText);
            UpdateUIInputs(_textInputs, model.InputText);

            UpdateButtons(model);

            UpdateSprites(_sprites, model.SpriteNames);
            UpdateTextures(_textures, model.Textures);
            UpdateGameObjects(_gameObjects, model.GameObjects);
        }

        /// <summary>
        /// Shows the text only when display is true and the text is non-empty; otherwise the label
        /// is hidden. A null label is tolerated in both cases.
        /// </summary>
        private void UpdateUILabel(UILabel label, string text, bool display = true) {
            if (display && !string.IsNullOrEmpty(text)) {
                EnableLabel(label, text);
            } else if (label != null) {
                RemoveFromActiveAnims(label.gameObject);
            }
        }

        private void UpdateUILabels(List<UILabel> labels, List<string> newText) {
            UILabel label = null;

            // Strings beyond the label count are ignored. For example, with 3 labels and text
            // ["A", ""], label 0 shows A and labels 1 and 2 are hidden.
            for (int i = 0; i < labels.Count; i++) {
                label = labels[i];
                // A missing or empty entry hides the label, and for a list label also the list
                // button at the same index.
                if (newText.Count <= i || newText[i].NullOrEmpty()) {
                    if (labels == _listLabels && _listButtons.Count > i) {
                        RemoveSetFromActiveAnims(_listButtons[i]);
                        // Nulled so the later UpdateButtons call cannot reactivate this button,
                        // because EnableButton skips null.
                        _listButtons[i] = null;
                    }
                    if (label != null) {
                        RemoveFromActiveAnims(label.gameObject);
                    }
                } else {
                    EnableLabel(label, newText[i]);
                }
            }
        }

        private void EnableLabel(UILabel label, string text) {
            if (label != null) {
                label.text = text;
                label.gameObject.Activate();
            }
        }

        /// <summary>
        /// Sets only the placeholder text by index; inputs with no matching entry are hidden, and
        /// current values are not touched.
        /// </summary>
        private void UpdateUIInputs(List<UIInput> inputs, List<string> defaultText) {
            UIInput input = null;

            for (int i = 0; i < inputs.Count; i++) {
                input = inputs[i];

                if (i < defaultText.Count) {
                    input.defaultText = defaultText[i];
                    input.gameObject.Activate();
                } else {
                    RemoveFromActiveAnims(input.gameObject);
                }
            }
        }

        /// <summary>
        /// Returns one value per input, including hidden ones, in inspector order.
        /// </summary>
        private List<string> GetInputText() {
            return _textInputs.Select(textInput => textInput.value).ToList();
        }

        private void RegisterButtonEvents() {
            _acceptButton.RegisterOnClickDelegateIfButtonNotNull(AcceptButtonClicked);
            _dismissButton.RegisterOnClickDelegateIfButtonNotNull(DismissButtonClicked);
            _cancelButton.RegisterOnClickDelegateIfButtonNotNull(CancelButtonClicked);

            // buttonType is declared inside the loop, so each lambda captures its own copy and
            // reports its own button's type rather than the last one.
            for (int i = 0; i < _listButtons.Count; i++) {
                AlertButtonType buttonType = _listButtonsTypes[i];
                _listButtons[i].RegisterOnClickDelegateIfButtonNotNull(() => ListButtonClicked(buttonType));
            }
        }

        private void UnregisterButtonEvents() {
            _acceptButton.UnregisterOnClickDelegateIfButtonNotNull(AcceptButtonClicked);
            _dismissButton.UnregisterOnClickDelegateIfButtonNotNull(DismissButtonClicked);
            _cancelButton.UnregisterOnClickDelegateIfButtonNotNull(CancelButtonClicked);

            for (int i = 0; i < _listButtons.Count; i++) {
                AlertButtonType buttonType = _listButtonsTypes[i];
                _listButtons[i].UnregisterOnClickDelegateIfButtonNotNull(() => ListButtonClicked(buttonType));
            }
        }

        /// <summary>
        /// Acknowledgment shows only Dismiss, and Decision shows Accept and Cancel. ButtonList
        /// hides Accept and Dismiss and activates the remaining list buttons with no label, since
        /// the list labels carry the text. Any other type shows Accept, Cancel and Dismiss.
        /// </summary>
        private void UpdateButtons(AlertModel model) {
            switch (model.Type) {
                case AlertType.Acknowledgment:
                    DisableAcceptButton();
                    DisableCancelButton();
                    DisableListButtons();
                    EnableButton(_dismissButton, _dismissButtonLabel, model.DismissButtonText);
                    break;
                case AlertType.Decision:
                    DisableDismissButton();
                    DisableListButtons();
                    EnableButton(_acceptButton, _acceptButtonLabel, model.AcceptButtonText);
                    EnableButton(_cancelButton, _cancelButtonLabel, model.CancelButtonText);
                    break;

                case AlertType.ButtonList:
                    DisableAcceptButton();
                    DisableDismissButton();
                    foreach (UIButton listButton in _listButtons) {
                        EnableButton(listButton, null, string.Empty);
                    }
                    break;

                default:
                    EnableButton(_acceptButton, _acceptButtonLabel, model.AcceptButtonText);
                    EnableButton(_cancelButton, _cancelButtonLabel, model.CancelButtonText);
                    EnableButton(_dismissButton, _dismissButtonLabel, model.DismissButtonText);
                    break;
            }
        }

        private void DisableDismissButton() {
            DisableButton(_dismissButton, _dismissButtonLabel);
        }

        private void DisableAcceptButton() {
            DisableButton(_acceptButton, _acceptButtonLabel);
        }

        private void DisableCancelButton() {
            DisableButton(_cancelButton, _cancelButtonLabel);
        }

        /// <summary>
        /// Hides both the button and its label; RemoveSetFromActiveAnims skips a null in either.
        /// </summary>
        private void DisableButton(UIButton button, UILabel buttonLabel) {
            RemoveSetFromActiveAnims(button, buttonLabel);
        }

        private void DisableListButtons() {
            foreach (UIButton listButton in _listButtons) {
                RemoveSetFromActiveAnims(listButton);
            }
        }

        /// <summary>
        /// Sets the label text before activating; a null label or button is skipped, and ButtonList
        /// relies on this by passing no label.
        /// </summary>
        private void EnableButton(UIButton button, UILabel buttonLabel, string text) {
            if (buttonLabel != null) {
                buttonLabel.text = text;
                buttonLabel.gameObject.Activate();
            }
            if (button != null) {
                button.gameObject.Activate();
            }
        }

        /// <summary>
        /// Every click overwrites ButtonTypePressed on the shared response before SendResponse
        /// raises the event.
        /// </summary>
        private void ListButtonClicked(AlertButtonType type) {
            AlertResponse.ButtonTypePressed = type;
            SendResponse();
        }

        private void DismissButtonClicked() {
            AlertResponse.ButtonTypePressed = AlertButtonType.Dismiss;
            SendResponse();
        }

        private void AcceptButtonClicked() {
            AlertResponse.ButtonTypePressed = AlertButtonType.Accept;
            SendResponse();
        }

        private void CancelButtonClicked() {
            AlertResponse.ButtonTypePressed = AlertButtonType.Cancel;
            SendResponse();
        }

        /// <summary>
        /// Back maps to Dismiss for Acknowledgment and to Cancel for Decision and ButtonList. Other
        /// types send the response with whatever ButtonTypePressed already holds.
        /// </summary>
        public override void OnBackButtonPressed() {
            switch (AlertType) {
                case AlertType.Acknowledgment:
                    DismissButtonClicked();
                    break;
                case AlertType.Decision:
                case AlertType.ButtonList:
                    CancelButtonClicked();
                    break;
                default:
                    SendResponse();
                    break;
            }
        }

        private void UpdateSprites(List<UISprite> sprites, List<string> newSprites) {
            // Unlike textures and game objects, sprites keep their inspector names and visibility
            // when the model supplies none.
            if (newSprites.IsNullOrEmpty()) {
                return;
            }

            UISprite sprite = null;

            for (int i = 0; i < sprites.Count; i++) {
                sprite = sprites[i];

                if (i < newSprites.Count) {
                    sprite.spriteName = newSprites[i];
                    sprite.gameObject.Activate();
                } else {
                    RemoveFromActiveAnims(sprite.gameObject);
                }
            }
        }

        /// <summary>
        /// Assigns textures by index and hides any slot without one.
        /// </summary>
        private void UpdateTextures(List<UITexture> uiTextures, List<Texture> newTextures) {
            for (int i = 0; i < uiTextures.Count; i++) {
                UITexture uiTexture = uiTextures[i];

                if (i < newTextures.Count) {
                    uiTexture.mainTexture = newTextures[i];
                    uiTexture.gameObject.Activate();
                } else {
                    RemoveFromActiveAnims(uiTexture.gameObject);
                }
            }
        }

        /// <summary>
        /// Reparents each supplied object under the slot at the same index and resets its local
        /// transform; slots with no object are left unchanged. When both carry a UIWidget, the
        /// hosted widget copies the slot's depth, width and height, and the slot's own widget is
        /// disabled.
        /// </summary>
        private void UpdateGameObjects(List<GameObject> uiGameObjects, List<GameObject> gameObjects) {
            for (int i = 0; i < uiGameObjects.Count; i++) {
                if (i < gameObjects.Count) {
                    gameObjects[i].transform.parent = uiGameObjects[i].transform;
                    gameObjects[i].transform.ResetLocalTransform();
                    uiGameObjects[i].Activate();

                    UIWidget uiGameObject = uiGameObjects[i].GetComponent<UIWidget>();
                    UIWidget gameObject = gameObjects[i].GetComponentInChildren<UIWidget>();

                    if (uiGameObject && gameObject) {
                        gameObject.depth = uiGameObject.depth;
                        gameObject.width = uiGameObject.width;
                        gameObject.height = uiGameObject.height;
                        uiGameObject.enabled = false;
                    }
                }
            }
        }


        /// <summary>
        /// Takes several components at once, such as a button and its label, and skips nulls.
        /// </summary>
        private void RemoveSetFromActiveAnims(params MonoBehaviour[] monoBehaviours) {
            foreach (var monoBehaviour in monoBehaviours) {
                if (monoBehaviour != null) {
                    RemoveFromActiveAnims(monoBehaviour.gameObject);
                }
            }
        }

        /// <summary>
        /// Drops the object's UIAnimation from Animations before deactivating it, so the fallback
        /// intro and outro do not play it.
        /// </summary>
        private void RemoveFromActiveAnims(GameObject obj) {
            var anim = obj.GetComponent<UIAnimation>();

            if (anim != null && Animations.Contains(anim)) {
                Animations.Remove(anim);
            }

            obj.Deactivate();
        }

        /// <summary>
        /// Clicks are wired only in the completion callback, so nothing answers during the intro.
        /// An assigned animatic collection is used instead of the per-widget animations.
        /// </summary>
        public override void PlayIntroAnimations(Action onComplete) {
            if (_animaticCollection != null) {
                _animaticCollection.PlayIntros(() => {
                    RegisterButtonEvents();
                    onComplete.SafeCall();
                });
            } else {
                Animations.PlayAllIntrosAndLoopIdles(() => {
                    RegisterButtonEvents();
                    onComplete.SafeCall();
                });
            }
        }

        public override void PlayOutroAnimations(Action onComplete) {
            // Unregisters first so no click arrives while the alert animates out.
            UnregisterButtonEvents();

            if (_animaticCollection != null) {
                _animaticCollection.PlayOutros(onComplete);
            } else {
                Animations.PlayAllOutros(onComplete);
            }
        }
    }
}
