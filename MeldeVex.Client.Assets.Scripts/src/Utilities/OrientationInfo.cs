/*
 * Captures a snapshot of a transform's local and world position, rotation and scale, which can be
 * copied and printed as a multi-line report. The captured values are structs, so later changes to
 * the transform do not alter the snapshot.
 */
using System.Text;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public class OrientationInfo
    {
        public Vector3 GlobalPosition;
        public Vector3 LocalPosition;
        public Quaternion GlobalRotation;
        public Quaternion LocalRotation;
        public Vector3 LocalScale = Vector3.one;

        public OrientationInfo(Transform transform)
        {
            // reset & store data from current Transform
            GlobalPosition = transform.position;
            LocalPosition = transform.localPosition;
            GlobalRotation = transform.rotation;
            LocalRotation = transform.localRotation;
            LocalScale = transform.localScale;
            // Lossy scale has a private setter and is assigned only in the constructors, so it
            // keeps the value seen at capture time.
            InitialLossyScale = transform.lossyScale;
        }

        /// <summary>
        /// Copies every field from another snapshot rather than reading a live transform.
        /// </summary>
        public OrientationInfo(OrientationInfo info)
        {
            GlobalPosition = info.GlobalPosition;
            LocalPosition = info.LocalPosition;
            GlobalRotation = info.GlobalRotation;
            LocalRotation = info.LocalRotation;
            LocalScale = info.LocalScale;
            InitialLossyScale = info.InitialLossyScale;
        }

        public Vector3 InitialLossyScale { get; private set; }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder();

            // The header is the shortened type name, and each following line pairs a label with
            // one captured value.
            stringBuilder.AppendMany(GetType().ShortenedName(), "\n");
            stringBuilder.AppendMany("(LocalPosition: ", LocalPosition, ")\n");
            stringBuilder.AppendMany("(LocalRotation: ", LocalRotation, ")\n");
            stringBuilder.AppendMany("(LocalScale: ", LocalScale, ")\n");
            stringBuilder.AppendMany("(GlobalPosition: ", GlobalPosition, ")\n");
            stringBuilder.AppendMany("(GlobalRotation: ", GlobalRotation, ")\n");
            stringBuilder.AppendMany("(LossyScale: ", InitialLossyScale, ")\n");

            return stringBuilder.ToString();
        }
    }

    public static class OrientationInfoExtensions
    {
        /// <summary>
        /// Each call builds a new snapshot from the transform's current state.
        /// </summary>
        public static OrientationInfo GetOrientationInfo(this Transform target)
        {
            return new OrientationInfo(target);
        }

        public static string GetOrientationInfoString(this Transform target)
        {
            return new OrientationInfo(target).ToString();
        }
    }
}
