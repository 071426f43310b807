/*
 * Builds a flat text mesh for a wheel slice's money amount. It lays one glyph quad per character
 * end to end along local X, with each glyph's height running along X and its width along Z.
 * SetSliceText first measures each character under its own scale. If the total would pass
 * _maxSize, it shrinks every character after the first by one shared factor, then writes the quads
 * into the shared mesh of the MeshFilter that Awake adds. Awake must therefore run before
 * SetSliceText.
 */
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    internal class WheelSliceMoneyLabel : MonoBehaviour
    {
        [SerializeField]
        private Font _textFont;
        /// <summary>
        /// Length budget along local X for the whole string; the selection gizmo draws it as a
        /// yellow line ending in a small cube.
        /// </summary>
        [SerializeField]
        private float _maxSize;
        [SerializeField]
        private string _text;
        [SerializeField]
        private float _scaleMultiplier;
        /// <summary>
        /// Sets the step by which scales fall after the second character. With 4 characters and
        /// 0.7, the step is 0.3 / 3 = 0.1, so characters 1 to 3 get 1.0, 0.9 and 0.8.
        /// </summary>
        [SerializeField]
        private float _lastCharRelativeScale;
        /// <summary>
        /// Scale of the first character; the fit factor in SetSliceText never shrinks it.
        /// </summary>
        [SerializeField]
        private float _firstCharScale;

        private MeshFilter _meshFilter;

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;

            Gizmos.DrawLine(transform.position, transform.position + new Vector3(_maxSize, 0, 0));
            Gizmos.DrawCube(new Vector3(_maxSize, 0, 0) + transform.position, Vector3.one * 0.1f);
        }

        [EditorButton]
        public void Redraw()
        {
            // Rebuilds the mesh from the last text passed to SetSliceText or set in the inspector.
            SetSliceText(_text);
        }

        private void Awake()
        {
            _meshFilter = gameObject.AddComponent<MeshFilter>();
        }

        public void SetSliceText(string text)
        {
            _text = text;

            // Writes the font atlas into the shared material, so every renderer using that
            // material sees the change.
            _meshFilter.GetComponent<Renderer>().sharedMaterial.mainTexture = _textFont.material.mainTexture;
            // The mesh is created once, then cleared and refilled on each call.
            if (_meshFilter.sharedMesh == null)
            {
                _meshFilter.sharedMesh = new Mesh();
            }
            _meshFilter.sharedMesh.Clear();

            var size = _maxSize;

            var verts = new List<Vector3>();
            var uvs = new List<Vector2>();
            var norms = new List<Vector3>();
            var tris = new List<int>();

            // Needs at least one character, because scales[0] is written unconditionally. With one
            // character the step below divides by zero, but the result is never read.
            var scales = new float[text.Length];
            scales[0] = _firstCharScale;
            var intermediateScaleRate = (1.0f - _lastCharRelativeScale) / (text.Length - 1);

            var accumulatedHeight = 0.0f;
            var adjustableHeight = 0.0f;
            for (int i = 0; i < text.Length; i++)
            {
                if (i == 0)
                {
                    // The first character's height is kept apart so that only the remaining
                    // characters are scaled down to fit.
                    accumulatedHeight = GetCharacterHeight(text[i], scales[i] * _scaleMultiplier);
                }
                else
                {
                    scales[i] = 1.0f - intermediateScaleRate * (i - 1);
                    adjustableHeight += GetCharacterHeight(text[i], scales[i] * _scaleMultiplier);
                }

            }

            // Example: with _maxSize 10, a first character 2 high and the rest 12 in total, the
            // factor is (10 - 2) / 12 ≈ 0.67, so the string ends exactly at 10.
            var scaleFactor = (accumulatedHeight + adjustableHeight > size) ? (size - accumulatedHeight) / adjustableHeight : 1.0f;

            var xOffset = 0.0f;
            // xOffset carries the running end position from each glyph into the next.
            for (int i = 0; i < text.Length; i++)
            {
                xOffset = AddCharacterToMesh(text[i], xOffset, scales[i] * _scaleMultiplier * ((i > 0) ? scaleFactor : 1.0f),
                    verts, uvs, norms, tris);
            }

            var colors = new Color[verts.Count];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.white;
            }

            _meshFilter.sharedMesh.vertices = verts.ToArray();
            _meshFilter.sharedMesh.uv = uvs.ToArray();
            _meshFilter.sharedMesh.normals = norms.ToArray();
            _meshFilter.sharedMesh.colors = colors;
            // Triangles are assigned after vertices because Unity checks triangle indices against
            // the vertex count already set.
            _meshFilter.sharedMesh.triangles = tris.ToArray();
            _meshFilter.sharedMesh.RecalculateBounds();
        }

        /// <summary>
        /// Returns 0 for characters the font lacks, so they add nothing to the fitting total.
        /// </summary>
        private float GetCharacterHeight(char character, float scale)
        {
            CharacterInfo charInfo;
            if (_textFont.GetCharacterInfo(character, out charInfo))
            {
                // The glyph rectangle's height can be negative, so its magnitude is used as the
                // length along X.
                return Mathf.Abs(charInfo.vert.height * scale);
            }
            return 0.0f;
        }

        private float AddCharacterToMesh(char character, float offset, float scale, List<Vector3> verts, List<Vector2> uvs, List<Vector3> norms, List<int> tris)
        {
            CharacterInfo charInfo;
            if (_textFont.GetCharacterInfo(character, out charInfo))
            {
                // Centres the quad on Z. For example, a width of 0.4 at scale 1 spans Z from -0.2
                // to 0.2.
                var halfWidth = -(charInfo.vert.width * scale) / 2;

                var idx = verts.Count;

                verts.Add(new Vector3(offset, 0, halfWidth));
                verts.Add(new Vector3(offset, 0, halfWidth + charInfo.vert.width * scale));
                verts.Add(new Vector3(offset + Mathf.Abs(charInfo.vert.height * scale), 0, halfWidth + charInfo.vert.width * scale));
                verts.Add(new Vector3(offset + Mathf.Abs(charInfo.vert.height * scale), 0, halfWidth));

                // Flipped glyphs are stored rotated in the atlas, so the U and V axes are swapped.
                if (charInfo.flipped)
                {
                    uvs.Add(new Vector2(charInfo.uv.yMin, charInfo.uv.xMax));
                    uvs.Add(new Vector2(charInfo.uv.yMax, charInfo.uv.xMax));
                    uvs.Add(new Vector2(charInfo.uv.yMax, charInfo.uv.xMin));
                    uvs.Add(new Vector2(charInfo.uv.yMin, charInfo.uv.xMin));
                }
                else
                {
                    uvs.Add(new Vector2(charInfo.uv.xMin, charInfo.uv.yMax));
                    uvs.Add(new Vector2(charInfo.uv.xMax, charInfo.uv.yMax));
                    uvs.Add(new Vector2(charInfo.uv.xMax, charInfo.uv.yMin));
                    uvs.Add(new Vector2(charInfo.uv.xMin, charInfo.uv.yMin));
                }

                // The quad lies in the XZ plane, so all four normals point up along +Y.
                norms.Add(new Vector3(0, 1, 0));
                norms.Add(new Vector3(0, 1, 0));
                norms.Add(new Vector3(0, 1, 0));
                norms.Add(new Vector3(0, 1, 0));

                // Two triangles, (0,1,3) and (1,2,3), cover the quad.
                tris.Add(idx);
                tris.Add(idx + 1);
                tris.Add(idx + 3);
                tris.Add(idx + 1);
                tris.Add(idx + 2);
                tris.Add(idx + 3);

                // Each glyph starts exactly where the previous one ended, with no spacing between
                // them.
                offset = offset + Mathf.Abs(charInfo.vert.height * scale);

            }
            else
            {
                // A missing glyph is logged and the offset is returned unchanged.
                WoFDebug.Log("char not found: " + (int)character);
            }
            return offset;
        }
    }
}
