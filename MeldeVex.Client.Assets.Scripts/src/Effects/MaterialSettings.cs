/*
 * Pairs a template material with a list of property overrides. ApplySettings gives the target the
 * template's shader and properties, then applies each MatProperty in list order, so a later entry
 * for the same name wins. A null list or template logs an error and leaves the target untouched.
 */
using UnityEngine;
using System.Collections.Generic;


namespace MeldeVex.Client.Assets.Scripts.Effects
{
    [System.Serializable]
    public class MaterialSettings
    {
        [SerializeField]
        private Material _material;
        [SerializeField]
        private List<MatProperty> _matProperties;

        public Material Material
        {
            get { return _material; }
            set { _material = value; }
        }
        public List<MatProperty> MatProperties
        {
            get { return _matProperties; }
            set { _matProperties = value; }
        }

        public void ApplySettings(Material material)
        {
            if (MatProperties == null)
            {
                WoFDebug.LogError("MatProperties is null");
                return;
            }

            if (Material == null)
            {
                WoFDebug.LogError("Material is null");
                return;
            }

            // The shader is assigned before the copy so the copied properties line up with it.
            material.shader = Material.shader;
            material.CopyPropertiesFromMaterial(Material);

            foreach (MatProperty matProperty in MatProperties)
            {
                matProperty.ApplyTo(material);
            }
        }
    }
}
