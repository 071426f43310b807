/*
 * Holds one serialized shader property override: a property name, the kind of value, and one
 * stored value per kind. ApplyTo writes only the value matching PropertyType to the material under
 * Name. StartTime writes Time.time at the moment of the call instead of a stored value. None, or
 * any kind not listed, logs a warning and leaves the material unchanged.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    [System.Serializable]
    public class MatProperty
    {
        /// <summary>
        /// These are the kinds ApplyTo handles; stored fields for the other kinds are kept but
        /// ignored.
        /// </summary>
        public enum PropertyTypes
        {
            None,
            Float,
            Color,
            Texture,
            StartTime,
        }

        [SerializeField] private string _name;
        [SerializeField] private PropertyTypes _propertyType;
        [SerializeField] private float _floatValue;
        [SerializeField] private Color _colorValue;
        [SerializeField] private Texture _textureValue;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public PropertyTypes PropertyType
        {
            get { return _propertyType; }
            set { _propertyType = value; }
        }
        public float FloatValue
        {
            get { return _floatValue; }
            set { _floatValue = value; }
        }
        public Color ColorValue
        {
            get { return _colorValue; }
            set { _colorValue = value; }
        }
        public Texture TextureValue
        {
            get { return _textureValue; }
            set { _textureValue = value; }
        }
        
        public void ApplyTo(Material material)
        {
            switch (PropertyType)
            {
                case PropertyTypes.Color:
                    material.SetColor(Name, _colorValue);
                    break;
                case PropertyTypes.Float:
                    material.SetFloat(Name, _floatValue);
                    break;
                case PropertyTypes.Texture:
                    material.SetTexture(Name, _textureValue);
                    break;
                case PropertyTypes.StartTime:
                    // Stamps the current time, so applying the same entry again moves the value
                    // forward.
                    material.SetFloat(Name, Time.time);
                    break;
                default:
                    WoFDebug.LogWarning("unsupported type");
                    break;
            }
        }
    }    
}
