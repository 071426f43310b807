/*
 * Button that cross-fades between an icon and a description label, and lets drags that start on it
 * move a scroll view.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls
{
    using UnityEngine;

    [RequireComponent(typeof(UIButton), typeof(BoxCollider))]
    public class SwipeableFadeButton : MonoBehaviour 
    {
        [SerializeField]
        private UIDragScrollView _dragScrollView;
        
        [SerializeField]
        private UISprite _buttonIconSprite;
        
        [SerializeField]
        private UILabel _descriptionLabel;

        [SerializeField]
        private UIButton _button;

        public SwipeableFadeButton()
        {
        }

        public UIButton UIButton
        {
            get { return _button; }
        }

        public float LabelAlpha
        {
            // Alpha 1 shows the label fully and hides the icon, 0 the reverse; both colours become
            // white, replacing any other tint.
            set 
            { 
                _descriptionLabel.color = new Color(1, 1, 1, value);
                _buttonIconSprite.color = new Color(1, 1, 1, 1 - value);
            }
        }

        public string Description
        {
            set { _descriptionLabel.text = value; }
        }

        public UIScrollView ScrollView
        {
            set { _dragScrollView.scrollView = value; }
        }

        private void Awake()
        {
            // Starts with only the icon visible.
            LabelAlpha = 0;
        }
    }
}
