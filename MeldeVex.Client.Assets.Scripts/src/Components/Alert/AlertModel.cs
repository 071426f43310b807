/*
 * Carries everything one alert needs: the view resource to load, the AlertType that AlertView uses
 * to pick its buttons, and the text, sprites, textures and game objects to fill in by index. It
 * also holds the callbacks that AlertViewController fires. The constructor starts every list empty
 * rather than null and sets default button captions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Services.Alert;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert {
    public class AlertModel {
        public AlertModel(AlertType type, string title, string body) {
            ViewResourceName = "DefaultAlertView";
            Type = type;
            Theme = AlertTheme.Neutral;
            TitleText = title;
            DisplayTitle = true;
            BodyText = body;
            Subtitles = new List<string>();
            ListText = new List<string>();
            InputText = new List<string>();
            SpriteNames = new List<string>();
            Textures = new List<Texture>();
            GameObjects = new List<GameObject>();
            AcceptButtonText = "OK";
            CancelButtonText = "CANCEL";
            DismissButtonText = "OK";
            RewardAlertViewType = RewardAlertViewType.None;
        }

        public string ViewResourceName { get; set; }
        public AlertType Type { get; set; }
        public AlertTheme Theme { get; set; }

        /// <summary>
        /// AlertViewController multiplies this by 10 and adds it to the alert panel base depth, so
        /// a value of 2 puts the panel 20 above the base.
        /// </summary>
        public int DepthDelta { get; set; }

        public string TitleText { get; set; }
        /// <summary>
        /// When false, AlertView hides the title label even if TitleText is set.
        /// </summary>
        public bool DisplayTitle { get; set; }

        public List<string> Subtitles { get; set; }

        public string BodyText { get; set; }
        public List<string> ListText { get; set; }

        public List<string> InputText { get; set; }

        //Button Settings
        public string AcceptButtonText { get; set; }
        public string CancelButtonText { get; set; }
        public string DismissButtonText { get; set; }

        public List<string> SpriteNames { get; set; }
        public List<Texture> Textures { get; set; }
        public List<GameObject> GameObjects { get; set; }

        /// <summary>
        /// AlertViewController invokes this with the stored response when the view unloads.
        /// AlertDissmissed is raised earlier, as soon as an answer arrives.
        /// </summary>
        public Action<IAlertResponse> Callback { get; set; }
        public EventHandler AlertDissmissed { get; set; }

        public RewardAlertViewType RewardAlertViewType { get; set; }
        public string ObjectiveCompleteText { get; set; }
        public string ObjectiveCompleteHeaderText { get; set; }
    }
}
