/*
 * Base class for NGUI screens that a ViewController drives. On Awake it tags its GameObject as a
 * view. It caches its child widgets and panels on first use, inactive ones included, and shifts
 * all their draw depths whenever BaseDepth or BasePanelDepth changes. Each subclass states how it
 * reacts to the hardware back button and may supply an intro/outro animation; the play and skip
 * methods forward to that animation. A view can also resize itself to match another widget.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;


namespace MeldeVex.Client.Assets.Scripts.ViewManagement
{
    public abstract class View : MonoBehaviour
    {
        #region Constants

        public const string ViewTagName = "View";

        #endregion

        #region Protected Members

        protected UIWidget[] _widgets;
        protected UIPanel[] _panels;

        private int _baseDepth;

        private int _basePanelDepth; // we need a base panel depth in case we're switching views and they use different base depths

        #endregion

        public enum HardwareBackButtonSupport
        {
            Respond,
            Ignore,
            Absorb
        }

        public abstract HardwareBackButtonSupport HardwareBackButtonResponse { get; }

        #region Properties

        internal ViewController ViewController { get; set; }

        // We use an array of Widgets because we need to make sure we get inactive children that GetComponentsInChildren() leaves out
        public virtual UIWidget[] Widgets
        {
            // The array is filled on first read and never refreshed after that, so children added
            // later are missed unless the setter replaces it.
            get { return _widgets ?? (_widgets = GetComponentsInChildren<UIWidget>(true)); }
            set { _widgets = value; }
        }

        public virtual UIPanel[] Panels
        {
            get { return _panels ?? (_panels = GetComponentsInChildren<UIPanel>(true)); }
            set { _panels = value; }
        }

        public virtual int BaseDepth
        {
            get { return _baseDepth; }
               set
               {
                //removing the base depth is required as when we have a new depth the widget calculation gets more off
                foreach (var widget in Widgets)
                {
                    // Example: with _baseDepth 10 and a new value of 20, a widget at depth 13 goes
                    // to 3 and then to 23, keeping its offset of 3 from the base.
                    widget.depth -= _baseDepth;
                    widget.depth += value;
                }
                _baseDepth = value; 
            }
        }

        public virtual int BasePanelDepth
        {
            get { return _basePanelDepth; }
            set
            {
                foreach (UIPanel panel in Panels)
                {
                    //removing the base depth is required as when we have a new depth the widget calculation gets more off
                    panel.depth -= _basePanelDepth;
                    panel.depth += value;
                }
                // Stored after the loop so that the next change subtracts this value from every
                // panel.
                _basePanelDepth = value;
            }
        }

        public void HardwareBackButtonPressed()
        {
            // Only Respond calls OnBackButtonPressed; Ignore and Absorb are handled the same way
            // here.
            if (HardwareBackButtonResponse == HardwareBackButtonSupport.Respond)
                OnBackButtonPressed();
        }

        public virtual NavigationContentType NavigationContentType
        {
            get
            {
                // A view that has no controller reports Ignore.
                return ViewController == null
                    ? NavigationContentType.Ignore
                    : ViewController.NavigationContentType;
            }
        }

        public virtual ISkippableIntroOutro IntroOutroAnimation
        {
            get { return null; }
        }

        #endregion

        #region Monobehaviour Methods

        protected void Awake()
        {
            // Awake is not virtual, so subclasses hook in through OnAwake, which runs after the
            // tag is set.
            gameObject.tag = ViewTagName;
            OnAwake();
        }

        protected virtual void OnAwake(){}
        
        public virtual void OnBackButtonPressed()
        {
            // A subclass that returns Respond has to override this, or HardwareBackButtonPressed
            // will throw.
            throw new NotImplementedException(GetType() + " has no OnBackButtonPressed functionality");
        }

        #endregion

        #region Public Properties

        public virtual bool IsVisible
        {
            get { return gameObject.activeInHierarchy; }
            set
            {
                // The setter writes the object's own active flag, but the getter reads
                // activeInHierarchy. Setting true under an inactive parent therefore still reads
                // false.
                gameObject.SetActive(value);
            }
        }

        public void ResizeToWidget(UIWidget widget)
        {
            // A UIWidget on this object takes priority. A panel is sized only when there is no
            // widget; it keeps its current clip offset and takes the given widget's local size cut
            // down to whole numbers.
            var theWidget = GetComponent<UIWidget>();
            var thePanel = GetComponent<UIPanel>();

            if (theWidget != null)
            {
                theWidget.SetDimensionsToWidget(widget);
            }
            else if (thePanel != null)
            {
                var activeScreenWidth = (int) widget.localSize.x;
                var activeScreenHeight = (int) widget.localSize.y;
                thePanel.SetRect(thePanel.clipOffset.x, thePanel.clipOffset.y, activeScreenWidth, activeScreenHeight);   
            }
            else
            {
                WoFDebug.ThrowException("Tried to use view resizing on a child with no UIWidget or UIPanel");
            }
            
        }

        public virtual void PlayIntroAnimations(Action onComplete)
        {
            if (IntroOutroAnimation != null)
            {
                IntroOutroAnimation.PlayIntro(onComplete);
            }
            else
            {
                // With no animation, the callback runs at once and synchronously, before this
                // method returns.
                onComplete();
            }
        }

        public virtual void PlayOutroAnimations(Action onComplete)
        {
            if (IntroOutroAnimation != null)
            {
                IntroOutroAnimation.PlayOutro(onComplete);
            }
            else
            {
                onComplete();
            }
        }

        public virtual bool BlockInputWhileAnimating
        {
            get { return false; }
        }

        public virtual bool SupportsAnimationSkip
        {
            // Skipping is offered exactly when an intro/outro animation exists, which matches the
            // null checks in the two skip methods.
            get { return IntroOutroAnimation != null; }
        }

        [EditorButton]
        public virtual void SkipToEndIntro()
        {
            if (IntroOutroAnimation != null)
            {
                IntroOutroAnimation.SkipToEndIntro();
            }
        }

        [EditorButton]
        public virtual void SkipToEndOutro()
        {
            if (IntroOutroAnimation != null)
            {
                IntroOutroAnimation.SkipToEndOutro();
            }
        }
        #endregion
    }
}
