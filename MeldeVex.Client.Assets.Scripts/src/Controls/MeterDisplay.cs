/*
 * Builds a row of meter segments from a prefab inside a widget and shows a fill level on them,
 * with an optional count label. InitMeter creates and positions the segments. SetMeterFilledAmount
 * then shows or hides each one by fill type, and CleanUpSegments destroys them and resets the
 * fill. Setting a fill before InitMeter only logs a warning.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls
{
    using System;
    using System.Collections.Generic;
    using Components.WorldTourMenu.Collectibles.Rewards;
    using Extensions;
    using UnityEngine;

    public class MeterDisplay : MonoBehaviour
    {
        [SerializeField]
        private UIWidget _meterWidget;

        [SerializeField]
        private UILabel _meterLabel;

        [SerializeField]
        private MeterSegmentObject _meterSegmentPrefab;

        [SerializeField]
        private MeterAlignment _meterAlignment;

        [SerializeField]
        private MeterFillType _meterFillType;

        /// <summary>
        /// Inset from the widget's first local corner when the meter is not centred.
        /// </summary>
        [SerializeField]
        private float _cornerOffset = 5f;

        /// <summary>
        /// Subtracted from the widget width before it is shared among the segments.
        /// </summary>
        [SerializeField]
        private int _widthOffset = 5;

        public MeterDisplay()
        {
        }

        private List<MeterSegmentObject> MeterSegments { get; set; }

        public int SegmentCount
        {
            get { return MeterSegments == null ? 0 : MeterSegments.Count; }
        }

        public int FillAmount { get; private set; }

        /// <summary>
        /// An unchanged count returns early, keeping existing segments, their sizes and FillAmount
        /// even if the widget was resized.
        /// </summary>
        public void InitMeter(int count)
        {
            if (MeterSegments != null && MeterSegments.Count == count)
            {
                // If the count hasn't changed don't reinitialize anything
                return;
            }

            CleanUpSegments();

            MeterSegments = new List<MeterSegmentObject>();

            for (int i = 0; i < count; i++)
            {
                var newSegment = _meterSegmentPrefab.InstantiateThis();
                WoFDebug.Assert(newSegment != null, "Could not instantiate meter segment");
                newSegment.transform.parent = _meterWidget.transform;
                newSegment.transform.localRotation = Quaternion.identity;
                newSegment.transform.localScale = Vector3.one;

                // Segment width is the smaller of an equal share of the width and the width that
                // fits the height at the prefab's aspect ratio. The share uses integer division.
                // Example: width 105, offset 5, count 3 gives 33; height 20 and aspect 1.5 give
                // 30, so width 30.
                var widthFromHeight = _meterWidget.height*newSegment.AspectRatio;
                var segmentWidthFromParent = _meterWidget.width - _widthOffset;
                newSegment.Width = (int)Math.Min(segmentWidthFromParent / count, widthFromHeight);
                float xPos;
                switch (_meterAlignment)
                {
                    case MeterAlignment.Center:
                    {
                        // Centring starts half the row width left of the centre: 3 segments of 30
                        // start 45 left and sit at -45, -15 and 15.
                        int totalWidth = (newSegment.Width * count) / 2;
                        xPos = _meterWidget.localCenter.x - totalWidth;
                        break;
                    }
                    default:
                        xPos = _meterWidget.localCorners[0].x + _cornerOffset;
                        break;
                }

                newSegment.transform.localPosition = Vector3.right*(xPos + (newSegment.Width*i));

                MeterSegments.Add(newSegment);
            }
        }

        public void CleanUpSegments()
        {
            FillAmount = 0;

            if (MeterSegments == null)
            {
                return;
            }

            foreach (var segment in MeterSegments)
            {
                // Destroy is deferred to the end of the frame in play mode; in the editor only
                // DestroyImmediate works.
                if (Application.isPlaying)
                {
                    Destroy(segment.gameObject);
                }
                else
                {
                    DestroyImmediate(segment.gameObject);
                }
            }

            MeterSegments.Clear();
        }

        public void SetMeterFilledAmount(int amount, string meterFormatting = null)
        {
            if (MeterSegments == null)
            {
                WoFDebug.LogWarning("Not setting fill amount because the meter hasn't been initialized");
                return;
            }

            FillAmount = amount;

            for (var i = 0; i < MeterSegments.Count; i++)
            {
                var showSegment = ShouldSegmentBeShown(i);

                // Depth above the widget and rising by index draws segments over the widget and
                // later segments over earlier ones.
                MeterSegments[i].Show(showSegment, _meterWidget.depth + i + 1);
            }

            if (_meterLabel != null)
            {
                // The default format shows fill over segment count, e.g. 2/5.
                meterFormatting = meterFormatting ?? "{0}/{1}";
                _meterLabel.text = string.Format(meterFormatting, amount, MeterSegments.Count);
            }
        }

        /// <summary>
        /// ActiveOnly shows only segment FillAmount - 1 (fill 3 shows index 2); LeftOfActive shows
        /// each index below FillAmount (fill 3 shows 0 to 2). A fill of 0 shows none, as does any
        /// other fill type.
        /// </summary>
        private bool ShouldSegmentBeShown(int segmentIndex)
        {
            switch (_meterFillType)
            {
                case MeterFillType.ActiveOnly:
                    return (segmentIndex == FillAmount - 1);
                case MeterFillType.LeftOfActive:
                    return (segmentIndex < FillAmount);
                default:
                    return false;
            }
        }
    }
}
