/*
 * Describes one named, typed argument that a map-tap command accepts, and whether it may be left
 * out. The static Get factories build the generic subclass. Supplying a default value is the only
 * thing that marks an argument optional. Code holding just the base type can read the name, the
 * type and the default without knowing T.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.MapTap.Parsing {
    public abstract class MapTapArgumentConfig {
        public abstract string Name {
            get;
        }

        public abstract Type ArgumentType {
            get;
        }

        public abstract bool Optional {
            get;
        }

        public abstract object DefaultValue {
            get;
        }

        public static MapTapArgumentConfig Get<U>(string name) {
            return new MapTapArgumentConfig<U>(name);
        }

        public static MapTapArgumentConfig Get<U>(string name, U defaultValue) {
            return new MapTapArgumentConfig<U>(name, defaultValue);
        }
    }

    public class MapTapArgumentConfig<T> : MapTapArgumentConfig {
        private readonly string _name;

        private readonly T _defaultValue;

        public MapTapArgumentConfig(string name) {
            _name = name;
        }

        public MapTapArgumentConfig(string name, T defaultValue) {
            _name = name;
            _defaultValue = defaultValue;
            // A separate flag is needed because a default equal to default(T), such as 0 or null,
            // could not otherwise be told apart from having no default.
            DefaultValueWasSet = true;
        }

        public override string Name {
            get {
                return _name;
            }
        }

        private bool DefaultValueWasSet {
            get; set;
        }

        public override object DefaultValue {
            get {
                return _defaultValue;
            }
        }

        public override Type ArgumentType {
            get {
                return typeof(T);
            }
        }

        public override bool Optional {
            get {
                return DefaultValueWasSet;
            }
        }
    }
}
